/*
 * Wraps the default Android Bluetooth adapter to report adapter state and bonded devices, to
 * remove bonds, and to list bonded devices whose names map to a product key. Unpair2 turns bond
 * removal, which finishes asynchronously, into an awaitable result. It stores the target address
 * and a TaskCompletionSource in fields and starts removal. The bond-state broadcast handler then
 * completes that source when the matching device reaches no bond. OnInit subscribes to the shared
 * broadcast receiver, so both adapter on/off reporting and Unpair2 completion depend on it having
 * run. Because the pending address and source are single fields, only one Unpair2 wait can be
 * tracked at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.OS;
using Java.Lang;
using Microsoft.Maui.Devices;
using Exception = System.Exception;
using Enumerable = System.Linq.Enumerable;

namespace JaldaLin;

public class BluetoothAdminDroid : BluetoothAdmin, SelmerelBluetoothBroadcastReceiver.IClient
{
    private const string TAG = "Connection/BluetoothAdminDroid";

    /// <summary>
    /// Address of the device Unpair2 is waiting on; bond-state broadcasts for other addresses are
    /// ignored.
    /// </summary>
    private string _unpairId;
    /// <summary>
    /// Non-null only while Unpair2 waits; the broadcast handler skips bond changes whenever it is
    /// null.
    /// </summary>
    private TaskCompletionSource<bool> _unpairTcs;

    /// <summary>
    /// Re-read on every access rather than cached.
    /// </summary>
    private BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

    public BluetoothAdminDroid()
    {
    }

    protected override void OnInit()
    {
        Logger.Info(TAG);

        // Without this subscription, HandleBroadcast below never runs, and neither adapter state
        // changes nor Unpair2 completion are delivered.
        SelmerelBluetoothBroadcastReceiver.Subscribe(this);
    }


    #region impl

    public override bool IsBluetoothEnabled()
    {
        return Adapter.IsEnabled;
    }

    public override void EnableBluetooth()
    {
        Adapter.Enable();
    }

    public override bool IsPaired(string id)
    {
        Logger.Info(TAG, $"id:{id}");

        BluetoothDevice device = GetBondedDevice(id);
        bool result = device != null;
        Logger.Info(TAG, $"result:{result}");

        return result;
    }

    /// <summary>
    /// Returns null for a malformed address or when no bonded device has exactly this address;
    /// Equals is an ordinal, case-sensitive string comparison.
    /// </summary>
    private BluetoothDevice GetBondedDevice(string id)
    {
        Logger.Info(TAG, $"id:{id}");

        ICollection<BluetoothDevice> bondedDevices = Adapter.BondedDevices;

        bool addressValidated = BluetoothAdapter.CheckBluetoothAddress(id);

        if (!addressValidated) return null;

        return Enumerable.FirstOrDefault(bondedDevices, d => d.Address.Equals(id));
    }

    public override bool IsUnpairSupported()
    {
        // Supported above API level 15, except for one manufacturer and model-prefix combination
        // excluded below.
        bool osSupport = (int) Build.VERSION.SdkInt > 15;

        string manufacturer = DeviceInfo.Manufacturer;
        string model = DeviceInfo.Model;

        Logger.Info(TAG, $"sdk:{osSupport}, manufacturer:{manufacturer}, model:{model}");

        // The manufacturer must match exactly, and any model whose name starts with the prefix is
        // excluded.
        if (osSupport && manufacturer.Equals("Xiaomi") && model.StartsWith("Redmi Note"))
        {
            osSupport = false;
        }


        return osSupport;
    }

    public override void Unpair(string id)
    {
        Logger.Info(TAG, $"id:{id}");

        BluetoothDevice device = GetBondedDevice(id);
        // device may be null here; UnpairDevice logs that case instead of throwing, so Unpair
        // gives its caller no failure signal.
        UnpairDevice(device);
    }

    public override async Task<bool> Unpair2(string id)
    {
        Logger.Info(TAG, $"id:{id}");

        BluetoothDevice device = GetBondedDevice(id);

        // Both fields are set before removal starts so that a broadcast arriving right away still
        // finds the pending wait.
        _unpairId = device.Address;
        _unpairTcs = new TaskCompletionSource<bool>();

        UnpairDevice(device);
        // The broadcast handler only ever sets true; a 5000 ms limit and no cancellation token are
        // passed to the wait helper.
        bool result = await _unpairTcs.Task.WaitForTaskWithTimeout2(5000, CancellationToken.None, "unpair");

        // Cleared so that later bond broadcasts no longer touch a finished wait.
        _unpairId = null;
        _unpairTcs = null;

        return result;
    }

    private void UnpairDevice(BluetoothDevice device)
    {
        Logger.Info(TAG);

        try
        {
            if (device == null)
                throw new Exception("device == null");

            // removeBond:requires CONNECT permission
            var method = device.Class.GetMethod("removeBond", null);
            method.Invoke(device, null);
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }

    /// <summary>
    /// Each bonded device's name is normalized and mapped to a product key; only devices with a
    /// non-zero ProdId are returned, using the address as id.
    /// </summary>
    public override IEnumerable<BridgeScan> GetPairedBridges()
    {
        List<BridgeScan> bridges = new List<BridgeScan>();

        var bondedDevices = Adapter.BondedDevices;

        foreach (var bd in bondedDevices)
        {
            string id = bd.Address;
            string name = BridgeName.FixName(bd.Name);
            ProductKey pk = BridgeHelper.GetProductKey(name);
            // A ProdId of 0 means the name did not map to a product, so the device is skipped.
            bool isBridge = pk.ProdId != 0;
            if (!isBridge) continue;

            BridgeScan bridge = new BridgeScan(id, name, BridgeScanFlags.Bluetooth, 0, BridgeConnectionMethod.Bluetooth);
            bridges.Add(bridge);
        }

        return bridges;
    }

    #endregion


    #region impl: SelmerelBluetoothBroadcastReceiver.IClient

    void SelmerelBluetoothBroadcastReceiver.IClient.HandleBroadcast(string action, int state, BluetoothDevice device, short rssi)
    {
        switch (action)
        {
            case BluetoothAdapter.ActionStateChanged:
            {
                // Only On and TurningOff are reported. For example, TurningOff gives on=false and
                // stable=true, so OnAdapterStateChanged(false) is called. Off and TurningOn give
                // stable=false and are dropped.
                bool on = state == (int) Android.Bluetooth.State.On;

                bool stable = on || state == (int) Android.Bluetooth.State.TurningOff;

                if (!stable)
                    break;

                OnAdapterStateChanged(on);
                break;
            }
            case BluetoothDevice.ActionBondStateChanged:
            {
                Logger.Info(TAG, $"device.Name:{device.Name}, device.BondState:{device.BondState}");

                // Bond changes matter only while Unpair2 waits, and only for its address.
                if (_unpairTcs == null)
                    break;

                if (device.Address.Equals(_unpairId) == false)
                    break;

                // Intermediate states such as Bonding are ignored; TrySetResult tolerates repeated
                // broadcasts after the first completion.
                if (device.BondState == Bond.None)
                    _unpairTcs.TrySetResult(true);

                break;
            }
            default:
            {
                break;
            }
        }
    }

    #endregion

    /// <summary>
    /// Action 1 logs every bonded device's name and address, and action 2 logs the GetPairedBridges
    /// results. Other values only log the action number, and exceptions are logged rather than
    /// thrown.
    /// </summary>
    public override void DevAction(int action)
    {
        Logger.Info(TAG, $"action:{action}");

        try
        {
            if (action == 1)
            {
                Dev_DumpBondedDevices_1();
            }
            else if (action == 2)
            {
                Dev_DumpBondedDevices_2();
            }
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }

    private void Dev_DumpBondedDevices_1()
    {
        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

        var bondedDevices = BluetoothAdapter.DefaultAdapter.BondedDevices;

        foreach (var device in bondedDevices)
        {
            string id = device.Address;
            string name = device.Name;
            Logger.Info(TAG, $"name:{name} / id:{id}");
        }

        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }

    private void Dev_DumpBondedDevices_2()
    {
        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

        var bondedDevices = GetPairedBridges();

        foreach (var device in bondedDevices)
        {
            Logger.Info(TAG, $"bridge:{device}");
        }

        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }
}
