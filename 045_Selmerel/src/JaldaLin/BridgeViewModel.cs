/*
 * Wraps a Bridge for data binding, exposing its stored and runtime values as read-only properties
 * and raising PropertyChanged when the bridge reports a change. It also watches the connecting
 * state: each Changed event while Connecting re-arms a one-shot timer. If the timer expires while
 * the bridge is still connecting, the runtime's LongConnecting flag is set, ChangedAt is refreshed
 * and a notification is raised.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace JaldaLin
{
    public class BridgeViewModel : INotifyPropertyChanged
    {
        private readonly Bridge _bridge;
        private Timer _connectingTimer;

        public event PropertyChangedEventHandler PropertyChanged;

        public Bridge Bridge { get { return _bridge; } }

        public BridgeRuntime Runtime { get { return _bridge.Runtime; } }
        public BridgeConnectionMethod ConnectionMethod { get { return _bridge.Runtime.ConnectionMethod; } }
        public uint Esp32Uuid { get { return _bridge.Runtime.Esp32Uuid; } }

        public string Label { get { return _bridge.Label; } }
        public bool CanBluetooth { get { return _bridge.CanBluetooth(); } }
        public bool CanWifi { get { return _bridge.CanWifi(); } }

        public ProductKey ProdKey { get { return _bridge.Runtime.ProdKey; } }

        public int SavedRadioPin { get { return _bridge.SavedRadioPin; } }
        public bool SaveRadioPin { get { return _bridge.SaveRadioPin; } }
        public string Name { get { return _bridge.Name; } }
        public string Identifier { get { return _bridge.Identifier; } }
        public DateTime ChangedAt { get { return _bridge.Runtime.ChangedAt; } }
        public DateTime SelectedAt { get { return _bridge.SelectedAt; } }
        public bool LongConnecting { get { return Runtime.LongConnecting; } }
        public BatteryUpdateData BatteryUpdate { get { return _bridge.Runtime.BatteryUpdate; } }

        public BridgeState State
        {
            get
            {
                return _bridge.Runtime.State;
            }
        }

        public BridgeViewModel(Bridge bridge)
        {
            _bridge = bridge;
            _bridge.Changed += BridgeRuntimeChangedHandler;
        }

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void BridgeRuntimeChangedHandler(BridgeChange change)
        {
            // Only ChangedAt and BatteryUpdate are announced, so bindings to other properties such
            // as State are not refreshed by this event.
            OnPropertyChanged("ChangedAt");
            OnPropertyChanged("BatteryUpdate");

            // Connecting is tested first, so if it is set together with Connected or Disconnected
            // the timer is started, not stopped. Each new Connecting event restarts the countdown.
            if (State.HasFlag(BridgeState.Connecting))
            {
                StartConnectingTimer();
            }
            else if (State.HasFlag(BridgeState.Disconnected) || State.HasFlag(BridgeState.Connected))
            {
                StopConnectingTimer();
            }
        }

        private void StartConnectingTimer()
        {
            // The Timer is created with only a callback, so it stays idle until armed below.
            if (_connectingTimer == null)
                _connectingTimer = new Timer(ConnectingTimerHandler);

            // Arms the timer for a single expiry 10000 ms out, with no repeat.
            SystemThreadingTimerExtensions.Change(_connectingTimer, 10000, Timeout.Infinite);
        }

        private void StopConnectingTimer()
        {
            if (_connectingTimer != null)
                SystemThreadingTimerExtensions.Change(_connectingTimer, Timeout.Infinite, Timeout.Infinite);
        }

        private void ConnectingTimerHandler(object state)
        {
            // Runs on a thread-pool thread, so PropertyChanged is raised off the caller's thread.
            // The state is rechecked because the connection may have finished before the timer
            // fired.
            if (State.HasFlag(BridgeState.Connecting))
            {
                Runtime.LongConnecting = true;
                Runtime.UpdateChangedAt();
                OnPropertyChanged("ChangedAt");
            }
        }
    }
}
