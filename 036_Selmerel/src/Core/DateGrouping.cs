/*
 * Chooses the time bucket, hour, day or month, used when grouping dates.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DateGrouping
{
    Hour,
    Day,
    Month,
}
