/*
 * Simulates a firmware broadcast session driven by the server's firmware-broadcast commands. Start
 * parses a hex header and picks a nonzero broadcast id. Each data call records the latest offset
 * and chunk size and echoes a CRC16 of the chunk. Status calls turn those values into a progress
 * report that moves on to POST DELIVERY and then back to IDLE. A broadcast id of zero means no
 * session, and both stop and an id mismatch restore it.
 */
using System.Globalization;

namespace JaldaLin;

internal class SimFirmwareBroadcastComponent : SimComponent
{
    #region private members and constants

    private const string TAG = "Simulation/SimFirmwareBroadcastComponent";

    private uint _currentBroadcastId;
    private int _totalBytes;
    private int _offset;
    private int _statusCounter;
    private int _chunkSize;
    private int _progress;

    /// <summary>
    /// Returns def when the hex field cannot be parsed; a param shorter than startIndex + length
    /// still throws from Substring.
    /// </summary>
    private static uint ParseHex(uint def, string s, int startIndex, int length)
    {
        return uint.TryParse(s.Substring(startIndex, length), NumberStyles.HexNumber, 
            CultureInfo.InvariantCulture, out var value) ? value : def;
    }

    #endregion

    #region public SimFirmwareBroadcastComponent

    public SimFirmwareBroadcastComponent()
    {
        Logger.Info(TAG);
    }

    /// <summary>
    /// Expects at least 28 hex characters: version bytes at 0, 2 and 4, product id at 6, hardware
    /// revision at 8, the total byte count at 10 (8 digits), a CRC at 18 (8 digits) and one more
    /// byte at 26. Only the total byte count is kept.
    /// </summary>
    public string OnBroadcastStart(string param)
    {
        Logger.Info(TAG, $"param:{param}");
        
        var major = ParseHex(0x0000, param, 0, 2);
        var minor = (int)ParseHex(0x0000, param, 2, 2);
        var patch = (int)ParseHex(0x0000, param, 4, 2);
        var fversion = new FirmwareVersion((int)major, minor, patch, VersionType.Universal);

        var productId = (int)ParseHex(0x0000, param, 6, 2);
        var hwRev = (int)ParseHex(0x0000, param, 8, 2);
        var prodKey = new ProductKey(productId, hwRev);

        _totalBytes = (int)ParseHex(0x00000000, param, 10, 8);
        var crc = ParseHex(0x00000000, param, 18, 8);
        var param2 = param.Substring(26, 2);

        Logger.Info(TAG, $"version:{fversion.VersionStringUser}, key:{prodKey}, _chunksSize:{_totalBytes}, crc:{crc}, installOnReboot:{param2}");

        var random = new Random();
        // Random.Next(1, int.MaxValue) never returns 0, so a started session never reads as IDLE.
        _currentBroadcastId = (uint)random.Next(1, int.MaxValue);
        _statusCounter = 0;

        return null;
    }

    public string OnBroadcastStatus()
    {
        Logger.Info(TAG);

        if (_currentBroadcastId == 0)
        {
            Logger.Info(TAG, "IDLE");
            return "IDLE";
        }
         
        var received = _offset + _chunkSize;
        var progress = (float)received / _totalBytes * (double)100;
        string broadcastStatus;

        // While data is still arriving, progress is a third of the received percentage. For
        // example, offset 600 plus chunk 200 of 1000 bytes gives 80%, which reports 26.
        if (received < _totalBytes)
        {
            progress /= 3;
            _progress = (int)progress;
        }
        else
        {
            // Once all bytes are in, each status call adds 20 and counts one call, so the report
            // climbs past 100.
            _progress += 20;
            _statusCounter++;
        }

        Logger.Info(TAG, $"_progress:{_progress}, _statusCounter:{_statusCounter}");

        // Stays in SENDING until progress exceeds 100 and at least four calls have been made after
        // the last byte.
        if (_progress <= 100 || _statusCounter < 4)
        {
            broadcastStatus = $"ID {_currentBroadcastId:X8} SENDING {_progress} OF {100}";
        }
        else
        {
            broadcastStatus = $"ID {_currentBroadcastId:X8} POST DELIVERY ";
            Logger.Info(TAG, broadcastStatus);
        }

        // The ninth status call after the last byte stops the session; it still returns its own
        // status, and the next call returns IDLE.
        if (_statusCounter > 8)
        {
            OnBroadcastStop();
        }

        Logger.Info(TAG, broadcastStatus);

        return broadcastStatus;
    }

    public string OnBroadcastData(string param)
    {
        Logger.Info(TAG);

        try
        {
            var broadcastId = ParseHex(0x00000000, param, 0, 8);

            if (broadcastId != _currentBroadcastId)
            {
                Logger.Warn(TAG, "broadcast id mismatch");
                OnBroadcastStop();
                return null;
            }

            _offset = (int)ParseHex(0x00000000, param, 8, 8);
            // After the 8-digit id come the offset in 8 hex digits, the chunk size in 4, and then
            // the chunk data from character 20.
            _chunkSize = (int)ParseHex(0x00000000, param, 16, 4);
            Logger.Info(TAG, $"received:{_offset}, total:{_totalBytes}");


            var bytes = HexConvert.GetBytes(param.Substring(20, param.Length - 20));
            // The CRC covers _chunkSize bytes and is returned as decimal text. Any parse or CRC
            // exception returns null, so the server writes no element.
            var crc = SelmerelUtils.Crc16(bytes, _chunkSize);

            return $"{crc}";
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            return null;
        }
    }

    public string OnBroadcastStop()
    {
        Logger.Info(TAG);
        _currentBroadcastId = 0;
        return null;
    }

    #endregion
}
