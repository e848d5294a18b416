using Android.Bluetooth;
using Android.Runtime;
using Java.Util;

namespace JaldaLin;

/// <summary>
/// BLE GATT link of a BleController; every operation runs as a queued task that stays pending
/// until its GATT callback finishes it.
/// </summary>
public class BlePeripheralDroid : BluetoothGattCallback, IBlePeripheral
{
    private const string TAG = "Connection/BlePeripheralDroid";

    // The largest MTU Android grants, so a bridge request goes out in one write.
    private const int Mtu = 512;

    private readonly PeripheralTaskQueue _taskQueue;
    private readonly object _locker = new object();

    private BleContext _context;
    private BluetoothDevice _device;
    private BluetoothGatt _gatt;

    private BluetoothGattCharacteristic _sendCharacteristic;
    private BluetoothGattCharacteristic _receiveCharacteristic;
    private BluetoothGattCharacteristic _statusCharacteristic;

    // Set once the controller has finished connecting; only then is a lost link reported as a
    // peripheral disconnect.
    private bool _connected;

    public event Action<bool> Disconnected;
    public event Action Disconnected2;
    public event Action<byte[]> NotificationReceived;

    public BlePeripheralDroid()
    {
        Logger.Info(TAG);

        _taskQueue = new PeripheralTaskQueue();
    }

    public bool IsConnected { get; private set; }

    public void Init(IController controller, BleContext context)
    {
        Logger.Info(TAG);

        _context = context;
    }

    public void Open()
    {
        Logger.Info(TAG);
    }

    /// <summary>
    /// Clearing the queue drops pending tasks; their completion sources are not resolved here.
    /// </summary>
    public void Close()
    {
        Logger.Info(TAG);

        _taskQueue.Clear();
    }

    /// <summary>
    /// Finishes when the GATT link is up (true) or fails (false); an address the adapter can't
    /// reach fails at once.
    /// </summary>
    public Task<bool> Connect(string id)
    {
        Logger.Info(TAG, $"id:{id}");

        _device = BluetoothAdapter.CheckBluetoothAddress(id) ? BluetoothAdapter.DefaultAdapter?.GetRemoteDevice(id) : null;
        Logger.Info(TAG, $"_device:{_device != null}");
        if (_device == null)
            return Task.FromResult(false);

        return TaskEnqueue<bool>(PeripheralTaskType.Connect);
    }

    public void OnConnected()
    {
        Logger.Info(TAG);

        _connected = true;
    }

    public Task<bool> Disconnect()
    {
        Logger.Info(TAG);

        // Pending tasks are dropped so the Disconnect task runs next.
        _taskQueue.Clear();

        return TaskEnqueue<bool>(PeripheralTaskType.Disconnect);
    }

    public Task<bool> RequestMtu() => TaskEnqueue<bool>(PeripheralTaskType.RequestMtu);

    public Task<bool> DiscoverServices() => TaskEnqueue<bool>(PeripheralTaskType.DiscoverServices);

    /// <summary>
    /// The status characteristic's bytes, or null when it can't be read.
    /// </summary>
    public Task<byte[]> Status() => TaskEnqueue<byte[]>(PeripheralTaskType.Status);

    /// <summary>
    /// Reads the receive characteristic; true when the read succeeds.
    /// </summary>
    public Task<bool> Receive2() => TaskEnqueue<bool>(PeripheralTaskType.Receive);

    public Task<bool> EnableReceive() => TaskEnqueue<bool>(PeripheralTaskType.EnableReceive);

    /// <summary>
    /// Queues the write and returns at once: false only when it can't be queued (no link).
    /// </summary>
    public bool Write(byte[] data) => TaskEnqueue(PeripheralTaskType.Write, data);

    public void CloseConnection()
    {
        Logger.Info(TAG);

        _gatt?.Close();
        _gatt = null;
        _device = null;
        _sendCharacteristic = null;
        _receiveCharacteristic = null;
        _statusCharacteristic = null;
        IsConnected = false;
        _connected = false;
    }

    #region impl: BluetoothGattCallback

    public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
    {
        Logger.Info(TAG, $"status:{status}, newState:{newState}");

        if (newState == ProfileState.Connected)
        {
            IsConnected = true;
            // Completes the pending Connect task with true.
            TaskFinished(true);
            return;
        }

        if (newState != ProfileState.Disconnected)
            return;

        bool connected = _connected;

        // A pending Disconnect finishes with true; a Connect that failed, or an operation the
        // lost link cut off, with false.
        bool disconnecting = _taskQueue.TaskPending?.Type == PeripheralTaskType.Disconnect;
        CloseConnection();
        TaskFinished(disconnecting);

        Disconnected2?.Invoke();
        if (connected)
        {
            Disconnected?.Invoke(false);
        }
    }

    public override void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status)
    {
        Logger.Info(TAG, $"mtu:{mtu}, status:{status}");
        TaskFinished(status == GattStatus.Success);
    }

    public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
    {
        Logger.Info(TAG, $"status:{status}");

        var service = gatt.GetService(UUID.FromString(_context.ServiceId));
        // A pass-control peer has only the characteristic it receives on, so writes go there.
        _sendCharacteristic = GetCharacteristic(service, _context.SendCharacteristicId ?? _context.ReceiveCharacteristicId);
        _receiveCharacteristic = GetCharacteristic(service, _context.ReceiveCharacteristicId);
        _statusCharacteristic = GetCharacteristic(service, _context.StatusCharacteristicId);

        TaskFinished(status == GattStatus.Success && service != null);
    }

    public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
    {
        Logger.Info(TAG, $"status:{status}");

        bool ok = status == GattStatus.Success;
        // A status read hands back the bytes; a receive read only whether it succeeded.
        if (_taskQueue.TaskPending?.Type == PeripheralTaskType.Status)
            TaskFinished(ok ? characteristic.GetValue() : null);
        else
            TaskFinished(ok);
    }

    public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
    {
        TaskFinished(status == GattStatus.Success);
    }

    public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
    {
        Logger.Info(TAG, $"status:{status}");
        TaskFinished(status == GattStatus.Success);
    }

    public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
    {
        NotificationReceived?.Invoke(characteristic.GetValue());
    }

    #endregion

    #region task

    private static BluetoothGattCharacteristic GetCharacteristic(BluetoothGattService service, string id)
    {
        return id == null ? null : service?.GetCharacteristic(UUID.FromString(id));
    }

    /// <summary>
    /// The task's result, or the default of T at once when the task can't be queued.
    /// </summary>
    private Task<T> TaskEnqueue<T>(PeripheralTaskType type)
    {
        var tcs = new TaskCompletionSource<T>();
        if (!TaskEnqueue(type, tcs: tcs))
            tcs.TrySetResult(default);
        return tcs.Task;
    }

    // returns true, if TaskEnqueue success
    private bool TaskEnqueue(PeripheralTaskType type, byte[] data = null, object tcs = null)
    {
        // Connect and Disconnect are always queued; other task types are refused while no link
        // is up.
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

    /// <summary>
    /// Completes the pending task and starts the next queued one.
    /// </summary>
    private void TaskFinished(object result = null)
    {
        _taskQueue.TaskFinished(result);

        TaskHandling();
    }

    /// <summary>
    /// Runs tasks only while none is pending. A started task stays pending until its GATT callback
    /// calls TaskFinished; one that can't start finishes at once with the default result.
    /// </summary>
    private void TaskHandling()
    {
        lock (_locker)
        {
            while (_taskQueue.TaskPending == null)
            {
                PeripheralTask task = _taskQueue.DequeueTask();

                if (task == null)
                    break;

                // Other task types run only while the link is up; Connect and Disconnect always
                // proceed.
                bool started = IsConnected || task.Type == PeripheralTaskType.Connect || task.Type == PeripheralTaskType.Disconnect;

                if (started)
                {
                    started = StartTask(task);
                }

                if (!started)
                {
                    _taskQueue.TaskFinished();
                }
            }
        }
    }

    private bool StartTask(PeripheralTask task)
    {
        Logger.Info(TAG, $"task:{task}");

        switch (task.Type)
        {
            case PeripheralTaskType.Connect:
                _gatt = _device.ConnectGatt(Android.App.Application.Context, false, this);
                return _gatt != null;
            case PeripheralTaskType.RequestMtu:
                return _gatt.RequestMtu(Mtu);
            case PeripheralTaskType.DiscoverServices:
                return _gatt.DiscoverServices();
            case PeripheralTaskType.Status:
                return _statusCharacteristic != null && _gatt.ReadCharacteristic(_statusCharacteristic);
            case PeripheralTaskType.Receive:
                return _receiveCharacteristic != null && _gatt.ReadCharacteristic(_receiveCharacteristic);
            case PeripheralTaskType.Write:
                return _sendCharacteristic != null &&
                       _sendCharacteristic.SetValue(task.Data) &&
                       _gatt.WriteCharacteristic(_sendCharacteristic);
            case PeripheralTaskType.EnableReceive:
            {
                // Notifications are turned on locally and at the device (its client configuration
                // descriptor); the descriptor write's callback finishes the task.
                var descriptor = _receiveCharacteristic?.GetDescriptor(UUID.FromString(_context.DescriptorId));
                return descriptor != null &&
                       _gatt.SetCharacteristicNotification(_receiveCharacteristic, true) &&
                       descriptor.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray()) &&
                       _gatt.WriteDescriptor(descriptor);
            }
            case PeripheralTaskType.Disconnect:
            {
                if (_gatt == null)
                {
                    // With no link there is no callback to wait for, so the disconnect completes
                    // right away.
                    _taskQueue.TaskFinished(true);
                    return true;
                }

                _gatt.Disconnect();
                return true;
            }
        }

        return false;
    }

    #endregion
}
