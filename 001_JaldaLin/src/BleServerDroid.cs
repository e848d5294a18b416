using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util;

namespace JaldaLin;

/// <summary>
/// BLE GATT server of a pass-control taker: one service with the characteristic a peer writes
/// to (and its client configuration descriptor), advertised under a name through the LE
/// advertiser. Each write is handed on as received; connection changes are reported.
/// </summary>
public class BleServerDroid : BluetoothGattServerCallback, IBleServer
{
    private const string TAG = "Connection/BleServerDroid";

    private readonly AdvertiseCallback _advertiseCallback;

    private ParcelUuid _serviceUuid;
    private BluetoothGattService _service;
    private BluetoothGattServer _server;
    private bool _connected;

    public event Action<bool> StateChanged;
    public event Action<byte[]> DataReceived;

    public BleServerDroid()
    {
        Logger.Info(TAG);

        _advertiseCallback = new ServerAdvertiseCallback();
    }

    private BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

    public void Init(string characteristicUuid, string serviceUuid, string descriptorUuid)
    {
        Logger.Info(TAG, $"service:{serviceUuid}");

        var characteristic = new BluetoothGattCharacteristic(UUID.FromString(characteristicUuid),
            GattProperty.Read | GattProperty.Write | GattProperty.Notify,
            GattPermission.Read | GattPermission.Write);
        characteristic.AddDescriptor(new BluetoothGattDescriptor(UUID.FromString(descriptorUuid),
            GattDescriptorPermission.Read | GattDescriptorPermission.Write));

        _serviceUuid = ParcelUuid.FromString(serviceUuid);
        _service = new BluetoothGattService(UUID.FromString(serviceUuid), GattServiceType.Primary);
        _service.AddCharacteristic(characteristic);
    }

    /// <summary>
    /// Opens the GATT server with the service (once; it stays open when advertising stops, so a
    /// transfer under way goes on) and advertises the service under the name.
    /// </summary>
    public void StartAdvertising(string name)
    {
        Logger.Info(TAG, $"name:{name}");

        var advertiser = Adapter?.BluetoothLeAdvertiser;
        if (advertiser == null)
        {
            // No adapter, or it is off: the start fails as the advertiser reports it.
            _advertiseCallback.OnStartFailure(AdvertiseFailure.FeatureUnsupported);
            return;
        }

        if (_server == null)
        {
            var manager = (BluetoothManager)Android.App.Application.Context.GetSystemService(Context.BluetoothService);
            _server = manager.OpenGattServer(Android.App.Application.Context, this);
            _server.AddService(_service);
        }

        // The advertisement carries the adapter's name.
        Adapter.SetName(name);
        var settings = new AdvertiseSettings.Builder()
            .SetAdvertiseMode(AdvertiseMode.LowLatency)
            .SetConnectable(true)
            .SetTimeout(0)
            .Build();
        var data = new AdvertiseData.Builder()
            .SetIncludeDeviceName(true)
            .AddServiceUuid(_serviceUuid)
            .Build();
        advertiser.StartAdvertising(settings, data, _advertiseCallback);
    }

    public void StopAdvertising()
    {
        Logger.Info(TAG);

        Adapter?.BluetoothLeAdvertiser?.StopAdvertising(_advertiseCallback);
    }

    public bool IsConnected() => _connected;

    #region impl: BluetoothGattServerCallback

    public override void OnConnectionStateChange(BluetoothDevice device, [GeneratedEnum] ProfileState status, [GeneratedEnum] ProfileState newState)
    {
        Logger.Info(TAG, $"status:{status}, newState:{newState}");

        _connected = newState == ProfileState.Connected;
        StateChanged?.Invoke(_connected);
    }

    public override void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
    {
        if (responseNeeded)
            _server.SendResponse(device, requestId, GattStatus.Success, offset, value);

        DataReceived?.Invoke(value);
    }

    /// <summary>A peer turning notifications on (the client configuration descriptor) is granted.</summary>
    public override void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
    {
        Logger.Info(TAG);

        if (responseNeeded)
            _server.SendResponse(device, requestId, GattStatus.Success, offset, value);
    }

    #endregion

    private class ServerAdvertiseCallback : AdvertiseCallback
    {
        public override void OnStartSuccess(AdvertiseSettings settingsInEffect)
        {
            Logger.Info(TAG);
        }

        public override void OnStartFailure([GeneratedEnum] AdvertiseFailure errorCode)
        {
            Logger.Error(TAG, $"errorCode:{errorCode}");
        }
    }
}
