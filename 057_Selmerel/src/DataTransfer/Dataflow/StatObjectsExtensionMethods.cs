/*
 * Extension helpers for time-series stats: turning loosely typed values into nullable doubles,
 * stepping a date forward by one frequency unit, and inferring a frequency from the gap between
 * two timestamps. The DateTime overload works on typed values. The object overloads parse the text
 * of lastdate and return a boxed DateTime or DateTimeOffset. None of the methods hold state, so
 * they can be called in any order.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Dataflow
{
    public static class StatObjectsExtensionMethods
    {
        /// <summary>
        /// Checks null values and returns the object as double.
        /// </summary>
        /// <param name="item">The item.</param>
        public static double? TryGetDouble(this object item)
        {
            // Empty text counts as missing, so both null and an empty string give null rather than
            // zero.
            if (item == null || string.IsNullOrEmpty(item.ToString()))
                return null;

            // Any other text must be numeric in the current culture, or double.Parse throws a
            // FormatException.
            return double.Parse(item.ToString());
        }

        /// <summary>
        /// Gets the next date to process from a given date and a frequency
        /// </summary>
        /// <param name="lastdate">The current date</param>
        /// <param name="frequency">The frequency to increment to calculate the next date</param>
        /// <returns>The next date to process</returns>
        public static DateTime GetNextDate(this DateTime lastdate, TimeFrequency frequency)
        {
            // Starting from lastdate means None, or any frequency without a case, returns the
            // input unchanged.
            DateTime date = lastdate;
            switch (frequency)
            {
                case TimeFrequency.Minutes:
                    date = lastdate.AddMinutes(1);
                    break;

                case TimeFrequency.Hourly:
                    date = lastdate.AddHours(1);
                    break;

                case TimeFrequency.Daily:
                    date = lastdate.AddDays(1);
                    break;

                case TimeFrequency.Weekly:
                    date = lastdate.AddDays(7);
                    break;

                // AddMonths clamps to the target month's last day, so a 31st plus a quarter can
                // land on the 30th, and later steps continue from that day.
                case TimeFrequency.Quarterly:
                    date = lastdate.AddMonths(3);
                    break;

                case TimeFrequency.Monthly:
                    date = lastdate.AddMonths(1);
                    break;

                case TimeFrequency.Yearly:
                    date = lastdate.AddYears(1);
                    break;
            }

            return date;
        }

        /// <summary>
        /// Every listed frequency parses lastdate's text with DateTime.Parse, so a null lastdate or
        /// unparseable text throws; obj itself is read only in the default branch.
        /// </summary>
        public static object GetNextDate(this object obj, object lastdate, TimeFrequency frequency)
        {
            DateTime date;
            object lastDate;
            switch (frequency)
            {
                case TimeFrequency.Hourly:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddHours(1);
                    break;

                case TimeFrequency.Daily:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddDays(1);
                    break;

                case TimeFrequency.Weekly:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddDays(7);
                    break;

                case TimeFrequency.Quarterly:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddMonths(3);
                    break;

                case TimeFrequency.Monthly:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddMonths(1);
                    break;

                case TimeFrequency.Yearly:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddYears(1);
                    break;

                case TimeFrequency.Minutes:
                    lastDate = DateTime.Parse(lastdate.ToString()).AddMinutes(1);
                    break;

                // Unknown frequencies do not advance. They parse obj rather than
                // lastdate and return obj itself when it cannot be parsed.
                default:
                    lastDate = DateTime.TryParse(obj.ToString(), out date) ? date : obj;
                    break;
            }

            return lastDate;
        }

        /// <summary>
        /// Steps the same way as the object GetNextDate, but parses as DateTimeOffset so an offset
        /// given in the text is kept; the result is a boxed DateTimeOffset.
        /// </summary>
        public static object GetNextDateOffset(this object obj, object lastdate, TimeFrequency frequency)
        {
            DateTimeOffset date;
            object lastDate;
            switch (frequency)
            {
                case TimeFrequency.Hourly:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddHours(1);
                    break;

                case TimeFrequency.Daily:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddDays(1);
                    break;

                case TimeFrequency.Weekly:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddDays(7);
                    break;

                case TimeFrequency.Quarterly:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddMonths(3);
                    break;

                case TimeFrequency.Monthly:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddMonths(1);
                    break;

                case TimeFrequency.Yearly:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddYears(1);
                    break;

                case TimeFrequency.Minutes:
                    lastDate = DateTimeOffset.Parse(lastdate.ToString()).AddMinutes(1);
                    break;

                default:
                    // As in GetNextDate, unknown frequencies do not step and fall back to obj.
                    lastDate = DateTimeOffset.TryParse(obj.ToString(), out date) ? date : obj;
                    break;
            }

            return lastDate;
        }

        /// <summary>
        /// Determines how to interpret the frequency for a given timeseries
        /// </summary>
        /// <param name="difference">The time difference to use to calculate the frequency</param>
        /// <returns>A FrequencyType that represents the frequency</returns>
        public static TimeFrequency GetFrequencyNonSequential(this TimeSpan difference)
        {
            // Checks run from longest to shortest and use only the whole-days component, so their
            // order settles overlaps: 400 days is Yearly, 91 days Quarterly, 30 days Monthly.
            if (difference.Days >= 365)
                return TimeFrequency.Yearly;

            if ((difference.Days >= 90) && (difference.Days <= 92))
                return TimeFrequency.Quarterly;

            // Gaps outside these windows fall through, so 45 or 100 days both end up Weekly below.
            if ((difference.Days >= 28) && (difference.Days <= 31))
                return TimeFrequency.Monthly;

            if (difference.Days >= 7)
                return TimeFrequency.Weekly;

            // A gap of 6 days 23 hours has Days = 6, so it is Daily, not Weekly.
            if (difference.Days >= 1)
                return TimeFrequency.Daily;

            // Hours and Minutes are components, not totals, and are reached only when Days is 0; a
            // gap under one minute, or any negative span, gives None.
            if (difference.Hours >= 1)
                return TimeFrequency.Hourly;

            return difference.Minutes >= 1 ? TimeFrequency.Minutes : TimeFrequency.None;
        }
    }
}
