/*
 * Converts a delay into an absolute Unix millisecond timestamp and later tests whether that moment
 * has passed.
 */
using System;
using System.Globalization;

namespace JaldaLin;

public class Reminder
{
    private const string TAG = nameof(Reminder);

    public static long Remind(TimeSpan remindTimestamp)
    {
        Logger.Info(TAG);

        var dateTimeRemind = DateTime.UtcNow + remindTimestamp;
        // Example: a one-hour span yields the current UTC time in milliseconds plus 3,600,000.
        // UtcNow makes the offset zero.
        var timestampRemind = new DateTimeOffset(dateTimeRemind).ToUnixTimeMilliseconds();

        Logger.Info(TAG, $"Total:{dateTimeRemind.ToString(CultureInfo.InvariantCulture)}, Remind in:{remindTimestamp}, Remind In ms: {timestampRemind}");

        return timestampRemind;
    }

    public static bool Check(long remindTimestamp)
    {
        Logger.Info(TAG);

        var timestampNow = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();

        Logger.Info(TAG, $"Now:{timestampNow}, RemindTime:{remindTimestamp}");

        // Strictly earlier than now, so a reminder set for this exact millisecond is not due yet.
        return remindTimestamp < timestampNow;
    }
}
