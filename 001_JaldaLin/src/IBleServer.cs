/*
 * BLE server contract: Init takes characteristic, service and descriptor UUIDs; it advertises
 * under a name and raises state and data events.
 */
namespace JaldaLin
{
    public interface IBleServer
    {
        event Action<bool> StateChanged;
        event Action<byte[]> DataReceived;
        void Init(string characteristicUuid,
            string serviceUuid, string descriptorUuid);
        void StartAdvertising(string name);
        void StopAdvertising();
        bool IsConnected();
    }



}
