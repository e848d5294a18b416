// Stand-in for Mono.Android's Android.Bluetooth and Android.Bluetooth.LE, written from the calls of JaldaLin's
// Android-only files. There is no Bluetooth radio on this host: BluetoothAdapter.DefaultAdapter is null, as on a
// phone without Bluetooth, and the app handles that as "no adapter"; an LE scan or advertisement fails through its
// callback.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Android.Bluetooth
{
    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12,
    }

    public enum State
    {
        Off = 10,
        TurningOn = 11,
        On = 12,
        TurningOff = 13,
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        private BluetoothAdapter()
        {
        }

        /// <summary>The device's adapter: null, this host has no Bluetooth.</summary>
        public static BluetoothAdapter DefaultAdapter => null;

        /// <summary>True for an upper-case address such as "00:11:22:AA:BB:CC".</summary>
        public static bool CheckBluetoothAddress(string address) =>
            address != null && Regex.IsMatch(address, "^[0-9A-F]{2}(:[0-9A-F]{2}){5}$");

        public bool IsEnabled => false;

        public bool IsDiscovering => false;

        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice>();

        public LE.BluetoothLeScanner BluetoothLeScanner => null;

        /// <summary>As Android's while the adapter is off: none.</summary>
        public LE.BluetoothLeAdvertiser BluetoothLeAdvertiser => null;

        /// <summary>Refused while the adapter is off.</summary>
        public bool SetName(string name) => false;

        public bool Enable() => false;

        public bool StartDiscovery() => false;

        public bool CancelDiscovery() => false;

        public BluetoothDevice GetRemoteDevice(string address) => null;
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraRssi = "android.bluetooth.device.extra.RSSI";

        private BluetoothDevice()
        {
        }

        public string Address { get; private set; }
        public string Name { get; private set; }
        public Bond BondState { get; private set; } = Bond.None;

        public bool CreateBond() => false;

        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) =>
            throw new Java.IO.IOException("no Bluetooth on this host");

        /// <summary>The device can't be reached on this host: the callback hears (on the thread pool, as Android
        /// calls it on a binder thread) that the connection failed.</summary>
        public BluetoothGatt ConnectGatt(Android.Content.Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            var gatt = new BluetoothGatt(this);
            System.Threading.Tasks.Task.Run(() => callback.OnConnectionStateChange(gatt, GattStatus.Failure, ProfileState.Disconnected));
            return gatt;
        }

        public override string ToString() => Address;
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        private BluetoothSocket()
        {
        }

        public bool IsConnected => false;

        public System.IO.Stream InputStream => null;

        public System.IO.Stream OutputStream => null;

        public void Connect() => throw new Java.IO.IOException("no Bluetooth on this host");

        public void Close()
        {
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1,
        FirstMatch = 2,
        MatchLost = 4,
    }

    public enum ScanFailure
    {
        AlreadyStarted = 1,
        ApplicationRegistrationFailed = 2,
        InternalError = 3,
        FeatureUnsupported = 4,
    }

    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        private BluetoothLeScanner()
        {
        }

        public void StartScan(ScanCallback callback) => callback.OnScanFailed(ScanFailure.FeatureUnsupported);

        public void StopScan(ScanCallback callback)
        {
        }
    }

    public enum AdvertiseFailure
    {
        FeatureUnsupported = 5,
    }

    public enum AdvertiseMode
    {
        LowLatency = 2,
    }

    public sealed class BluetoothLeAdvertiser : Java.Lang.Object
    {
        private BluetoothLeAdvertiser()
        {
        }

        public void StartAdvertising(AdvertiseSettings settings, AdvertiseData advertiseData, AdvertiseCallback callback) =>
            callback.OnStartFailure(AdvertiseFailure.FeatureUnsupported);

        public void StopAdvertising(AdvertiseCallback callback)
        {
        }
    }

    public abstract class AdvertiseCallback : Java.Lang.Object
    {
        public virtual void OnStartSuccess(AdvertiseSettings settingsInEffect)
        {
        }

        public virtual void OnStartFailure([Android.Runtime.GeneratedEnum] AdvertiseFailure errorCode)
        {
        }
    }

    public sealed class AdvertiseSettings : Java.Lang.Object
    {
        private AdvertiseSettings()
        {
        }

        public AdvertiseMode Mode { get; private set; }
        public bool IsConnectable { get; private set; }
        public int Timeout { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly AdvertiseSettings _settings = new AdvertiseSettings();

            public Builder SetAdvertiseMode(AdvertiseMode advertiseMode)
            {
                _settings.Mode = advertiseMode;
                return this;
            }

            public Builder SetConnectable(bool connectable)
            {
                _settings.IsConnectable = connectable;
                return this;
            }

            public Builder SetTimeout(int timeoutMillis)
            {
                _settings.Timeout = timeoutMillis;
                return this;
            }

            public AdvertiseSettings Build() => _settings;
        }
    }

    public sealed class AdvertiseData : Java.Lang.Object
    {
        private AdvertiseData()
        {
        }

        public bool IncludeDeviceName { get; private set; }
        public IList<Android.OS.ParcelUuid> ServiceUuids { get; } = new List<Android.OS.ParcelUuid>();

        public class Builder : Java.Lang.Object
        {
            private readonly AdvertiseData _data = new AdvertiseData();

            public Builder SetIncludeDeviceName(bool includeDeviceName)
            {
                _data.IncludeDeviceName = includeDeviceName;
                return this;
            }

            public Builder AddServiceUuid(Android.OS.ParcelUuid serviceUuid)
            {
                _data.ServiceUuids.Add(serviceUuid);
                return this;
            }

            public AdvertiseData Build() => _data;
        }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult([Android.Runtime.GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
        }

        public virtual void OnScanFailed([Android.Runtime.GeneratedEnum] ScanFailure errorCode)
        {
        }
    }

    public sealed class ScanResult : Java.Lang.Object
    {
        private ScanResult()
        {
        }

        public BluetoothDevice Device { get; private set; }
        public int Rssi { get; private set; }
        public ScanRecord ScanRecord { get; private set; }
    }

    public sealed class ScanRecord : Java.Lang.Object
    {
        private ScanRecord()
        {
        }

        public IDictionary<Android.OS.ParcelUuid, byte[]> ServiceData { get; } = new Dictionary<Android.OS.ParcelUuid, byte[]>();
    }
}
