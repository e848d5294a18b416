// Stand-in for Mono.Android's GATT client classes of Android.Bluetooth (BluetoothGatt, BluetoothGattCallback, services,
// characteristics and descriptors), written from the calls of JaldaLin's Android-only files. There is no Bluetooth
// radio on this host: no device is reachable, so a GATT connection fails (BluetoothDevice.ConnectGatt tells its
// callback so) and every GATT operation is refused; characteristic and descriptor values are plain.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0,
        Failure = 257,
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

    /// <summary>A remote device's service; no device answers on this host, so none is ever discovered.</summary>
    public sealed class BluetoothGattService : Java.Lang.Object
    {
        private BluetoothGattService()
        {
        }

        public BluetoothGattCharacteristic GetCharacteristic(Java.Util.UUID uuid) => null;
    }

    public sealed class BluetoothGattCharacteristic : Java.Lang.Object
    {
        private byte[] _value;

        private BluetoothGattCharacteristic()
        {
        }

        public BluetoothGattDescriptor GetDescriptor(Java.Util.UUID uuid) => null;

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

        private BluetoothGattDescriptor()
        {
        }

        /// <summary>The client configuration value that turns notifications on.</summary>
        public static IList<byte> EnableNotificationValue { get; } = new byte[] { 0x01, 0x00 };

        public bool SetValue(byte[] value)
        {
            _value = value;
            return true;
        }
    }
}
