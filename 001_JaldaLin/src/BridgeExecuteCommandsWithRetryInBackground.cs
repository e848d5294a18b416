/*
 * Observer contracts: ILightsObserver adds start, delay, stop and mode control to ack handling,
 * and IMultiUuidObserver returns commands to retry.
 */
namespace JaldaLin
{
    public interface ILightsObserver : IAckObserver
    {
        void Start();
        void Delay();
        void Stop();
        void SetMode(LightsObserverMode mode);
    }

    public interface IMultiUuidObserver
    {
        void Start(IEnumerable<BoxCommand>? commands);
        void Stop();
        IEnumerable<BoxCommand> GetRetryCommands();
    }
}
