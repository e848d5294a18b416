/*
 * Selects event subscriber monitoring data by date range and subscriber id.
 */
namespace Selmerel.Core
{
    public class EventSubscriberMonitoringInfoFilter
    {
        public DateRangeType DateRange { get; set; }

        public long EventSubscriberId { get; set; }
    }
}
