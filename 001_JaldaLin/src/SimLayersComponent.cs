/*
 * Simulates a layered broadcast whose progress is driven by elapsed time rather than by data.
 * Start records the total length and zeroes the chunk counters, and the first data call derives
 * the chunk count. Status calls then advance one chunk per three seconds and report POST DELIVERY
 * until polls stop for five seconds.
 */
using System.Globalization;

namespace JaldaLin;

internal class SimLayersComponent : SimComponent
{
    #region private members and constants

    const string TAG = "Simulation/SimLayersComponent";

    private uint _currentBroadcastId;
    private int _length;
    private int _startTickCount;
    private int _chunkCount = 100;
    private int _currentChunk = 1;

    #endregion

    #region public SimLayersComponent

    public SimLayersComponent()
    {
    }

    public string OnBroadcastStart(string param)
    {
        Logger.Info(TAG);
        var lengthStr = param.Substring(0, 8);
        _length = Convert.ToInt32(lengthStr, fromBase: 16);
        var r = new Random().Next();
        var hex = r.ToString("X8");
        _currentBroadcastId = HexTypeConvert.ToUInt16(hex);
        _currentChunk = 0;
        _chunkCount = 0;
        _startTickCount = Environment.TickCount;
        return null;
    }

    public string OnBroadcastStatus()
    {
        Logger.Info(TAG);

        if (_currentBroadcastId == 0)
        {
            return "IDLE";
        }

        var elapsed = (Environment.TickCount - _startTickCount) / (double)1000;

        // Within three seconds of the last step the same chunk is reported again. While no data
        // has set _chunkCount it stays 0, so this branch and the next one are skipped.
        if (elapsed < 3 && _currentChunk < _chunkCount)
        {
            return $"ID {_currentBroadcastId:X8} SENDING {_currentChunk} OF {_chunkCount}";
        }

        // The timer restarts on every call that gets past the check above, so elapsed measures the
        // gap since the previous such call.
        _startTickCount = Environment.TickCount;

        if (_chunkCount > 0 && _currentChunk < _chunkCount)
        {
            _currentChunk++;
            return $"ID {_currentBroadcastId:X8} SENDING {_currentChunk} OF {_chunkCount}";
        }

        // POST DELIVERY repeats as long as polls come less than five seconds apart; the first
        // longer gap stops the broadcast and returns IDLE.
        if (elapsed < 5)
        {
            return $"ID {_currentBroadcastId:X8} POST DELIVERY ";
        }

        OnBroadcastStop();
        
        return "IDLE";
    }

    public string OnBroadcastData(string param)
    {
        Logger.Info(TAG);
        // The chunk size is the 4 hex digits at character 16; a size of zero makes the division
        // below throw, which the server's catch absorbs.
        var numSize = int.Parse(param.Substring(16, 4), NumberStyles.HexNumber);
        var bytes = HexConvert.GetBytes(param.Substring(20, param.Length - 20));

        var crc = SelmerelUtils.Crc16(bytes, numSize);

        // OnBroadcastStart sets _chunkCount to 0, so the first data after a start sets it from the
        // length and size; e.g. length 1000 with size 300 gives 1000 / 300 + 1 = 4.
        if (_chunkCount == 0)
        {
            _chunkCount = _length / numSize + 1;
        }

        return $"{crc}";
    }

    public string OnBroadcastStop()
    {
        Logger.Info(TAG);
        _currentBroadcastId = 0;
        // OnBroadcastStart sets the chunk back to 0 when a new session begins.
        _currentChunk = 1;
        return null;
    }

    #endregion
}
