using System;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// A bridge the app knows: what is stored between sessions (identifier, name, addresses, last
    /// connection method, radio pin) plus the Runtime state of the current session, which is not
    /// stored. Changes to Label, the radio pin and the runtime values raise Changed.
    /// </summary>
    public class Bridge
    {
        /// <summary>
        /// Stored entries below this revision come from the early alpha and are migrated on load.
        /// </summary>
        public const int CurrentRevision = 2;

        private string _label;
        private bool _saveRadioPin;
        private int _savedRadioPin;

        public event Action<BridgeChange> Changed;

        public string Identifier { get; set; }
        public string Name { get; set; }
        public int Revision { get; set; } = CurrentRevision;
        public bool Simulation { get; set; }
        public string BluetoothAddress { get; set; }
        public string NetworkAddress { get; set; }
        public string ApiKey { get; set; }
        public BridgeConnectionMethod LastConnectionMethod { get; set; }
        public DateTime SelectedAt { get; set; }

        public string Label
        {
            get => _label;
            set
            {
                if (_label == value)
                    return;
                _label = value;
                OnChanged(BridgeChange.Label);
            }
        }

        public bool SaveRadioPin
        {
            get => _saveRadioPin;
            set
            {
                if (_saveRadioPin == value)
                    return;
                _saveRadioPin = value;
                OnChanged(BridgeChange.SaveRadioPin);
            }
        }

        public int SavedRadioPin
        {
            get => _savedRadioPin;
            set
            {
                if (_savedRadioPin == value)
                    return;
                _savedRadioPin = value;
                OnChanged(BridgeChange.SavedRadioPin);
            }
        }

        [JsonIgnore]
        public BridgeRuntime Runtime { get; }

        [JsonConstructor]
        private Bridge()
        {
            Runtime = new BridgeRuntime(this);
        }

        public Bridge(string id, string name, BridgeScanFlags flags, short rssi) : this()
        {
            Identifier = id;
            Name = name;
            Simulation = flags.HasFlag(BridgeScanFlags.Simulation);
            Runtime.ScanFlags = flags;
            Runtime.Rssi = rssi;
        }

        public bool CanBluetooth()
        {
            return !string.IsNullOrEmpty(BluetoothAddress);
        }

        /// <summary>
        /// A bridge with a network address, or the Wi-Fi box, which is always reachable on its own
        /// access point.
        /// </summary>
        public bool CanWifi()
        {
            return !string.IsNullOrEmpty(NetworkAddress) || Runtime.ProdKey.ProdId == ProductId.ART7_10;
        }

        public void SetLastConnectionMethod(BridgeConnectionMethod method)
        {
            LastConnectionMethod = method;
        }

        public void OnBeginConnecting()
        {
            Runtime.LongConnecting = false;
            Runtime.State = BridgeState.Connecting;
        }

        public void OnEndConnecting(bool connected)
        {
            Runtime.LongConnecting = false;

            if (connected)
            {
                SelectedAt = DateTime.Now;
                Runtime.State = (Runtime.State & BridgeState.Disconnecting) | BridgeState.Connected;
            }
            else
            {
                Runtime.State = (Runtime.State & BridgeState.Disconnecting) | BridgeState.Disconnected;
            }
        }

        public void OnBeginDisconnecting()
        {
            Runtime.State |= BridgeState.Disconnecting;
        }

        public void OnEndDisconnecting()
        {
            Runtime.State &= ~BridgeState.Disconnecting;
        }

        public void OnDisconnected()
        {
            Runtime.LongConnecting = false;
            Runtime.State = BridgeState.Disconnected;
        }

        internal void OnChanged(BridgeChange change)
        {
            Runtime.UpdateChangedAt();
            Changed?.Invoke(change);
        }

        public override string ToString() =>
            $"Identifier:{Identifier}, Name:{Name}, Label:{Label}, Simulation:{Simulation}, BluetoothAddress:{BluetoothAddress}, NetworkAddress:{NetworkAddress}, LastConnectionMethod:{LastConnectionMethod}, State:{Runtime.State}";
    }
}
