/*
 * Reports monitoring data for one event subscriber: its status, error details, counts of total,
 * successful and failed runs, and when it was last active.
 */
namespace Selmerel.Core
{
    public class EventSubscriberMonitoringInfo
    {
        public long EventSubscriberId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        public int Total { get; set; }

        public int Success { get; set; }

        public int Failed { get; set; }

        public DateTime LastActiveDtTm { get; set; }
    }
}
