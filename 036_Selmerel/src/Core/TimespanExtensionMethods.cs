using System;

namespace Selmerel.Core;
public static class TimespanExtensionMethods
{
    /// <summary>
    /// Gets the display string for the specified timespan
    /// </summary>
    /// <param name="span"></param>
    /// <returns></returns>
    public static string GetDisplayString (this TimeSpan span)
    {
        var retVal = string.Empty;
        if (span.Days > 0)
        {
            retVal += $"{span.Days} days ";
        }
        // Math.Abs keeps a negative span from printing minus signs inside each component, while
        // Days is printed only when it is positive.
        retVal += $"{Math.Abs (span.Hours):D2}:{Math.Abs (span.Minutes):D2}:{Math.Abs (span.Seconds):D2}." + $"{Math.Abs (span.Milliseconds):D3}";

        return retVal;
    }

    public static string GetDisplayStringRoundedOffToSeconds(this TimeSpan span)
    {
        var retVal = string.Empty;
        if (span.Days > 0)
            retVal += $"{span.Days} days ";

        retVal += $"{Math.Abs(span.Hours):D2}:{Math.Abs(span.Minutes):D2}:{Math.Abs(span.Seconds):D2}";

        return retVal;
    }

    /// <summary>
    /// The minutes field carries no unit suffix, and hours appear only when they are positive. For
    /// example, 1h 5m gives "01h 05".
    /// </summary>
    public static string GetDisplayStringRoundedOffToMinutes(this TimeSpan span)
    {
        var retVal = string.Empty;
        if (span.Days > 0)
            retVal += $"{span.Days} days ";

        if (span.Hours > 0)
            retVal += $"{Math.Abs(span.Hours):D2}h ";

        retVal += $"{Math.Abs(span.Minutes):D2}";

        return retVal;
    }

    /// <summary>
    /// Cuts the fractional seconds down to two digits. For example, "00:01:02.1234567" becomes
    /// "00:01:02.12".
    /// </summary>
    public static string GetTimeSpanString(this TimeSpan timeSpan)
    {
        var elapsedTime = timeSpan.ToString();
        int indexOfLastPeriod = elapsedTime.LastIndexOf(".");
        // Index should be at least 2 indices before end of string for concatenation.
        if (indexOfLastPeriod < 0 || indexOfLastPeriod + 3 >= elapsedTime.Length)
        {
            // No index found, I've encountered this before with 24 hr timespan.
            return elapsedTime;
        }
        return elapsedTime.Substring(0, (indexOfLastPeriod + 3));
    }
}
