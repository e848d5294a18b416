namespace JaldaLin;

/// <summary>
/// The simulated bridge's side of a bridge firmware upload: it echoes the file name and size it
/// is given, answers each data block with the CRC16 of its data, and reports the flash as
/// formatted.
/// </summary>
internal class SimBridgeUpdateComponent : SimComponent
{
    private const string TAG = "Simulation/SimBridgeUpdateComponent";

    private string _fileName;
    private string _fileSize;
    private int _bytesWritten;

    public string SetFileName(string payload)
    {
        Logger.Info(TAG, $"payload:{payload}");

        _fileName = payload;
        _bytesWritten = 0;
        return _fileName;
    }

    public string SetFileSize(string payload)
    {
        Logger.Info(TAG, $"payload:{payload}");

        _fileSize = payload;
        return _fileSize;
    }

    /// <summary>
    /// The block is hex: a 2-byte chunk index and a 2-byte size (both high byte first), the data,
    /// then a 2-byte CRC. The reply is the CRC16 of the data, which the app compares with its own.
    /// </summary>
    public int WriteData(string payload)
    {
        var bytes = HexConvert.GetBytes(payload);
        var size = (bytes[2] << 8) | bytes[3];
        var data = new byte[size];
        System.Array.Copy(bytes, 4, data, 0, size);
        _bytesWritten += size;

        Logger.Info(TAG, $"file:{_fileName}, written:{_bytesWritten}/{_fileSize}");

        return SelmerelUtils.Crc16(data, size);
    }

    public string OnFormat()
    {
        Logger.Info(TAG);

        _bytesWritten = 0;
        return "FORMATTED";
    }
}
