/*
 * Declares the BLE peripheral a controller drives, with events for disconnects and incoming
 * notifications, and an enum naming its operations.
 */
namespace JaldaLin
{
    public interface IBlePeripheral
    {
        event Action<bool>? Disconnected;
        event Action? Disconnected2;
        event Action<byte[]>? NotificationReceived;

        bool IsConnected { get; }

        void Init(IController controller, BleContext context);
        void Open();
        void Close();
        Task<bool> Connect(string id);
        void OnConnected();
        Task<bool> Disconnect();
        Task<byte[]?> Status();
        Task<bool> Receive2();
        bool Write(byte[] data);
        Task<bool> EnableReceive();
        Task<bool> DiscoverServices();
        Task<bool> RequestMtu();
        void CloseConnection();
    }

    /// <summary>
    /// Members match IBlePeripheral methods of the same names; Receive has no method of exactly
    /// that name.
    /// </summary>
    public enum PeripheralTaskType
    {
        Connect,
        RequestMtu,
        DiscoverServices,
        Status,
        Receive,
        Write,
        EnableReceive,
        Disconnect
    }
}
