/*
 * Chooses hourly runs all day or only within a time range.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum HourlyRunType
{
    EveryHour,
    DuringSpecifiedTimeRange,
}
