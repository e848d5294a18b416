/*
 * Reports monitoring data for one event listener: its status, error details, event count and the
 * time of its last event.
 */
namespace Selmerel.Core
{
    public class EventListenerMonitoringInfo
    {
        public long EventListenerId { get; set; }

        public string EventListenerName { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        public int EventsCount { get; set; }

        public DateTime LastEventDtTm { get; set; }
    }
}
