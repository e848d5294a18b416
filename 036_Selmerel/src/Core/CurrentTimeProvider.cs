/*
 * Gives the machine's current local time, with or without its UTC offset.
 */
namespace Selmerel.Core;

public class CurrentTimeProvider : ICurrentTimeProvider
{
    public DateTime GetCurrentTime()
    {
        return DateTime.Now;
    }

    public DateTimeOffset GetCurrentTimeWithOffset()
    {
        return DateTimeOffset.Now;
    }
}
