/*
 * Period units numbered Day 1 through Year 5, with 0 as Unknown.
 */
namespace Selmerel.Oql
{
    public enum TimePeriodType
    {
        Unknown = 0,
        Day = 1,
        Week = 2,
        Month = 3,
        Quarter = 4,
        Year = 5
    }
}
