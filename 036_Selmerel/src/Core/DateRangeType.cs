/*
 * Names the preset and custom date ranges a filter can select; the EnumDescription attributes give
 * readable labels to members whose names run words together.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DateRangeType
{
    All,
    Today,
    Yesterday,
    [EnumDescription("This Week")] ThisWeek,
    [EnumDescription("Last Week")] LastWeek,
    [EnumDescription("Last 7 Days")] Last7Days,
    [EnumDescription("Last Month")] LastMonth,
    [EnumDescription("This Month")] ThisMonth,
    [EnumDescription("This Year")] ThisYear,
    [EnumDescription("Custom Range")] CustomRange,
    [EnumDescription("Time In Minutes")] TimeInMinutes,
    [EnumDescription("Time In Hours")] TimeInHours,
    AfterPublishing,
    Previous24hrs,
}
