using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;
using Selmerel.Parser;
using Selmerel.Functions;
using Selmerel.RulesEngine;

namespace Selmerel.Functions
{
    [RuleFunctionClass]
    public static class DateTimeOffsetFunctions
    {

        private const string STR_DateTime = "Date Time";

         /// <summary>
         /// Computes difference between two dates and returns age in specified interval. Valid values for interval are: 1=Year, 2=Month, 3=Week, 4=Day, 5=Hour, 6=Minute, or 7=Second.
         /// </summary>
         /// <category>Date Time</category>
          [Function("Computes difference between two dates and returns age in specified interval. Valid values for interval are: 1=Year, 2=Month, 3=Week, 4=Day, 5=Hour, 6=Minute, or 7=Second.")]
        [Category(STR_DateTime)]
        public static long Age (System.DateTimeOffset start,System.DateTimeOffset end, int interval)
        {
            // A negative span comes out when end is earlier than start. Subtracting DateTimeOffset
            // values compares instants, so the offsets are taken into account.
            TimeSpan difference = end - start;
            switch (interval)
            {
                case 1:
                    // 365.2425 is the mean Gregorian year, and 30.436875 is that year divided by
                    // 12. Every result is cut toward zero, so a negative span rounds up toward 0.
                    return (long) (difference.TotalDays / 365.2425);
                case 2:
                    return (long) (difference.TotalDays / 30.436875);
                case 3:
                    return (long) (difference.TotalDays / 7);
                case 4:
                    return (long) difference.TotalDays;
                case 5:
                    return (long) difference.TotalHours;
                case 6:
                    return (long) difference.TotalMinutes;
                case 7:
                    return (long) difference.TotalSeconds;
                // Any interval outside 1–7 ends here.
                default:                    throw new LangException(Localization.Localizable.Messages.InvalidIntervalTypeInAgeFunction_IntervalMustBeOneOf1Year2Month3Week4Day5Hour6MinuteOr7Second.Text);
            }
        }

         /// <summary>
         /// Returns calendar quarter for the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the quarter will be returned</param>
         /// <category>Date Time</category>
         /// <returns>Returns calendar quarter for the specified date time value.</returns>
          [Function("Returns calendar quarter for the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the quarter will be returned")]
        public static int Quarter (System.DateTimeOffset dateTime)
        {
            // The argument 1 is passed through to the Quarter extension, whose code is not shown.
            return dateTime.Quarter(1);
        }

         /// <summary>
         /// Converts the given date time to an integer YYYYMMDD format.
         /// </summary>
         /// <param name="dateTime">Date time Object</param>
         /// <category>Date Time</category>
          [Function("Converts the given date time to an integer YYYYMMDD format.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date time Object")]
        public static int DateToIntegerYYYYMMDD (System.DateTimeOffset? dateTime)
        {
            // A null input becomes default(DateTimeOffset), which is 0001-01-01 at offset zero,
            // instead of being rejected.
            return (dateTime??default).GetyyyymmddInt();
        }

         /// <param name="dateTime">DateTime object to be converted into Julian.</param>
         /// <category>Date Time</category>
          [Function("TBD")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "DateTime object to be converted into Julian.")]
        public static string DateToJulian (System.DateTimeOffset dateTime,int length)
        {
            string d = dateTime.Year.ToString();
            d = d + dateTime.DayOfYear.ToString("000");
            // A length of 0 returns the full year followed by the day of year.
            if(length != 0)
                return d.Substring(Math.Min(Math.Max(0, d.Length - length), d.Length - 1));
            return d;
        }

         /// <summary>
         /// Gets the current system date and time.
         /// </summary>
        /// <returns>Returns current date and time on the computer.</returns>
          [Function("Gets the current system date and time.", ReturnDescription = "Returns current date and time on the computer.")]
        [Category(STR_DateTime)]
        public static System.DateTimeOffset DateTimeOffsetNow ()
        {
            return System.DateTimeOffset.Now;
        }

         /// <summary>
         /// Gets the current UTC system date and time.
         /// </summary>
        /// <returns>Returns current date and time on the computer.</returns>
          [Function("Gets the current UTC system date and time.", ReturnDescription = "Returns current date and time on the computer.")]
        [Category(STR_DateTime)]
        public static System.DateTimeOffset DateTimeOffsetUtcNow ()
        {
            return System.DateTimeOffset.UtcNow;
        }

         /// <summary>
         /// Gets a structure representing individual date components.
         /// </summary>
         /// <param name="dateTime">Date time for which components are required </param>
        /// <returns>Returns a structure providing individual date components.</returns>
          [Function("Gets a structure representing individual date components.", ReturnDescription = "Returns a structure providing individual date components.")]
        [Category(STR_DateTime)]
        [Category("Conversion")]
        [Parameter("dateTime", "Date time for which components are required ")]
        public static DateComponents GetDateComponents (System.DateTimeOffset? dateTime)
        {
            if (dateTime.HasValue)
            {
                return new DateComponents(dateTime.Value);
            }
            else
            {
                return new DateComponents();
            }
        }

         /// <summary>
         /// Converts string into a date according to the given format.
         /// </summary>
         /// <param name="dateStr">String representing date value to convert.</param>
         /// <param name="format">Date format to use to convert. For details on date formats. Please see http://msdn.microsoft.com/en-us/library/97x6twsz.aspx</param>
        /// <returns>Returns the resulting date time. Returns error if date cannot be converted.</returns>
          [Function("Converts string into a date according to the given format.", ReturnDescription = "Returns the resulting date time. Returns error if date cannot be converted.")]
        [Category(STR_DateTime)]
        [Parameter("dateStr", "String representing date value to convert.")]
        [Parameter("format", "Date format to use to convert. For details on date formats. Please see http://msdn.microsoft.com/en-us/library/97x6twsz.aspx")]
        public static System.DateTimeOffset? ToDateTimeOffset (string dateStr,string format)
        {
            try
            {
                // Blank or whitespace-only text gives null rather than an error.
                if (string.IsNullOrWhiteSpace(dateStr))
                    return null;

                // With no format given, parsing is free-form in the current culture. Otherwise the
                // text must match the format exactly. Both paths depend on the culture of the
                // running thread.
                if (string.IsNullOrEmpty(format))
                    return System.DateTimeOffset.Parse(dateStr, CultureInfo.CurrentCulture);

                return System.DateTimeOffset.ParseExact(dateStr, format, CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                // Every parse failure is reported with the same localized message, which includes
                // the input and the format.
                throw new CPFunctionException(string.Format(Localization.Localizable.Messages.CannotConvertP0ToDateUsingFormatP1.Text, dateStr, format));
            }
        }

         /// <summary>
         /// Create a new date using year, month, and day provided.
         /// </summary>
         /// <param name="year">Year including the century</param>
         /// <param name="month">Month (1-12)</param>
         /// <param name="day">Day (1-31)</param>
        /// <returns>Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.</returns>
          [Function("Create a new date using year, month, and day provided.", ReturnDescription = "Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.")]
        [Category(STR_DateTime)]
        [Parameter("year", "Year including the century")]
        [Parameter("month", "Month (1-12)")]
        [Parameter("day", "Day (1-31)")]
        public static System.DateTimeOffset? ToDateTimeOffset (long? year,long? month,long? day)
        {
            try
            {
                // A missing part becomes 0, which is out of range for month and day, so the result
                // is null. Values beyond the int range wrap around in the cast. The DateTime is
                // turned into a DateTimeOffset using the local zone's offset for that date.
                return new DateTime((int)(year??default), (int)(month??default), (int)(day??default));
            }
            catch (Exception)
            {
                return null;
            }
        }

         /// <summary>
         /// Create a new date using year, month, day, hour, minute, and second provided.
         /// </summary>
         /// <param name="year">Year including the century</param>
         /// <param name="month">Month (1-12)</param>
         /// <param name="day">Day (1-31)</param>
         /// <param name="hour">Hour (0-23)</param>
         /// <param name="minute">Minute (0-59)</param>
         /// <param name="second">Second (0-59)</param>
        /// <returns>Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.</returns>
          [Function("Create a new date using year, month, day, hour, minute, and second provided.", ReturnDescription = "Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.")]
        [Category(STR_DateTime)]
        [Parameter("year", "Year including the century")]
        [Parameter("month", "Month (1-12)")]
        [Parameter("day", "Day (1-31)")]
        [Parameter("hour", "Hour (0-23)")]
        [Parameter("minute", "Minute (0-59)")]
        [Parameter("second", "Second (0-59)")]
        public static System.DateTimeOffset? ToDateTimeOffset (long? year,long? month,long? day,long? hour,long? minute,long? second)
        {
            try
            {
                // Same rules as the three-part overload. Any part that is missing or out of range
                // makes the result null.
                return new DateTime((int)(year??default), (int)(month??default), (int)(day??default), (int)(hour??default), (int)(minute??default), (int)(second??default));
            }
            catch (Exception)
            {
                return null;
            }
        }

         /// <summary>
         /// Adds number of days to the specified date.
         /// </summary>
         /// <param name="date">Date to which days should be added</param>
         /// <param name="days">Number of days to be added. To subtract, use negative days</param>
        /// <returns>Returns the date time value after adding the number of days.</returns>
          [Function("Adds number of days to the specified date.", ReturnDescription = "Returns the date time value after adding the number of days.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which days should be added")]
        [Parameter("days", "Number of days to be added. To subtract, use negative days")]
        public static System.DateTimeOffset? AddDays (System.DateTimeOffset? date,long? days)
        {
            if (!date.HasValue)
                return null;

            // A null day count adds nothing and returns the date unchanged.
            return date.Value.AddDays((double) (days ?? default));
        }

         /// <summary>
         /// Adds number of months to the specified date.
         /// </summary>
         /// <param name="date">Date to which months should be added</param>
         /// <param name="months">Number of months to be added. To subtract, use negative months</param>
        /// <returns>Returns the date time value after adding the number of months.</returns>
          [Function("Adds number of months to the specified date.", ReturnDescription = "Returns the date time value after adding the number of months.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which months should be added")]
        [Parameter("months", "Number of months to be added. To subtract, use negative months")]
        public static System.DateTimeOffset? AddMonths (System.DateTimeOffset? date,long? months)
        {
            if (!date.HasValue)
                return null;

            // The month count is cut to int. AddMonths clamps the day to the end of the target
            // month, so 31 Jan plus 1 gives the last day of February.
            return date.Value.AddMonths((int) (months ?? default));
        }

         /// <summary>
         /// Adds number of years to the specified date.
         /// </summary>
         /// <param name="date">Date to which years should be added</param>
         /// <param name="years">Number of years to be added. To subtract, use negative years</param>
        /// <returns>Returns the date time value after adding the number of years.</returns>
          [Function("Adds number of years to the specified date.", ReturnDescription = "Returns the date time value after adding the number of years.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which years should be added")]
        [Parameter("years", "Number of years to be added. To subtract, use negative years")]
        public static System.DateTimeOffset? AddYears (System.DateTimeOffset? date,long? years)
        {
            if (!date.HasValue)
                return null;

            // AddYears moves 29 Feb to 28 Feb in non-leap years.
            return date.Value.AddYears((int) (years ?? default));
        }

         /// <summary>
         /// Adds number of hours to the specified date.
         /// </summary>
         /// <param name="date">Date to which hours should be added</param>
         /// <param name="hours">Number of hours to be added. To subtract, use negative hours</param>
        /// <returns>Returns date and time after adding the number of hours.</returns>
          [Function("Adds number of hours to the specified date.", ReturnDescription = "Returns date and time after adding the number of hours.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which hours should be added")]
        [Parameter("hours", "Number of hours to be added. To subtract, use negative hours")]
        public static System.DateTime? AddHours (System.DateTime? date,long? hours)
        {
            if (!date.HasValue)
                return null;

            // This overload works on DateTime, not DateTimeOffset, so no offset is carried along.
            return date.Value.AddHours((int) (hours ?? default));
        }

         /// <summary>
         /// Adds number of miutes to the specified date.
         /// </summary>
         /// <param name="date">Date to which minutes should be added</param>
         /// <param name="minutes">Number of minutes to be added. To subtract, use negative minutes</param>
        /// <returns>Returns date and time after adding the number of minutes.</returns>
          [Function("Adds number of miutes to the specified date.", ReturnDescription = "Returns date and time after adding the number of minutes.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which minutes should be added")]
        [Parameter("minutes", "Number of minutes to be added. To subtract, use negative minutes")]
        public static System.DateTimeOffset? AddMinutes (System.DateTimeOffset? date,long? minutes)
        {
            if (!date.HasValue)
                return null;

            // Counts beyond the int range wrap around in the cast before they are added.
            return date.Value.AddMinutes((int) (minutes ?? default));
        }

         /// <summary>
         /// Adds number of seconds to the specified date.
         /// </summary>
         /// <param name="date">Date to which seconds should be added</param>
         /// <param name="seconds">Number of seconds to be added. To subtract, use negative seconds</param>
        /// <returns>Returns date and time after adding the number of seconds.</returns>
          [Function("Adds number of seconds to the specified date.", ReturnDescription = "Returns date and time after adding the number of seconds.")]
        [Category(STR_DateTime)]
        [Parameter("date", "Date to which seconds should be added")]
        [Parameter("seconds", "Number of seconds to be added. To subtract, use negative seconds")]
        public static System.DateTimeOffset? AddSeconds (System.DateTimeOffset? date,long? seconds)
        {
            if (!date.HasValue)
                return null;

            return date.Value.AddSeconds((int) (seconds ?? default));
        }

         /// <summary>
         /// Subtracts a date time value from another date time value and returns difference in years.
         /// </summary>
         /// <param name="leftDate">Date from which the other date will be subtracted.</param>
         /// <param name="rightDate">Date which will be subtracted.</param>
        /// <returns>Returns difference between the specified dates in years by dividing number of days by 365.2425</returns>
          [Function("Subtracts a date time value from another date time value and returns difference in years.", ReturnDescription = "Returns difference between the specified dates in years by dividing number of days by 365.2425")]
        [Category(STR_DateTime)]
        [Parameter("leftDate", "Date from which the other date will be subtracted.")]
        [Parameter("rightDate", "Date which will be subtracted.")]
        public static double DateDifferenceYears (System.DateTimeOffset? leftDate,System.DateTime? rightDate)
        {
            // When either side is null the result is 0, which looks the same as two equal dates.
            if (!leftDate.HasValue || !rightDate.HasValue)
                return 0;

            // The DateTime is implicitly turned into a DateTimeOffset using the local zone's
            // offset before the subtraction, so the machine's time zone affects the result.
            return (leftDate.Value - rightDate.Value).TotalDays / 365.2425;
        }

         /// <summary>
         /// Subtracts a date from another date and returns result in months.
         /// </summary>
         /// <param name="leftDate">Date from which the other date will be subtracted.</param>
         /// <param name="rightDate">Date which will be subtracted.</param>
        /// <returns>Returns difference between the specified dates in months by dividing number of days by 30.4375</returns>
          [Function("Subtracts a date from another date and returns result in months.", ReturnDescription = "Returns difference between the specified dates in months by dividing number of days by 30.4375")]
        [Category(STR_DateTime)]
        [Parameter("leftDate", "Date from which the other date will be subtracted.")]
        [Parameter("rightDate", "Date which will be subtracted.")]
        public static double DateDifferenceMonths (System.DateTimeOffset? leftDate,System.DateTime? rightDate)
        {
            if (!leftDate.HasValue || !rightDate.HasValue)
                return 0;

            // This divides by 30.4375, while Age uses 30.436875, so the two month counts differ
            // slightly.
            return (leftDate.Value - rightDate.Value).TotalDays / 30.4375;
        }

         /// <summary>
         /// Subtracts a date time value from another date time value and returns result in days.
         /// </summary>
         /// <param name="leftDate">Date from which the other date will be subtracted.</param>
         /// <param name="rightDate">Date which will be subtracted.</param>
        /// <returns>Returns difference between the specified dates in days.</returns>
          [Function("Subtracts a date time value from another date time value and returns result in days.", ReturnDescription = "Returns difference between the specified dates in days.")]
        [Category(STR_DateTime)]
        [Parameter("leftDate", "Date from which the other date will be subtracted.")]
        [Parameter("rightDate", "Date which will be subtracted.")]
        public static double DateDifferenceDays (System.DateTimeOffset? leftDate,System.DateTime? rightDate)
        {
            if (!leftDate.HasValue || !rightDate.HasValue)
                return 0;

            return (leftDate.Value - rightDate.Value).TotalDays;
        }

         /// <summary>
         /// Subtracts a date time value from another date time value and returns result in hours.
         /// </summary>
         /// <param name="leftDate">Date from which the other date will be subtracted.</param>
         /// <param name="rightDate">Date which will be subtracted.</param>
        /// <returns>Returns difference between the specified dates in hours.</returns>
          [Function("Subtracts a date time value from another date time value and returns result in hours.", ReturnDescription = "Returns difference between the specified dates in hours.")]
        [Category(STR_DateTime)]
        [Parameter("leftDate", "Date from which the other date will be subtracted.")]
        [Parameter("rightDate", "Date which will be subtracted.")]
        public static double DateDifferenceHours (System.DateTimeOffset? leftDate,System.DateTime? rightDate)
        {
            if (!leftDate.HasValue || !rightDate.HasValue)
                return 0;

            return (leftDate.Value - rightDate.Value).TotalHours;
        }

         /// <summary>
         /// Removes time part from the given date and returns the truncated date.
         /// </summary>
         /// <param name="dateTime">date from which the time part will be stripped</param>
        /// <returns>Date value without the time part.</returns>
          [Function("Removes time part from the given date and returns the truncated date.", ReturnDescription = "Date value without the time part.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "date from which the time part will be stripped")]
        public static System.DateTime? DatePart (System.DateTimeOffset? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }
            // Date drops the offset and returns the clock date as shown in the value's own offset.
            return dateTime.Value.Date;
        }

         /// <summary>
         /// Gets the month part of the date.
         /// </summary>
         /// <param name="dateTime">Date for which the month will be returned.</param>
        /// <returns>Returns month part of the specified date.</returns>
          [Function("Gets the month part of the date.", ReturnDescription = "Returns month part of the specified date.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the month will be returned.")]
        public static long Month (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Month;
        }

         /// <summary>
         /// Gets the day part of the date
         /// </summary>
         /// <param name="dateTime">Date for which the day will be returned.</param>
        /// <returns>Returns the number of days.</returns>
          [Function("Gets the day part of the date", ReturnDescription = "Returns the number of days.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the day will be returned.")]
        public static long Day (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Day;
        }

         /// <summary>
         /// Gets day of week as an integer.
         /// </summary>
         /// <param name="dateTime">Date time value for which the day will be returned.</param>
        /// <returns>Returns the day of week as an integer with 0 representing Sunday, 1 representing Monday, and so on..</returns>
          [Function("Gets day of week as an integer.", ReturnDescription = "Returns the day of week as an integer with 0 representing Sunday, 1 representing Monday, and so on..")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date time value for which the day will be returned.")]
        public static long DayOfWeek (System.DateTimeOffset? dateTime)
        {
            // Null gives -1 so it cannot be mistaken for Sunday, which is 0.
            if (!dateTime.HasValue)
                return -1;

            return (int) dateTime.Value.DayOfWeek;
        }

         /// <summary>
         /// Gets the name of the day of week for the specified date.
         /// </summary>
         /// <param name="dateTime">Date for which the day will be returned.</param>
        /// <returns>Returns the name of the day of week for the specified date time value.</returns>
          [Function("Gets the name of the day of week for the specified date.", ReturnDescription = "Returns the name of the day of week for the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the day will be returned.")]
        public static string DayOfWeekStr (System.DateTimeOffset? dateTime)
        {
            if (!dateTime.HasValue)
                return null;

            // This is the enum name, for example "Monday". It is not localized.
            return dateTime.Value.DayOfWeek.ToString();
        }

         /// <summary>
         /// Gets day of the year.
         /// </summary>
         /// <param name="dateTime">Date for which the day will be returned.</param>
        /// <returns>Returns an integer between 1 and 366 representing the the day of year as an integer</returns>
          [Function("Gets day of the year.", ReturnDescription = "Returns an integer between 1 and 366 representing the the day of year as an integer")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the day will be returned.")]
        public static long DayOfYear (System.DateTimeOffset? dateTime)
        {
            // Null gives -1, while Year, Month and Day return 0 for null.
            return dateTime == null ? -1 : dateTime.Value.DayOfYear;
        }

         /// <summary>
         /// Gets year part of the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the year will be returned.</param>
        /// <returns>Returns the year part of the specified date time value. Returns 0 if date is null..</returns>
          [Function("Gets year part of the specified date time value.", ReturnDescription = "Returns the year part of the specified date time value. Returns 0 if date is null..")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the year will be returned.")]
        public static long Year (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Year;
        }

         /// <summary>
         /// Gets week part of the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the week will be returned.</param>
        /// <returns>Returns the week part of the specified date time value. Returns 0 if date is null..</returns>
          [Function("Gets week part of the specified date time value.", ReturnDescription = "Returns the week part of the specified date time value. Returns 0 if date is null..")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the week will be returned.")]
        public static int Week (System.DateTimeOffset? dateTime)
        {
            // The summary says null gives 0, but the code returns -1 here.
            if (dateTime == null)
                return -1;

            Calendar calendar = CultureInfo.InvariantCulture.Calendar;
            // LocalDateTime converts the value to the machine's time zone, so the day of week may
            // differ from the one seen in the value's own offset.
            var dow = calendar.GetDayOfWeek(dateTime.Value.LocalDateTime);
            // Dates from Monday to Wednesday are moved forward three days before the week is
            // looked up, so results for those days differ from plain ISO numbering. The week is
            // read from the local-clock time, not from the stored offset.
            if(dow >= System.DayOfWeek.Monday && dow <= System.DayOfWeek.Wednesday)
            {
                dateTime = dateTime.Value.AddDays(3);
            }
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime.Value.LocalDateTime, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
        }

         /// <summary>
         /// Gets the hour part of the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the hour will be returned.</param>
        /// <returns>Returns a value between 0 and 23 representing the hour part of the specified date time value.</returns>
          [Function("Gets the hour part of the specified date time value.", ReturnDescription = "Returns a value between 0 and 23 representing the hour part of the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the hour will be returned.")]
        public static long Hour (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Hour;
        }

         /// <summary>
         /// Gets the minute part of the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the minute will be returned.</param>
        /// <returns>Returns an integer between 0 and 59 representing the minute part of the specified date time value.</returns>
          [Function("Gets the minute part of the specified date time value.", ReturnDescription = "Returns an integer between 0 and 59 representing the minute part of the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the minute will be returned.")]
        public static long Minute (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Minute;
        }

         /// <summary>
         /// Gets the second part of the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which the second will be returned.</param>
        /// <returns>Returns an integer between 0 and 59 representing the second part of the specified date time value.</returns>
          [Function("Gets the second part of the specified date time value.", ReturnDescription = "Returns an integer between 0 and 59 representing the second part of the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which the second will be returned.")]
        public static long Second (System.DateTimeOffset? dateTime)
        {
            return dateTime == null ? 0 : dateTime.Value.Second;
        }

         /// <summary>
         /// Gets the number of  ticks in the specified date time value.
         /// </summary>
         /// <param name="dateTime">Date for which  local ticks will be returned.</param>
        /// <returns>Returns an integer representing ticks for the specified date time value.</returns>
          [Function("Gets the number of  ticks in the specified date time value.", ReturnDescription = "Returns an integer representing ticks for the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "Date for which  local ticks will be returned.")]
        public static long ToTicks (System.DateTimeOffset? dateTime)
        {
            if (!dateTime.HasValue)
                return 0;
            // These are the clock ticks in the value's own offset, not UTC ticks.
            return dateTime.Value.Ticks;
        }

         /// <summary>
         /// Converts specified date time value to date time with offset value.
         /// </summary>
         /// <param name="dateTime">Date which will be converted to datetime with offset.</param>
         /// <param name="offset">Offset which will be added to datetime with offset.</param>
        /// <returns>Returns date time with offset value after conversion.</returns>
          [Function("Converts specified date time value to date time with offset value.", ReturnDescription = "Returns date time with offset value after conversion.")]
        [Category("Date Time With Offset")]
        [Parameter("dateTime", "Date which will be converted to datetime with offset.")]
        [Parameter("offset", "Offset which will be added to datetime with offset.")]
        public static System.DateTimeOffset? ToDateTimeOffsetFromDateTime (System.DateTime? dateTime,System.TimeSpan? offset)
        {
            if (dateTime.HasValue)
            {
                // A null offset means UTC+0. The DateTimeOffset constructor throws when a Utc or
                // Local DateTime's Kind does not agree with the offset.
                return new DateTimeOffset(dateTime.Value, offset ?? default);
            }
            return null;
        }

         /// <summary>
         /// Converts specified date time with offset value to date time value.
         /// </summary>
         /// <param name="dateTimeOffset">Date time with offset which will be converted to datetime.</param>
        /// <returns>Returns date time value after conversion.</returns>
          [Function("Converts specified date time with offset value to date time value.", ReturnDescription = "Returns date time value after conversion.")]
        [Category("Date Time With Offset")]
        [Parameter("dateTimeOffset", "Date time with offset which will be converted to datetime.")]
        public static System.DateTime? ToDateTimeFromDateTimeOffset (System.DateTimeOffset? dateTimeOffset)
        {
            if (dateTimeOffset.HasValue)
            {
                // The offset is thrown away. The result has Kind Unspecified and keeps the clock
                // time.
                return dateTimeOffset.Value.DateTime;
            }
            return null;
        }

         /// <summary>
         /// Converts string into a date time with offset using the current culture.
         /// </summary>
         /// <param name="dateTimeOffsetStr">A string containing date time with offset in the local culture format.</param>
        /// <returns>Returns the converted date time with offset. Returns null if the conversion failed.</returns>
          [Function("Converts string into a date time with offset using the current culture.", ReturnDescription = "Returns the converted date time with offset. Returns null if the conversion failed.")]
        [Category("Date Time With Offset")]
        [Parameter("dateTimeOffsetStr", "A string containing date time with offset in the local culture format.")]
        public static System.DateTimeOffset? ToDateTimeOffset (string dateTimeOffsetStr)
        {
            try
            {
                // Parsing uses the current culture. An empty string and a parse failure both give
                // null.
                return string.IsNullOrEmpty(dateTimeOffsetStr) ? (DateTimeOffset?)null : System.DateTimeOffset.Parse(dateTimeOffsetStr);
            }
            catch (Exception)
            {
                return null;
            }
        }

         /// <summary>
         /// Converts a date to a Julian Day Number.
         /// </summary>
         /// <param name="dateTime">DateTime?  object for which the Julian Day Number will be returned.</param>
        /// <returns>Returns an integer representing Julian date value for the specified date time. This function discards time component of the date time value.</returns>
          [Function("Converts a date to a Julian Day Number.", ReturnDescription = "Returns an integer representing Julian date value for the specified date time. This function discards time component of the date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "DateTime?  object for which the Julian Day Number will be returned.")]
        public static long ToJulianDayNumber (System.DateTime? dateTime)
        {
            // Null gives 0, which is also used as the "no date" value.
            if (dateTime == null)
                return 0;

            long a, y, m;
            // Integer division makes a equal to 1 for January and February and 0 for every other
            // month.
            a = (14 - dateTime.Value.Month) / 12;
            y = dateTime.Value.Year + 4800 - a;
            m = dateTime.Value.Month + (12 * a) - 3;
            // Fliegel–Van Flandern style integer formula for the Gregorian calendar: months are
            // shifted so March is month 0 and February falls last, which puts the leap day at the
            // end of the counting year. For example, 2000-01-01 gives a=1, y=6799, m=10, and the
            // result is 2451545.
            return dateTime.Value.Day + (((153 * m) + 2) / 5) + (365 * y) + (y / 4) - (y / 100) + (y / 400) - 32045;
        }

         /// <summary>
         /// Converts a date to a Julian Date.
         /// </summary>
         /// <param name="dateTime">DateTime  object for which the Julian Date will be returned.</param>
        /// <returns>Returns a decimal number indicating Julian date value  of the specified date time value.</returns>
          [Function("Converts a date to a Julian Date.", ReturnDescription = "Returns a decimal number indicating Julian date value  of the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "DateTime  object for which the Julian Date will be returned.")]
        public static decimal ToJulianDate (System.DateTime? dateTime)
        {
            // The Julian Date starts at noon, so 12 hours are taken off the day number. Midnight
            // gives the day number minus 0.5 and noon gives the whole day number. For a null
            // input, every term here is zero except the -0.5 from the hour.
            return decimal.Round(ToJulianDayNumber(dateTime) + ((decimal) (dateTime.GetValueOrDefault().Hour - 12) / 24) + ((decimal) dateTime.GetValueOrDefault().Minute / 1440) + ((decimal) dateTime.GetValueOrDefault().Second / 86400), 5);
        }

         /// <summary>
         /// Converts a Julian Day Number to a Date.
         /// </summary>
         /// <param name="julianDayNumber">Julian Day</param>
        /// <returns>Returns the corresponding date time value for the specified Julian date.</returns>
          [Function("Converts a Julian Day Number to a Date.", ReturnDescription = "Returns the corresponding date time value for the specified Julian date.")]
        [Category(STR_DateTime)]
        [Parameter("julianDayNumber", "Julian Day")]
        public static DateTime FromJulianDayNumber (long? julianDayNumber)
        {
            // A whole-number input means noon, so the time part of the result is 12:00.
            return FromJulianDate((double) (julianDayNumber ?? default));
        }

         /// <summary>
         /// Converts a Julian date value to a date time value.
         /// </summary>
         /// <param name="julianDate">Value in Julian Date.</param>
        /// <returns>Returns the date corresponding to the Julian date value specified.</returns>
          [Function("Converts a Julian date value to a date time value.", ReturnDescription = "Returns the date corresponding to the Julian date value specified.")]
        [Category(STR_DateTime)]
        [Parameter("julianDate", "Value in Julian Date.")]
        public static DateTime FromJulianDate (double? julianDate)
        {
            // The cast truncates toward zero. For negative inputs the fraction is therefore
            // negative as well.
            int intDate = (int) (julianDate ?? default);
            double fraction = (julianDate ?? default) - intDate;
            int a;
            // On and after 2299161 the Gregorian century correction is applied. Below that number
            // the day is treated as Julian-calendar and a stays as is.
            if (intDate >= 2299161)
            {
                int b = (int) Math.Floor((intDate - 1867216 - 0.25) / 36524.25);
                a = intDate + 1 + b - (int) Math.Floor(0.25 * b);
            }
            else
                a = intDate;
            // Julian days start at noon, so adding 0.5 turns the fraction into a time since
            // midnight. A result of 1 or more spills over into the next civil day.
            double day = fraction + 0.5;
            if (day >= 1)
            {
                day = day - 1;
                a = a + 1;
            }
            int kAlpha = a + 1524;
            // The constants 6680, 2439870 and 122.1 set the count of years so that c - 4715 and c
            // - 4716 give the civil year. The month is found from e using 30.6001-day months that
            // begin in March.
            int c = (int) Math.Floor(6680.0 + ((kAlpha - 2439870 - 122.1) / 365.25));
            int kD = (int) Math.Floor(c * 365.25);
            int e = (int) Math.Floor((kAlpha - kD) / 30.6001);
            var fday = (int) Math.Floor(kAlpha - kD - Math.Floor(e * 30.6001));
            int month = e - 1;
            if (month > 12) month -= 12;
            int year = c - 4715;
            // For months after February the year computed above is one too high, because the year
            // is counted from March.
            if (month > 2) year = year - 1;
            // There is no year 0 in this scheme, so years at or before 1 BC are shifted by one.
            // Below, the sign is dropped, because DateTime cannot hold a negative year.
            if (year <= 0) year = year - 1;
            var exactHour = day * 24;
            var hour = (int) Math.Floor(exactHour);
            var exactMinutes = (exactHour - hour) * 60;
            var minutes = (int) Math.Floor(exactMinutes);
            var exactSeconds = (exactMinutes - minutes) * 60;
            var seconds = (int) Math.Floor(exactSeconds);
            // Seconds are rounded to the nearest whole second. A value of 60 carries into the
            // next minute.
            if (exactSeconds - seconds > 0.5) seconds = seconds + 1;
            if (year < 0) year = -year;
            DateTime datetime = new DateTime(year, month, fday, hour, minutes, 0).AddSeconds(seconds);
            return datetime;
        }
    }
}
