/*
 * Bluetooth adapter administration: enabling, pairing queries and unpairing, with Unpair2 as an
 * awaitable variant; adapter on/off changes go to the client given to Init.
 */
namespace JaldaLin
{
    public interface IBluetoothAdmin
    {
        void Init(IBluetoothAdminClient client, BluetoothAdminContext context);
        bool IsBluetoothEnabled();
        void EnableBluetooth();
        bool IsUnpairSupported();
        void Unpair(string id);
        Task<bool> Unpair2(string id);
        bool IsPaired(string id);
        IEnumerable<BridgeScan> GetPairedBridges();
        void DevAction(int action);
    }

    public interface IBluetoothAdminClient
    {
        void OnControllerAdapterStateChanged(bool on);
    }
}
