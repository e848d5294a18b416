/*
 * Finds nearby devices either by BLE scanning or by classic discovery, and passes each sighting to
 * OnDiscovery2. The mode is chosen per instance from the flags and the API level. BLE results
 * arrive through the nested ScanCallback, which forwards them to this scanner along with any
 * service data for the bridge service UUID. Classic results arrive as device-found broadcasts, and
 * the scanner subscribes to them only while classic discovery runs. OnScanStop undoes whatever
 * OnScanStart began, so the two must pair up.
 */
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Android.Runtime;
using ScanFailure = Android.Bluetooth.LE.ScanFailure;

namespace JaldaLin;

// THIS implements scan for BT and BLE
public class BridgeScannerBluetooth_android : BridgeScanner, SelmerelBluetoothBroadcastReceiver.IClient
{
    private const string TAG = "Connection/BridgeScannerBluetooth_android";
    /// <summary>
    /// One callback instance is reused so that StopScan stops the same scan that StartScan began.
    /// </summary>
    private readonly ScanCallback _scanCallback;
    /// <summary>
    /// Key used to pick this service's bytes out of each BLE scan record.
    /// </summary>
    private readonly ParcelUuid _serviceUuid;

    private BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

    public BridgeScannerBluetooth_android(BridgeScanFlags flags) : base(flags)
    {
        Logger.Info(TAG);

        _scanCallback = new BridgeScannerCallback(this);
        _serviceUuid = ParcelUuid.FromString(BluetoothAdminContext.CreateForBridge().ServiceId);
    }

    public override bool IsAvailable()
    {
        // Returns false when the device has no default adapter.
        return Adapter?.IsEnabled ?? false;
    }

    private bool IsDroid11 => (int) Build.VERSION.SdkInt >= 30;

    /// <summary>
    /// At API level 30 and above every instance scans with BLE, even one created only with the
    /// Bluetooth flag.
    /// </summary>
    private bool IsLe =>
        IsDroid11 ||
        Flags.HasFlag(BridgeScanFlags.BLE) ||
        Flags.HasFlag(BridgeScanFlags.BLE20);

    private bool _scanning;

    public override bool IsScanning()
    {
        return _scanning;
    }

    protected override void OnScanStart()
    {
        Logger.Info(TAG);

        _scanning = true;

        if (IsLe)
        {
            BluetoothAdapter.DefaultAdapter.BluetoothLeScanner.StartScan(_scanCallback);
            return;
        }

        // classic
        SelmerelBluetoothBroadcastReceiver.Subscribe(this);
        bool ok = Adapter.StartDiscovery();
        Logger.Info(TAG, $"ok:{ok}");
    }

    protected override void OnScanStop()
    {
        Logger.Info(TAG);

        _scanning = false;

        // With the adapter disabled, stop only clears the scanning flag; a classic subscription
        // stays registered.
        if (!Adapter.IsEnabled)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }

        if (IsLe)
        {
            BluetoothAdapter.DefaultAdapter.BluetoothLeScanner.StopScan(_scanCallback);
            return;
        }


        SelmerelBluetoothBroadcastReceiver.Unsubscribe(this);

        // Discovery is cancelled only if it is still running.
        if (Adapter.IsDiscovering)
        {
            Adapter.CancelDiscovery();
            return;
        }


        System.Diagnostics.Debugger.Break();
    }

    #region scanCallback

    /// <summary>
    /// Subclass of the Java ScanCallback that forwards results and failures to the owning scanner.
    /// </summary>
    private class BridgeScannerCallback : ScanCallback
    {
        private readonly BridgeScannerBluetooth_android _scanner;

        public BridgeScannerCallback(BridgeScannerBluetooth_android scanner)
        {
            _scanner = scanner;
        }

        public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
            _scanner.ScanCallback_OnScanResult(callbackType, result);
        }

        public override void OnScanFailed([GeneratedEnum] ScanFailure errorCode)
        {
            base.OnScanFailed(errorCode);
            _scanner.ScanCallback_OnScanFailed(errorCode);
        }
    }

    private void ScanCallback_OnScanResult(
        ScanCallbackType callbackType, ScanResult result)
    {
        Logger.Info(TAG);

        try
        {
            BluetoothDevice device = result.Device;
            string id = device.Address;
            string name = device.Name;
            short rssi = (short) result.Rssi;

            // Only the BLE-flagged instance drops unnamed devices; other instances pass a null
            // name through.
            if (Flags.HasFlag(BridgeScanFlags.BLE))
            {
                Logger.Info(TAG, $"device:{device}, name:{name}, id:{id}");

                // filter by name
                if (name == null)
                {
                    // bridges are named
                    return;
                }
            }

            // serviceData stays null when the record has no entry for the service UUID; any
            // exception here is logged by the catch below.
            result.ScanRecord.ServiceData.TryGetValue(_serviceUuid, out byte[] serviceData);

            OnDiscovery2(id, name, serviceData, rssi, BridgeConnectionMethod.Bluetooth);
        }
        catch (System.Exception e)
        {
            Logger.Error(TAG, e.Message);
        }
    }

    private void ScanCallback_OnScanFailed(
        ScanFailure errorCode)
    {
        Logger.Error(TAG, $"errorCode:{errorCode}");
    }

    #endregion

    #region SelmerelBluetoothBroadcastReceiver.IClient

    void SelmerelBluetoothBroadcastReceiver.IClient.HandleBroadcast(string action, int state, BluetoothDevice device, short rssi)
    {
        // Only device-found broadcasts with a device are used; classic sightings carry the
        // broadcast RSSI and no service data.
        if (action != BluetoothDevice.ActionFound)
            return;

        if (device == null)
            return;

        Logger.Info(TAG);

        OnDiscovery2(device.Address, device.Name, null, rssi, BridgeConnectionMethod.Bluetooth);
    }

    #endregion
}
