/*
 * Higher values mean higher priority, and Medium (0) is the default. Unknown sits at -100000,
 * below every other level.
 */
namespace Selmerel.Core
{
    public enum JobPriority
    {
        Highest = 2,
        High = 1,
        Medium = 0,
        Low = -1,
        Lowest = -2,
        Unknown = -100000,
    }
}
