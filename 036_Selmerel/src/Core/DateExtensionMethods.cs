/*
 * Converts DateTime and DateTimeOffset values between local and universal time while passing
 * MinValue and MaxValue through unchanged, and derives fiscal-calendar positions from a fiscal
 * year start month of 1 to 12. The fiscal methods build on one another: MonthOfYear feeds Quarter,
 * Quarter feeds QuarterStartMonth, and QuarterStartMonth feeds QuarterStartDate, which
 * DayOfQuarter, MonthOfQuarter and GetWeekOfQuarter then use. Weeks are seven-day blocks counted
 * from a start date, not calendar weeks tied to weekdays. The remaining helpers return month names
 * in the current culture and pack dates and times into integers.
 */
using System;
using System.Globalization;

namespace Selmerel.Core
{ public static class DateExtensionMethods
    {
        /// <summary>
        /// Converts the input date as the input dateTime's new Kind Property, while returning the input DateTime if either the Max or Min values are provided, as it is
        /// </summary>
        public static DateTime ToLocalTimeWithMinMaxCheck(this DateTime dateTime)
        {
            // MinValue and MaxValue skip conversion and come back as the same sentinels, so
            // comparisons against them still hold after the call.
            if (dateTime != DateTime.MinValue && dateTime != DateTime.MaxValue)
            {
                // Resetting Kind to Unspecified makes ToLocalTime read the ticks as UTC, whatever
                // Kind the input had.
                var newDateTime = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
                return newDateTime.ToLocalTime();
            }
            return dateTime;
        }

        /// <summary>
        /// A DateTimeOffset carries its own offset, so ToLocalTime keeps the same instant and only
        /// changes the offset to the local one.
        /// </summary>
        public static DateTimeOffset ToLocalTimeOffsetWithMinMaxCheck(this DateTimeOffset dateTime)
        {
            if (dateTime != DateTimeOffset.MinValue && dateTime != DateTimeOffset.MaxValue)
                return dateTime.ToLocalTime();

            return dateTime;
        }

        /// <summary>
        /// Converts the input date as the input dateTime's new Kind Property, while returning the input DateTime if either the Max or Min values are provided, as it is
        /// </summary>
        public static DateTime ToUniversalTimeWithMinMaxCheck(this DateTime dateTime)
        {
            if (dateTime != DateTime.MinValue && dateTime != DateTime.MaxValue)
            {
                // ToUniversalTime reads Unspecified ticks as local time, so the ticks are always
                // shifted from local to UTC, whatever Kind the input had.
                var newDateTime = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
                return newDateTime.ToUniversalTime();
            }
            return dateTime;
        }


        public static DateTime? ToLocalTimeWithMinMaxCheck(this DateTime? dateTime)
        {

            // A null input passes straight through as null; the comparisons with MinValue and
            // MaxValue use lifted nullable equality.
            if (dateTime != null && dateTime != DateTime.MinValue && dateTime != DateTime.MaxValue)
            {
                var newValue = new DateTime(dateTime.Value.Ticks, DateTimeKind.Unspecified);
                return newValue.ToLocalTime();
            }
            return dateTime;
        }
        /// <summary>
        /// Calculates the inactivity extended in minutes for session timeout and close app functions.
        /// </summary>
        /// <param name="lastActivityTime">The time of last user activity.</param>
        /// <returns>The number of minutes the user has been inactive.</returns>
        public static int CalculateInactivityMinutes(this DateTime lastActivityTime)
        {
            // DateTime subtraction ignores Kind and compares raw ticks with UtcNow, so
            // lastActivityTime must hold UTC ticks. The cast truncates: 119 seconds gives 1, and a
            // time in the future gives zero or a negative count.
            return (int)(DateTime.UtcNow - lastActivityTime).TotalMinutes;
        }

        public static int MonthOfYear(this DateTime dateTime, int fiscalYearStartMonth = 1)
        {
            // Returns the 1-based month within the fiscal year. With a start month of 4, month 4
            // gives 1, month 12 gives 9, and month 3 wraps to 3 + 1 - 4 + 12 = 12.
            return dateTime.Month >= fiscalYearStartMonth ? dateTime.Month - fiscalYearStartMonth + 1 : dateTime.Month + 1 - fiscalYearStartMonth + 12;
        }

        public static int MonthOfYear(this DateTimeOffset dateTime, int fiscalYearStartMonth = 1)
        {
            return dateTime.Month >= fiscalYearStartMonth ? dateTime.Month - fiscalYearStartMonth + 1 : dateTime.Month + 1 - fiscalYearStartMonth + 12;
        }

        public static int Quarter(this DateTime dateTime, int fiscalYearStartMonth = 1)
        {
            return GetQuarter(MonthOfYear(dateTime, fiscalYearStartMonth));
        }

        public static int Quarter(this DateTimeOffset dateTime, int fiscalYearStartMonth = 1)
        {
            return GetQuarter(MonthOfYear(dateTime, fiscalYearStartMonth));
        }

        /// <summary>
        /// The month here is a fiscal month from MonthOfYear, so the default arm covers months 10
        /// to 12 and also any out-of-range value.
        /// </summary>
        private static int GetQuarter(int month)
        {
            return month switch
            {
                1 or 2 or 3 => 1,
                4 or 5 or 6 => 2,
                7 or 8 or 9 => 3,
                _ => 4
            };
        }

        public static int GetDayOfYear(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            // .Date drops the time of day, so only whole days count, and the +1 makes the first
            // day 1. With a start month of 4, day 2 of month 4 is one day after the start, giving
            // 2.
            return Convert.ToInt32((dt.Date - dt.StartOfYear(fiscalYearStartMonth)).TotalDays + 1);
        }

        public static DateTime StartOfYear(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            if (fiscalYearStartMonth == 1)
                return new DateTime(dt.Year, 1, 1);

            // A start month later than the current month means the fiscal year began in the
            // previous calendar year. With a start month of 4, a date in month 2 belongs to the
            // year that opened in month 4 of the year before.
            return fiscalYearStartMonth > dt.Month ? new DateTime(dt.Year - 1, fiscalYearStartMonth, 1) : new DateTime(dt.Year, fiscalYearStartMonth, 1);
        }

        public static int QuarterStartMonth(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            // Converts the fiscal quarter back to a calendar month, wrapping with % 12. With a
            // start month of 11, month 2 is fiscal month 4, which is quarter 2, and ((2 - 1) * 3 +
            // 10) % 12 + 1 = 2.
            return ((dt.Quarter(fiscalYearStartMonth) - 1) * 3 + fiscalYearStartMonth - 1) % 12 + 1;
        }
        
        public static int QuarterStartMonth(this DateTimeOffset dt, int fiscalYearStartMonth = 1)
        {
            return ((dt.Quarter(fiscalYearStartMonth) - 1) * 3 + fiscalYearStartMonth - 1) % 12 + 1;
        }

        public static DateTime QuarterStartDate(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            var quarterStartMonth = dt.QuarterStartMonth(fiscalYearStartMonth);
            // A quarter start month greater than the date's month means the quarter began last
            // calendar year. With a start month of 11, month 1 is in quarter 1, which starts in
            // month 11 of the previous year.
            return new DateTime(quarterStartMonth > dt.Month ? dt.Year - 1 : dt.Year, quarterStartMonth, 1);
        }

        public static DateTime QuarterStartDate(this DateTimeOffset dt, int fiscalYearStartMonth = 1)
        {
            var quarterStartMonth = dt.QuarterStartMonth(fiscalYearStartMonth);
            return new DateTime(quarterStartMonth > dt.Month ? dt.Year - 1 : dt.Year, quarterStartMonth, 1);
        }

        public static int DayOfQuarter(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            // Both operands fall at midnight, so TotalDays is a whole number, and the +1 makes the
            // quarter's first day 1.
            return Convert.ToInt32((dt.Date - dt.QuarterStartDate(fiscalYearStartMonth)).TotalDays) + 1;
        }

        public static int MonthOfQuarter(this DateTime dt, int fiscalYearStartMonth = 1)
        {
            var quarterStartMonth = dt.QuarterStartMonth(fiscalYearStartMonth);
            // Handles quarters that span the year end. With a start month of 11, month 1 gives 1 +
            // 12 - 11 + 1 = 3.
            return quarterStartMonth > dt.Month ? dt.Month + 12 - quarterStartMonth + 1 : dt.Month - quarterStartMonth + 1;
        }

        public static int GetWeekOfMonth(this DateTime time)
        {
            DateTime first = new(time.Year, time.Month, 1);
            // Both calls use the default start month of 1, so the result is a count of seven-day
            // blocks from 1 January, taken relative to the month's first day. For day 10 of month
            // 2, (39 / 7 + 1) - (31 / 7 + 1) + 1 = 6 - 5 + 1 = 2.
            return time.GetWeekOfYear() - first.GetWeekOfYear() + 1;
        }

        public static int GetWeekOfYear(this DateTime time, int fiscalYearStartMonth = 1)
        {
            DateTime first = time.Month < fiscalYearStartMonth ? new DateTime(time.Year - 1, fiscalYearStartMonth, 1) : new DateTime(time.Year, fiscalYearStartMonth, 1);

            // .Days truncates, so the time of day never moves a date into the next week. Days 1 to
            // 7 after the start give week 1, and day 8 gives week 2.
            return (time - first).Days / 7 + 1;
        }

        public static int GetWeekOfYear(this DateTimeOffset time, int fiscalYearStartMonth = 1)
        {
            var first = time.Month < fiscalYearStartMonth ? new DateTime(time.Year - 1, fiscalYearStartMonth, 1) : new DateTime(time.Year, fiscalYearStartMonth, 1);

            // first is implicitly converted to a DateTimeOffset with the local offset, so the day
            // count is taken between instants and can shift when time carries a different offset.
            return ((time - first).Days / 7 + 1);
        }

        public static int GetWeekOfQuarter(this DateTime date, int fiscalYearStartMonth)
        {
            var quarterStart = date.QuarterStartDate(fiscalYearStartMonth);
            // firstWeek always counts from 1 January because GetWeekOfYear uses its default start
            // month here, not fiscalYearStartMonth. For a quarter starting on day 1 of month 4 in
            // a 365-day year, firstWeek is 90 / 7 + 1 = 13, and a date seven days later gives 14 -
            // 13 + 1 = 2.
            var firstWeek = quarterStart.GetWeekOfYear();
            // Both weeks count from 1 January of the year the quarter starts in, so a quarter
            // that began last year goes on counting into this one.
            return (date - new DateTime(quarterStart.Year, 1, 1)).Days / 7 + 1 - firstWeek + 1;
        }

        public static int GetWeekOfQuarter(this DateTimeOffset date, int fiscalYearStartMonth)
        {
            var quarterStart = date.QuarterStartDate(fiscalYearStartMonth);
            // The subtraction mixes DateTimeOffset and DateTime, so the DateTime is converted
            // using the local offset before the day count is taken.
            var firstWeek = quarterStart.GetWeekOfYear();
            // Both weeks count from 1 January of the year the quarter starts in, so a quarter
            // that began last year goes on counting into this one.
            return (date - new DateTime(quarterStart.Year, 1, 1)).Days / 7 + 1 - firstWeek + 1;
        }

        public static string GetMonthName(this DateTime dateTime)
        {
            // The name depends on the current thread culture, so the same date can give different
            // text on different threads.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateTime.Month);
        }

        public static string GetShortMonthName(this DateTime dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(dateTime.Month);
        }

        public static string GetMonthName(this DateTimeOffset dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateTime.Month);
        }

        public static string GetShortMonthName(this DateTimeOffset dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(dateTime.Month);
        }

        public static int GetyyyymmddInt(this DateTime date)
        {
            // Packs the date as a decimal number that sorts in date order: year 2000, month 3, day
            // 5 gives 20000305.
            return (date.Year * 100 + date.Month) * 100 + date.Day;
        }

        public static int GetyyyymmddInt(this DateTimeOffset date)
        {
            return (date.Year * 100 + date.Month) * 100 + date.Day;
        }

        public static int GethhmmssInt(this DateTime date)
        {
            // 9:05:07 gives 90507. The hour has no leading zero, but values still compare in
            // time-of-day order.
            return (date.Hour * 100 + date.Minute) * 100 + date.Second;
        }

        public static int GethhmmssInt(this DateTimeOffset date)
        {
            return (date.Hour * 100 + date.Minute) * 100 + date.Second;
        }

    }
}
