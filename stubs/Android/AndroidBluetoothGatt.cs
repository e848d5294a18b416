// Stand-in for Mono.Android's GATT classes of Android.Bluetooth (the client BluetoothGatt and BluetoothGattCallback,
// the server BluetoothManager, BluetoothGattServer and BluetoothGattServerCallback, services, characteristics and
// descriptors), written from the calls of JaldaLin's Android-only files. There is no Bluetooth radio on this host: no
// device is reachable, so a GATT connection fails (BluetoothDevice.ConnectGatt tells its callback so) and every GATT
// operation is refused; no GATT server can be opened; services, characteristics and descriptors are plain.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0,
        Failure = 257,
    }

    public enum GattServiceType
    {
        Primary = 0,
    }

    [Flags]
    public enum GattProperty
    {
        Read = 2,
        Write = 8,
        Notify = 16,
    }

    [Flags]
    public enum GattPermission
    {
        Read = 1,
        Write = 16,
    }

    [Flags]
    public enum GattDescriptorPermission
    {
        Read = 1,
        Write = 16,
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    /// <summary>A GATT client link; nothing answers on this host, so each operation is refused (false).</summary>
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        internal BluetoothGatt(BluetoothDevice device)
        {
            Device = device;
        }

        public BluetoothDevice Device { get; }

        public bool RequestMtu(int mtu) => false;

        public bool DiscoverServices() => false;

        public BluetoothGattService GetService(Java.Util.UUID uuid) => null;

        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic) => false;

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic) => false;

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable) => false;

        public bool WriteDescriptor(BluetoothGattDescriptor descriptor) => false;

        public void Disconnect()
        {
        }

        public void Close()
        {
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
        }

        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
        }

        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
        }
    }

    /// <summary>The Bluetooth service of the phone: no instance exists on this host (Context.GetSystemService returns
    /// null), and with no radio a GATT server can't be opened.</summary>
    public sealed class BluetoothManager : Java.Lang.Object
    {
        private BluetoothManager()
        {
        }

        public BluetoothGattServer OpenGattServer(Android.Content.Context context, BluetoothGattServerCallback callback) => null;
    }

    /// <summary>A GATT server; none is opened on this host, and with no radio nothing is served.</summary>
    public sealed class BluetoothGattServer : Java.Lang.Object
    {
        private BluetoothGattServer()
        {
        }

        public bool AddService(BluetoothGattService service) => false;

        public bool SendResponse(BluetoothDevice device, int requestId, [GeneratedEnum] GattStatus status, int offset, byte[] value) => false;
    }

    public abstract class BluetoothGattServerCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothDevice device, [GeneratedEnum] ProfileState status, [GeneratedEnum] ProfileState newState)
        {
        }

        public virtual void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
        {
        }

        public virtual void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
        {
        }
    }

    /// <summary>A service: one the app builds for its GATT server holds its characteristics; no remote device answers
    /// on this host, so none is ever discovered.</summary>
    public sealed class BluetoothGattService : Java.Lang.Object
    {
        private readonly Java.Util.UUID _uuid;
        private readonly List<BluetoothGattCharacteristic> _characteristics = new List<BluetoothGattCharacteristic>();

        public BluetoothGattService(Java.Util.UUID uuid, [GeneratedEnum] GattServiceType serviceType)
        {
            _uuid = uuid;
        }

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            _characteristics.Add(characteristic);
            return true;
        }

        public BluetoothGattCharacteristic GetCharacteristic(Java.Util.UUID uuid) => _characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
    }

    public sealed class BluetoothGattCharacteristic : Java.Lang.Object
    {
        private readonly List<BluetoothGattDescriptor> _descriptors = new List<BluetoothGattDescriptor>();
        private byte[] _value;

        public BluetoothGattCharacteristic(Java.Util.UUID uuid, [GeneratedEnum] GattProperty properties, [GeneratedEnum] GattPermission permissions)
        {
            Uuid = uuid;
        }

        public Java.Util.UUID Uuid { get; }

        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            _descriptors.Add(descriptor);
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(Java.Util.UUID uuid) => _descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));

        public byte[] GetValue() => _value;

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }

    public sealed class BluetoothGattDescriptor : Java.Lang.Object
    {
        private byte[] _value;

        public BluetoothGattDescriptor(Java.Util.UUID uuid, [GeneratedEnum] GattDescriptorPermission permissions)
        {
            Uuid = uuid;
        }

        public Java.Util.UUID Uuid { get; }

        /// <summary>The client configuration value that turns notifications on.</summary>
        public static IList<byte> EnableNotificationValue { get; } = new byte[] { 0x01, 0x00 };

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }
}
