/*
 * Helpers for turning cell values into numbers and for stepping dates by a TimeFrequency.
 * TryGetDouble reads an object through its string form. The three GetNextDate variants move a date
 * forward by one unit of the frequency: one works on a DateTime, one parses its input as DateTime
 * and one as DateTimeOffset. GetFrequencyNonSequential goes the other way and sorts a time gap
 * into a frequency bucket. The class holds no state, so its calls can be made in any order.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Dataflow
{
    public static class StatObjectsExtensionMethods
    {
        /// <summary>
        /// Null and empty text both give null. Any other value goes through double.Parse on its
        /// ToString(), which uses the current culture and throws a FormatException for text such as
        /// "abc".
        /// </summary>
        public static double? TryGetDouble(this object item)
        {
            if (item == null || string.IsNullOrEmpty(item.ToString()))
            {
                return null;
            }

            return double.Parse(item.ToString());
        }

        public static DateTime GetNextDate(this DateTime lastdate, TimeFrequency frequency)
        {
            // Quarterly adds three calendar months, and AddMonths clamps to the month's end, so
            // Jan 31 plus one month gives the last day of February. Any frequency not listed, such
            // as None, returns lastdate unchanged.
            return frequency switch
            {
                TimeFrequency.Minutes => lastdate.AddMinutes(1),
                TimeFrequency.Hourly => lastdate.AddHours(1),
                TimeFrequency.Daily => lastdate.AddDays(1),
                TimeFrequency.Weekly => lastdate.AddDays(7),
                TimeFrequency.Quarterly => lastdate.AddMonths(3),
                TimeFrequency.Monthly => lastdate.AddMonths(1),
                TimeFrequency.Yearly => lastdate.AddYears(1),
                _ => lastdate,
            };
        }

        /// <summary>
        /// The obj value is only used for unmatched frequencies, where it is
        /// parsed as a date if possible and otherwise returned as is. lastdate must parse as a date
        /// for every listed frequency.
        /// </summary>
        public static object GetNextDate(this object obj, object lastdate, TimeFrequency frequency)
        {
            // The result is boxed as object, so callers get back either a DateTime or the
            // untouched obj. For the listed frequencies, a lastdate whose text is not a date makes
            // DateTime.Parse throw a FormatException.
            return
                frequency switch
                {
                    TimeFrequency.Hourly => DateTime.Parse(lastdate.ToString()).AddHours(1),
                    TimeFrequency.Daily => DateTime.Parse(lastdate.ToString()).AddDays(1),
                    TimeFrequency.Weekly => DateTime.Parse(lastdate.ToString()).AddDays(7),
                    TimeFrequency.Quarterly => DateTime.Parse(lastdate.ToString()).AddMonths(3),
                    TimeFrequency.Monthly => DateTime.Parse(lastdate.ToString()).AddMonths(1),
                    TimeFrequency.Yearly => DateTime.Parse(lastdate.ToString()).AddYears(1),
                    TimeFrequency.Minutes => DateTime.Parse(lastdate.ToString()).AddMinutes(1),
                    _ => DateTime.TryParse(obj.ToString(), out var x) ? x : obj,
                };
        }

        /// <summary>
        /// This mirrors the object overload of GetNextDate but parses into DateTimeOffset, which
        /// keeps the offset written in the text. When the text carries no offset, the local offset
        /// is assumed.
        /// </summary>
        public static object GetNextDateOffset(this object obj, object lastdate, TimeFrequency frequency)
        {
            return
                 frequency switch
                 {
                     TimeFrequency.Hourly => DateTimeOffset.Parse(lastdate.ToString()).AddHours(1),
                     TimeFrequency.Daily => DateTimeOffset.Parse(lastdate.ToString()).AddDays(1),
                     TimeFrequency.Weekly => DateTimeOffset.Parse(lastdate.ToString()).AddDays(7),
                     TimeFrequency.Quarterly => DateTimeOffset.Parse(lastdate.ToString()).AddMonths(3),
                     TimeFrequency.Monthly => DateTimeOffset.Parse(lastdate.ToString()).AddMonths(1),
                     TimeFrequency.Yearly => DateTimeOffset.Parse(lastdate.ToString()).AddYears(1),
                     TimeFrequency.Minutes => DateTimeOffset.Parse(lastdate.ToString()).AddMinutes(1),
                     _ => DateTimeOffset.TryParse(obj.ToString(), out var x) ? x : obj,
                 };
        }

        //The time difference is used only when we DO NOT have a sequential time index in the data and need to calculate the frequency
        public static TimeFrequency GetFrequencyNonSequential(this TimeSpan difference)
        {
            // The arms are tried top down and test only the whole-day part. For example, 30 days
            // gives Monthly, 2 days gives Daily, and both 45 and 200 days fall through to Weekly.
            // Under a day, 3h gives Hourly, 0h 15m gives Minutes, and anything under a minute
            // gives None. A negative span also ends at None, because neither its Hours nor its
            // Minutes part is ever at least 1.
            return difference.Days switch
            {
                >= 365 => TimeFrequency.Yearly,
                >= 90 and <= 92 => TimeFrequency.Quarterly,
                >= 28 and <= 31 => TimeFrequency.Monthly,
                >= 7 => TimeFrequency.Weekly,
                >= 1 => TimeFrequency.Daily,
                _ => difference.Hours switch
                {
                    >= 1 => TimeFrequency.Hourly,
                    _ => difference.Minutes switch
                    {
                        >= 1 => TimeFrequency.Minutes,
                        _ => TimeFrequency.None,
                    },
                },
            };
        }
    }
}
