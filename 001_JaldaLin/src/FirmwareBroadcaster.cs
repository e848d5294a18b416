/*
 * Declares the layers broadcast stages, from Idle through WaitingForId and SendingChunks to
 * Finishing, and the run and stop contracts of the layers and firmware broadcasters; Run awaits
 * one FirmwareBroadcastTask.
 */
namespace JaldaLin
{
    public enum LayersBroadcastStates
    {
        Idle,
        Starting,
        WaitingForId,
        SendingChunks,
        Finishing
    }

    public interface ILayersBroadcaster
    {
        bool IsWorking { get; }
        void Start();
        void Stop();
        void RunBroadcast();
        void CancelBroadcast();
    }
    
    public interface IFirmwareBroadcaster
    {
        void Init();
        void Activate();
        void Deactivate();
        bool IsWorking { get; }
        bool IsWaitingForLightsRebooting { get; }
        void Stop();
        Task Run(FirmwareBroadcastTask task);
        void RebootLights();
    }
}
