/*
 * While the talkback preference is on, periodically sends the box control value 1 and raises the
 * light retry counts, waiting between rounds for a delay derived from the mode and the processing
 * time that AckReceiver reports. Worker waits on the main token and on a second, per-round source.
 * SetDelay and SetMode cancel that second source, so the loop restarts its wait at once with a
 * freshly computed delay. Stop cancels the main source and sends control value 0.
 */
using System.Diagnostics;


namespace JaldaLin;

public class BridgeLightObserver : ILightsObserver, IAckObserver, IAckObserver2, IBridgeLightObserver
{
    const string TAG = "Acks/BridgeLightObserver";

    CancellationTokenSource _cts;
    /// <summary>
    /// Renewed every round; cancelling it cuts the current wait short without ending the loop.
    /// </summary>
    CancellationTokenSource _cts2;

    int _lastProcessingTime;
    LightsObserverMode _mode;

    public BridgeLightObserver()
    {
        Logger.Info(TAG, "");
        _mode = LightsObserverMode.Normal;
    }

    void ILightsObserver.Start()
    {
        Logger.Info(TAG, "");

        if (_cts != null)
        {
            Debugger.Break();
        }

        _cts = new();
        _lastProcessingTime = -1;
        Worker();
    }

    void ILightsObserver.Delay()
    {
    }

    void ILightsObserver.Stop()
    {
        Logger.Info(TAG, "");

        _cts?.Cancel();
        _cts = null;
        BridgeLightObserverCommander.Control(0);
    }

    async void Worker()
    {
        var cts = _cts;
        try
        {
            while (true)
            {
                Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

                _cts2 = new();

                var delay = GetDelay();
                var delayTask = Task.Delay(delay, cts.Token);
                // The second delay runs twice as long, so WhenAny returns when the main delay ends
                // unless a source is cancelled first; the catch only guards the await.
                var delay2Task = Task.Delay(delay * 2, _cts2.Token);

                try
                {
                    await Task.WhenAny(delayTask, delay2Task);
                }
                catch { }

                // Stop cancels this worker's own token source, so the loop leaves through the
                // outer catch.
                if (cts.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                // An interrupted wait sends nothing and recomputes the delay.
                if (_cts2.IsCancellationRequested)
                {
                    continue;
                }

                if (SelmerelPref.talkbackplus)
                {
                    BridgeLightObserverCommander.Control(1);
                    DataService.Instance.IncreaseLightsRetries(null);
                }
            }
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            // Clears the fields only if Stop has nulled them or this run still owns them, which
            // leaves a newer Start's sources alone.
            if (_cts == null || _cts == cts)
            {
                _cts = null;
                _cts2 = null;
            }
        }
    }

    void IAckObserver.OnAckReceived(AckData ack)
    {
    }

    void IAckObserver2.OnAcksReceived(AckDataList acks)
    {
    }

    void IBridgeLightObserver.DeleteUuids()
    {
        Logger.Info(TAG, "");

        try
        {
            BridgeLightObserverCommander.DeleteUuids(_cts);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    void IBridgeLightObserver.SetDelay(int time)
    {
        Logger.Info(TAG, $"delay:{time}");
        if (time == 0)
        {
            return;
        }

        // Example: in Normal mode, a reported 8000 ms makes the next wait 45 s.
        _lastProcessingTime = time;
        _cts2?.Cancel();
    }

    void ILightsObserver.SetMode(LightsObserverMode mode)
    {
        Logger.Info(TAG, $"_mode:{_mode}, mode:{mode}");
        if (_mode == mode)
        {
            return;
        }

        _mode = mode;
        _cts2?.Cancel();
    }

    /// <summary>
    /// Fast polls every 5 s. Otherwise the first run waits 1 s, then 60, 45 or 30 s for processing
    /// times up to 5 s, up to 15 s and above. Slow multiplies by 4, 4 or 10; for example, 20 s of
    /// processing gives 300 s.
    /// </summary>
    int GetDelay()
    {
        int delay = 5000;

        if (_mode != LightsObserverMode.Fast)
        {
            var mode = _mode == LightsObserverMode.Slow;

            // test delay
            if (_lastProcessingTime < 0)
            {
                // first run
                delay = 1000;

                // Setting 0 sends later rounds to the first branch, 60 s or 240 s in Slow, until
                // SetDelay reports a time. Fast mode never gets here, so switching out of Fast
                // still starts with a 1 s wait.
                _lastProcessingTime = 0;
            }
            else if (_lastProcessingTime <= 5000)
            {
                delay = 60000;
                if (mode)
                {
                    delay *= 4;
                }
            }
            else if (_lastProcessingTime <= 15000)
            {
                delay = 45000;
                if (mode)
                {
                    delay *= 4;
                }
            }
            else
            {
                delay = 30000;
                if (mode)
                {
                    delay *= 10;
                }
            }
        }

        Logger.Info(TAG, $"_mode:{_mode}, _lastProcessingTime:{_lastProcessingTime}, delay:{delay}");

        return delay;
    }
}
