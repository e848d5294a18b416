using System;

namespace JaldaLin
{
    /// <summary>
    /// What the app knows of a bridge during this session only: scan result, connection, state
    /// and the status read at connect. Setting a value the Bridge reports as a change raises the
    /// Bridge's Changed event.
    /// </summary>
    public class BridgeRuntime
    {
        private readonly Bridge _bridge;
        private short _rssi;
        private BridgeScanFlags _scanFlags;
        private BatteryUpdateData _batteryUpdate;
        private uint _esp32Uuid;
        private BridgeState _state = BridgeState.Disconnected;

        public BridgeRuntime(Bridge bridge)
        {
            _bridge = bridge;
        }

        /// <summary>
        /// The product is read from the bridge name; an unparsable name gives product 0.
        /// </summary>
        public ProductKey ProdKey
        {
            get
            {
                var parsed = BridgeName.ParseBoxName(_bridge.Name);
                return new ProductKey(parsed.ProdId, 0);
            }
        }

        public BridgeConnectionMethod ConnectionMethod { get; set; }
        public string ConnectionAddress { get; set; }
        public BridgeConnectSource ConnectSource { get; set; }
        public wifi_status_for_app_t WifiStatus { get; set; }
        public node_status_for_app_t NodeStatus { get; set; }
        public bool LongConnecting { get; set; }
        public DateTime ChangedAt { get; private set; }

        public short Rssi
        {
            get => _rssi;
            set
            {
                _rssi = value;
                _bridge.OnChanged(BridgeChange.RuntimeRssi);
            }
        }

        public BridgeScanFlags ScanFlags
        {
            get => _scanFlags;
            set
            {
                _scanFlags = value;
                _bridge.OnChanged(BridgeChange.RuntimeScanFlags);
            }
        }

        public BatteryUpdateData BatteryUpdate
        {
            get => _batteryUpdate;
            set
            {
                _batteryUpdate = value;
                _bridge.OnChanged(BridgeChange.RuntimeBatteryUpdate);
            }
        }

        public uint Esp32Uuid
        {
            get => _esp32Uuid;
            set
            {
                _esp32Uuid = value;
                _bridge.OnChanged(BridgeChange.RuntimeEsp32Uuid);
            }
        }

        public BridgeState State
        {
            get => _state;
            set
            {
                _state = value;
                _bridge.OnChanged(BridgeChange.RuntimeState);
            }
        }

        public void UpdateChangedAt()
        {
            ChangedAt = DateTime.Now;
        }
    }
}
