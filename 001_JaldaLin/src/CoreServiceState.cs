/*
 * Core service states from Offline to Online, and a start/stop informer contract.
 */
namespace JaldaLin
{
    public enum CoreServiceState
    {
        Offline,
        Initializing,
        VersionReceived,
        ReadyForOnline,
        Online
    }

    public interface ICoreServiceInformer
    {
        void Start();
        void Stop();
    }
}
