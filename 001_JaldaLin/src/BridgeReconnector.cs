/*
 * Schedules reconnection to the last connected bridge with a one-shot timer whose delay grows with
 * the try count. Start checks that the service is online and Bluetooth is required, then arms the
 * timer. Its callback moves to the main thread and runs TryConnect, which passes the bridge to
 * BridgeConnector.ConnectFromReconnector with a fresh cancellation token. Stop disarms the timer
 * and cancels that token.
 */
using System.Threading;


namespace JaldaLin
{
    public class BridgeReconnector
    {
        private const string TAG = "Connection/BridgeReconnector";

        public int ReconnectTryCountLast { get; private set; }

        private readonly Timer _reconnectTimer;
        private int _reconnectTryCount;
        private CancellationTokenSource _connectCts;

        public BridgeReconnector()
        {
            Logger.Info(TAG, "", ".ctor");
            _reconnectTimer = new Timer(TimerHandler);
        }

        private void TimerHandler(object state)
        {
            Logger.Info(TAG, "", "TimerHandler");

            // Timer callbacks run on a pool thread, so the attempt is posted to the main thread.
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(TryConnect);
        }

        public void Start()
        {
            Logger.Info(TAG, "", "Start");
            try
            {
                bool offline = BridgeService.Current.GetOffline();
                Logger.Info(TAG, $"offline:{offline}, _reconnectTryCount:{_reconnectTryCount}");
                if (offline)
                {
                    return;
                }
                bool bluetoothRequired = CoreService.Current.IsBluetoothRequired();
                Logger.Info(TAG, $"bluetoothRequired:{bluetoothRequired}");
                if (!bluetoothRequired)
                {
                    return;
                }
                var delay = GetReconnectDelay();
                Logger.Info(TAG, $"_reconnectTryCount:{_reconnectTryCount} delay:{delay}");
                // Infinite period makes the timer fire once, so each Start arms a single attempt.
                _reconnectTimer.Change(delay, Timeout.Infinite);
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed; Start does not throw.
                Logger.Error(TAG, ex);
            }
            finally
            {
                 Logger.Info(TAG, "finally");
            }
        }

        public void Stop()
        {
            Logger.Info(TAG, "", "Stop");
            _reconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _connectCts?.Cancel();
        }

        public void OnPair()
        {
            Logger.Info(TAG, "", "OnPair");
            // Makes the next Start use the shortest delay, 100 ms.
            _reconnectTryCount = -1;
        }

        public void Reset()
        {
            Logger.Info(TAG, "", "Reset");
            // Keeps the count reached before zeroing it, readable through ReconnectTryCountLast.
            ReconnectTryCountLast = _reconnectTryCount;
            _reconnectTryCount = 0;
        }

        private void TryConnect()
        {
            Logger.Info(TAG, "", "TryConnect");
            Bridge bridge = BridgeService.Current.GetLastConnectedBridge();
            Logger.Info(TAG, $"bridge:{bridge}");
            if (bridge == null)
            {
                // With no bridge to reconnect to, the timer is disarmed and nothing is attempted.
                Stop();
                return;
            }

            Logger.Info(TAG, "call BridgeConnector.ConnectFromReconnector...");
            // The previous attempt's token is cancelled and disposed first, so only the latest
            // attempt holds a live token.
            _connectCts?.Cancel();
            _connectCts?.Dispose();
            _connectCts = new CancellationTokenSource();
            BridgeConnector.ConnectFromReconnector(bridge, _connectCts.Token);
        }
        private int GetReconnectDelay()
        {
            Logger.Info(TAG, $"_reconnectTryCount:{_reconnectTryCount}");

            // Milliseconds by count: -1 gives 100, 0 gives 1978, 1–4 give 2000, 5–19 give 5000,
            // 20–49 give 20000, higher gives 30000; a count of 7 waits 5000.
            if (_reconnectTryCount == -1)
            {
                return 100;
            }
            if (_reconnectTryCount == 0)
            {
                return 1978;
            }
            if (_reconnectTryCount < 5)
            {
                return 2000;
            }
            if (_reconnectTryCount < 20)
            {
                return 5000;
            }
            if (_reconnectTryCount < 50)
            {
                return 20000;
            }
            return 30000;
        }
    }
}
