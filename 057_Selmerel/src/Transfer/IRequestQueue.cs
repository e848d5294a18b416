using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Queue for events
    /// </summary>
    public interface IRequestQueue
    {
        /// <summary>
        /// Save events for the specified subscriber
        /// </summary>
        /// <param name="info">Listener event info</param>
        /// <param name="eventData">Event Data</param>
        void SaveEvent(EventListenerInfo info, byte[] eventData, string CallBackUrl);

        /// <summary>
        /// Dequeue the events for the specified subscriber
        /// </summary>
        /// <param name="subscriberId">Id of the subscriber for which to dequeue the events</param>
        /// <returns>List of events</returns>
        IEnumerable<RtEventInfo> Dequeue(long subscriberId);
    }
}
