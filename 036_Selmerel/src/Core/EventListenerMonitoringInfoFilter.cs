/*
 * Selects event listener monitoring data by date range and listener id.
 */
namespace Selmerel.Core
{
    public class EventListenerMonitoringInfoFilter
    {
        public DateRangeType DateRange { get; set; }

        public long EventListenerId { get; set; }
    }
}
