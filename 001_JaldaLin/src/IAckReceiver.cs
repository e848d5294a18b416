/*
 * Ack observer contracts for single acks and ack lists, and a receiver that keeps observers,
 * starts and stops, and adjusts the lights observer.
 */
namespace JaldaLin
{
    public interface IAckObserver
    {
        void OnAckReceived(AckData ack);
    }

    public interface IAckObserver2
    {
        void OnAcksReceived(AckDataList acks);
    }

    public interface IAckReceiver
    {
        void AddObserver(IAckObserver listener);
        void RemoveObserver(IAckObserver listener);

        void Start();
        void Stop();
        void FastMode();
        Task JustReadAcks();
        void SetLightsObserverMode(LightsObserverMode mode);
        void DelayLightsObserver();
    }
}
