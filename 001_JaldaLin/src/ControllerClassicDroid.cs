/*
 * Drives a classic Bluetooth connection through a task queue and a BluetoothWorkerDroid thread.
 * Connect validates the address and resolves the device from bonded devices or the adapter. Above
 * API level 30 it bonds an unbonded device first, a step a bond-state broadcast completes. It then
 * acquires a wake lock and enqueues a Connect task, whose TaskCompletionSource the worker settles
 * through OnWorkerConnected or OnWorkerConnectFailed. Disconnect enqueues a task that stops the
 * worker; the worker's OnWorkerDisconnected finishes it, drops the worker and device, and releases
 * the wake lock. Open must run first for broadcasts to arrive.
 */
using Android.Bluetooth;

namespace JaldaLin;

public class ControllerClassicDroid : ControllerClassic, SelmerelBluetoothBroadcastReceiver.IClient
{
    private const string TAG = "Connection/ControllerClassicDroid";

    /// <summary>
    /// Acquired in Connect after bonding and released in CloseConnection.
    /// </summary>
    private readonly SelmerelWakeLock _wakeLock;
    /// <summary>
    /// TaskHandling starts a new task only while TaskPending is null.
    /// </summary>
    private readonly PeripheralTaskQueue _taskQueue;

    /// <summary>
    /// Set by Connect and cleared by CloseConnection; ACL disconnect broadcasts are matched against
    /// it.
    /// </summary>
    private BluetoothDevice _device;
    /// <summary>
    /// Created when the Connect task starts, before the socket connects, and dropped in
    /// CloseConnection.
    /// </summary>
    private BluetoothWorkerDroid _worker;

    /// <summary>
    /// Created for each bonding wait and resolved by the bond-state broadcast handler.
    /// </summary>
    private TaskCompletionSource<bool> _bondingTcs;

    public ControllerClassicDroid()
    {
        Logger.Info(TAG);

        _taskQueue = new PeripheralTaskQueue();
        _wakeLock = new SelmerelWakeLock();
    }

    #region base

    public override void Open()
    {
        Logger.Info(TAG);

        SelmerelBluetoothBroadcastReceiver.Subscribe(this);
    }

    public override void Close()
    {
        Logger.Info(TAG);

        SelmerelBluetoothBroadcastReceiver.Unsubscribe(this);
        // Queued tasks are dropped here, but a running worker is not stopped.
        _taskQueue.Clear();
    }

    public override async Task<ConnectResult> Connect(string id, CancellationToken token)
    {
        Logger.Info(TAG, $"id:{id}");

        try
        {
            bool addressValidated = BluetoothAdapter.CheckBluetoothAddress(id);
            Logger.Info(TAG, $":addressValidated{addressValidated}");
            if (!addressValidated)
            {
                throw new ControllerException(ControllerErrorType.AddressNotValid);
            }


            if (_device != null)
                System.Diagnostics.Debugger.Break();

            // Bonded devices are searched first; GetRemoteDevice covers an address that is not
            // bonded, and paired records which path was taken.
            _device = BluetoothAdapter.DefaultAdapter.BondedDevices
                .FirstOrDefault(d => d.Address.Equals(id));

            bool paired = _device != null;
            Logger.Info(TAG, $"paired:{paired}");

            if (_device == null)
                _device = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(id);

            Logger.Info(TAG, $"_device:{_device != null}");
            if (_device == null)
            {
                throw new ControllerException(ControllerErrorType.PeripheralNotFound);
            }


            bool droid12 = (int) Android.OS.Build.VERSION.SdkInt > 30;
            bool bonded = _device.BondState == Bond.Bonded;
            Logger.Info(TAG, $"droid12:{droid12}, bonded:{bonded}");
            if (!bonded && droid12)
            {
                // Created before CreateBond so that an early broadcast already finds it.
                _bondingTcs = new TaskCompletionSource<bool>();

                if (!_device.CreateBond())
                {
                    System.Diagnostics.Debugger.Break();
                }

                bool bondResult = await _bondingTcs.Task.WaitForTaskWithTimeout2(40000, token, "bonding");

                // bondResult is only logged; the connection attempt continues whether or not
                // bonding succeeded.
                Logger.Info(TAG, $"bondResult:{bondResult}");
            }


            _wakeLock.Acquire();
            Logger.Info(TAG, "_wakeLock.Acquire");

            // normally this is fast because bond state is ready and should not take long for bt connection.
            // but trying to connect to a non paired device takes long (approx 25 seconds)
            int timeout = paired ? 10000 : 30000;
            timeout = 1000000;

            // The Connect task yields false through OnWorkerConnectFailed, which becomes a Connect
            // ControllerException.
            bool connectOk = await ConnectImpl().WaitForTaskWithTimeout2(timeout, token, "ConnectImpl");
            Logger.Info(TAG, "ConnectImpl");
            if (!connectOk)
            {
                throw new ControllerException(ControllerErrorType.Connect);
            }


            return new ConnectResult {Success = true};
        }
        catch (ControllerException e)
        {
            Logger.Warn(TAG, e);
            // Controller errors are reported before being rethrown; other exceptions are only
            // logged and rethrown.
            ReportError(e.Type, e.Description);
            throw;
        }
        catch (System.Exception e)
        {
            Logger.Warn(TAG, e);
            throw;
        }
    }

    /// <summary>
    /// The TaskCompletionSource travels with the queued task; the worker callbacks later pass true
    /// or false to TaskFinished for it.
    /// </summary>
    private Task<bool> ConnectImpl()
    {
        try
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            TaskEnqueue(PeripheralTaskType.Connect, tcs: tcs);
            return tcs.Task;
        }
        catch (System.Exception)
        {
            System.Diagnostics.Debugger.Break();
            throw;
        }
    }

    public void OnWorkerConnected()
    {
        Logger.Info(TAG);
        TaskFinished(true);
    }

    public void OnWorkerConnectFailed()
    {
        Logger.Info(TAG);
        // The worker, device and wake lock are cleared before the failed Connect task is finished.
        CloseConnection();
        TaskFinished(false);
    }

    private void CloseConnection()
    {
        Logger.Info(TAG);

        _worker = null;
        _device = null;

        _wakeLock.Release();
        GC.Collect();
    }

    public void OnWorkerDisconnected()
    {
        Logger.Info(TAG);
        // Finishes the pending task with true, which is the Disconnect task when Disconnect
        // started this. Cleanup follows, and the base class is then notified with false.
        TaskFinished(true); // Disconnect task
        CloseConnection();
        OnPeripheralDisconnected(false);
    }


    public override async Task<bool> Disconnect(CancellationToken token)
    {
        Logger.Info(TAG);

        // Queued tasks are dropped first, so the Disconnect task is the next to run once none is
        // pending.
        _taskQueue.Clear();

        return await DisconnectImpl().WaitForTaskWithTimeout2(20000, token, "DisconnectImpl");
    }

    private Task<bool> DisconnectImpl()
    {
        TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
        TaskEnqueue(PeripheralTaskType.Disconnect, tcs: tcs);
        return tcs.Task;
    }

    protected override void OnSendRequest(byte[] request)
    {
        // Requests are dropped while no worker exists.
        _worker?.Write(request);
    }

    #endregion

    #region impl: SelmerelBluetoothBroadcastReceiver.IClient

    void SelmerelBluetoothBroadcastReceiver.IClient.HandleBroadcast(string action, int state, BluetoothDevice device, short rssi)
    {
        switch (action)
        {
            case BluetoothDevice.ActionBondStateChanged:
            {
                // Acts only while a bonding wait exists. Bonding is intermediate and skipped;
                // Bonded resolves true and any other state resolves false.
                if (_bondingTcs == null)
                    break;

                Bond bondState = device.BondState;
                if (bondState == Bond.Bonding)
                    break;

                bool succcess = bondState == Bond.Bonded;
                _bondingTcs.TrySetResult(succcess);
                break;
            }
            case BluetoothDevice.ActionAclDisconnected:
            {
                // Only a disconnect of the current device starts a Disconnect, which runs without
                // being awaited.
                if (_device != null && _device.Equals(device))
                {
                    _ = Disconnect(CancellationToken.None);
                }

                break;
            }
        }
    }

    #endregion

    #region task

    // returns true, if TaskEnqueue success
    private bool TaskEnqueue(PeripheralTaskType type, byte[] data = null, object tcs = null)
    {
        // Connect and Disconnect are always queued; other types are refused with false while no
        // worker exists.
        switch (type)
        {
            case PeripheralTaskType.Connect:
            case PeripheralTaskType.Disconnect:
                break;
            default:
            {
                if (IsConnected == false)
                    return false;
                break;
            }
        }

        _taskQueue.Enqueue(type, data, tcs);

        TaskHandling();

        return true;
    }

    private void TaskFinished(object result = null)
    {
        _taskQueue.TaskFinished(result);
    }

    /// <summary>
    /// True from the start of a Connect task, not only once the socket is connected.
    /// </summary>
    private bool IsConnected => _worker != null;

    /// <summary>
    /// While no task is pending, each dequeued task is either started, which ends the loop, or
    /// finished at once. For example, a Write with no worker is finished with a null result and the
    /// next task is taken; a Write with a worker leaves the loop.
    /// </summary>
    private void TaskHandling()
    {
        while (_taskQueue.TaskPending == null)
        {
            PeripheralTask task = _taskQueue.DequeueTask();

            if (task == null)
                break;

            PeripheralTaskType type = task.Type;

            bool success = IsConnected;

            switch (type)
            {
                case PeripheralTaskType.Connect:
                case PeripheralTaskType.Disconnect:
                    success = true;
                    break;
            }

            if (success)
            {
                switch (type)
                {
                    case PeripheralTaskType.Connect:
                    {
                        if (_worker != null)
                            System.Diagnostics.Debugger.Break();

                        // Start runs the worker's Run on a new thread, connecting to the device
                        // resolved in Connect.
                        _worker = new BluetoothWorkerDroid(this, _device);
                        _worker.Start();
                        break;
                    }
                    case PeripheralTaskType.DiscoverServices:
                    {
                        System.Diagnostics.Debugger.Break();
                        break;
                    }
                }

                switch (type)
                {
                    case PeripheralTaskType.Status:
                        System.Diagnostics.Debugger.Break();
                        break;
                    case PeripheralTaskType.Receive:
                        System.Diagnostics.Debugger.Break();
                        break;
                    case PeripheralTaskType.Write:
                        break;
                    case PeripheralTaskType.EnableReceive:
                        System.Diagnostics.Debugger.Break();
                        break;
                    case PeripheralTaskType.Disconnect:
                    {
                        if (_worker == null)
                        {
                            // With no worker, disconnection is reported directly, which finishes
                            // this Disconnect task synchronously.
                            OnWorkerDisconnected();
                        }
                        else
                        {
                            _worker.Disconnect();
                        }
                    }
                        break;
                    default:
                        break;
                }

                // A started task leaves the loop; its completion comes later from worker
                // callbacks.
                if (success)
                {
                    break;
                }
            }


            // Reached only for tasks that could not run without a connection; each is finished
            // with a null result so the loop moves on.
            TaskFinished();
        }
    }

    #endregion
}
