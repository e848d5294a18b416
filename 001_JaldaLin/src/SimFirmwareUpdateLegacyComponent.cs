/*
 * Simulates the legacy firmware transfer: each commit payload moves a package counter and echoes
 * the CRC held in its last four hex digits, and the status command reads that counter back.
 */
using System.Globalization;

namespace JaldaLin;

internal class SimFirmwareUpdateLegacyComponent : SimComponent
{
    #region private members and constants

    private const string TAG = "Simulation/SimFirmwareUpdateLegacyComponent";

    private int _count;
    private int _currentTCount;
    private int _startPackage;
    private int _lastCrc;
    private readonly bool _slowMode;

    #endregion

    #region public SimFirmwareUpdateLegacyComponent

    public SimFirmwareUpdateLegacyComponent()
    {
        _slowMode = false;
    }

    /// <summary>
    /// Payload layout: one flag hex digit, then from character 2 a 32-digit header whose first byte
    /// is the packet length and second the package count, with the CRC as the final four hex
    /// digits.
    /// </summary>
    public int OnUpdate(string data)
    {
        Logger.Info(TAG);

        var flag = int.Parse(data.Substring(0, 1), NumberStyles.HexNumber);
        var hex = data.Substring(2, 32);
        var packetLength = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        var packageCount = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);

        // A packet length of 128 (0x80) resets the counter and returns 0 without reading the rest
        // of the header.
        if (packetLength == 128)
        {
            _count = 0;
            return _count;
        }

        var startHigh = int.Parse(hex.Substring(24, 2), NumberStyles.HexNumber);
        var startLow = int.Parse(hex.Substring(26, 2), NumberStyles.HexNumber);
        var sizeLow = int.Parse(hex.Substring(28, 2), NumberStyles.HexNumber);
        var sizeHigh = int.Parse(hex.Substring(30, 2), NumberStyles.HexNumber);
        // The size bytes are little-endian while the start package below is big-endian; e.g.
        // sizeLow 0x10 and sizeHigh 0x00 give 16 * 32 = 512 bytes.
        var chunkSize = (sizeLow + (sizeHigh << 8)) * 32; // "Chunk size" in bytes
        var crc = int.Parse(data.Substring(data.Length - 4), NumberStyles.HexNumber);
        
        var startPackage = startHigh << 8 | startLow;
        // With the flag set, a nonzero start package that differs from the stored one jumps the
        // counter to it (e.g. 0x01, 0x02 gives 258); otherwise the counter adds the package count.
        // With the flag clear it adds 32.
        if (flag != 0)
        {
            if (startPackage > 0 && startPackage != _startPackage)
            {
                _startPackage = startPackage;
                _count = _startPackage;
            }
            else
            {
                _count += packageCount;
            }
        }
        else
        {
            _count += 32;
        }
        
        Logger.Info(TAG, $"crc: {crc} received: {_count * packageCount} of {chunkSize}");
        
        if (!_slowMode)
        {
            return crc;
        }

        if (_currentTCount <= packetLength)
        {
            _currentTCount++;
            return _lastCrc;
        }

        _lastCrc = crc;
        _currentTCount = 0;
        return crc;
    }

    public int OnStatus()
    {
        Logger.Info(TAG, $"count: {_count}");
        return _count;
    }

    #endregion
}
