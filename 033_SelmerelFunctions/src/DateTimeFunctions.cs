using System;
using System.Globalization;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.Functions
{
	/// <summary>
	/// Contains all function available for dealing with date time fields.
	/// </summary>
	[RuleFunctionClass]
	public static class DateTimeFunctions
	{
		/// <summary>
		/// Every function in this class is listed under this category, and the offset functions
		/// append " With Offset" to it.
		/// </summary>
		const string STR_DateTime = "Date Time";

		/// <summary>
		/// Computes the age between two dates in the specified interval.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="interval"></param>
		/// <returns></returns>
		[Function("Computes difference between two dates and returns age in specified interval. Valid values for interval are: 1=Year, 2=Month, 3=Week, 4=Day, 5=Hour, 6=Minute, or 7=Second.")]
		[Category(STR_DateTime)]
		public static long Age(DateTime start, DateTime end, int interval)
		{
			// If end is earlier than start, the age is negative. The casts truncate toward zero,
			// so partial units are dropped either way: 1000 days is 2 years (2.738), and -1.5 days
			// is -1.
			TimeSpan span = end - start;
			switch (interval)
			{
				case 1:
					// 365.2425 is the mean Gregorian year, 146097 days per 400 years, and
					// 30.436875 is that divided by 12. The actual month lengths and leap days
					// between the dates are not used.
					return (long)(span.TotalDays / 365.2425);
				case 2:
					return (long)(span.TotalDays / 30.436875);
				case 3:
					return (long)(span.TotalDays / 7);
				case 4:
					return (long)(span.TotalDays);
				case 5:
					return (long)(span.TotalHours);
				case 6:
					return (long)(span.TotalMinutes);
				case 7:
					return (long)(span.TotalSeconds);
			}
			// Any interval outside 1 to 7 throws.
			throw new LangException(Localizable.Messages.InvalidIntervalTypeInAgeFunction_IntervalMustBeOneOf1Year2Month3Week4Day5Hour6MinuteOr7Second.Text);
		}

		/// <summary>
		/// Timestring to seconds
		/// </summary>
		/// <param name="timestring"></param>
		/// <returns></returns>
		[Function("Parses a date time string and returns number of seconds since the beginning of the day.")]
		[Category(STR_DateTime)]
		[Parameter("timestring", "Datetime string to be converted into seconds.")]
		public static int CharToSeconds(string timestring)
		{
			// Parsing uses the current culture. Text that cannot be parsed returns 0, the same as
			// midnight. Only the time of day counts: 14:30:15 gives 52215.
			DateTime dt;
			if (!DateTime.TryParse(timestring, out dt))
			{
				return 0;
			}

			return (dt.Hour * 3600) + (dt.Minute * 60) + dt.Second;
		}
		
		/// <summary>
		/// Gets the time string of the given seconds
		/// </summary>
		/// <param name="secondsToday"></param>
		/// <returns>Time as string</returns>
		[Function("Computes time of day for secondsToday parameter and returns a string representing time of day.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Seconds in integer")]
		public static string SecondsTochar(int secondsToday)
		{
			// This wraps whole days, so 90000 gives 3600. The C# remainder keeps the sign, so a
			// negative input stays negative, and adding it to the minimum date throws.
			secondsToday %= 86400;
			// new DateTime() is midnight of the minimum date and serves only as a zero point.
			var start = new DateTime();
			start = start.AddSeconds(secondsToday);
			return start.TimeOfDay.ToString("t");
		}

		/// <summary>
		/// Timestamp to date
		/// </summary>		
		/// <param name="dateString">A date object.</param>
		/// <returns>A string containing todays date in YYYYMMDD format</returns>
		[Function("Parses a date string and reformats it to YYYYMMDD format.")]
		[Category(STR_DateTime)]
		[Parameter("dateString", "A date object.")]
		public static string Ctod(string dateString)
		{
			DateTime dt;
			// Parsing uses the current culture. A failure returns an empty string, not an error.
			if (!DateTime.TryParse(dateString, out dt))
			{
				return string.Empty;
			}

			return dt.ToString("yyyyMMdd");
		}

		/// <summary>
		/// Gets the quarter from the date.
		/// </summary>
		/// <param name="dateTime">Date object.</param>
		/// <returns>Qutar corresponding to the provided date</returns>
		[Function("Returns calendar quarter for the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the quarter will be returned")]
		public static int Quarter(DateTime dateTime)
		{
			return dateTime.Quarter(1);
		}

		/// <summary>
		/// Converts the given date time to yyyymmdd (integer)
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>DateTime converted to int in yyyymmdd format</returns>
		[Function("Converts the given date time to an integer YYYYMMDD format.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time Object")]
		public static int DateToIntegerYYYYMMDD(DateTime? dateTime)
		{
			// Null is read as default(DateTime), the minimum date, and converted like any other
			// value.
			return dateTime.GetValueOrDefault().GetyyyymmddInt();
		}
		
		/// <summary>
		/// Converts the given date time to yyyymmdd (integer)
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>DateTime converted to int in yyyymmdd format</returns>
		[Function("Converts the given date time offset to an integer YYYYMMDD format.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time Object")]
		public static int DateToIntegerYYYYMMDD(DateTimeOffset? dateTime)
		{
			// Null is read as default(DateTimeOffset).
			return dateTime.GetValueOrDefault().GetyyyymmddInt();
		}

		/// <summary>
		/// Converts the given date time to hhmmss (integer)
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>DateTime converted to int in hhmmss format</returns>
		[Function("Converts the given date time to an integer HHMMSS format.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time Object")]
		public static int TimeToIntegerHHMMSS(DateTime? datetime)
		{
			return datetime.GetValueOrDefault().GethhmmssInt();
		}
		
		/// <summary>
		/// Converts the given date time to hhmmss (integer)
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>DateTime converted to int in hhmmss format</returns>
		[Function("Converts the given date time offset to an integer HHMMSS format.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time Object")]
		public static int TimeToIntegerHHMMSS(DateTimeOffset? datetime)
		{
			return datetime.GetValueOrDefault().GethhmmssInt();
		}
		
		/// <summary>
		/// Date to Julian
		/// </summary>
		/// <param name="dateTime">DateTime object to be converted into Julian.</param>
		/// <param name="length">Length of string</param>
		/// <returns>String in Julian format</returns>
		[Function("TBD")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "DateTime object to be converted into Julian.")]
		public static string DateToJulian(DateTime dateTime, int length)
		{
			// The day of year is padded to three digits. Year 2024 with day 5 gives "2024005" and
			// with day 145 gives "2024145".
			string value = dateTime.Year.ToString();
			value += dateTime.DayOfYear.ToString("000");
			// A length of 0 returns the whole string.
			if (length != 0)
			{
				// This keeps the last length characters. A length longer than the string keeps all
				// of it, and a negative length keeps only the last character. For "2024145",
				// length 5 gives "24145".
				return value.Substring(Math.Min(Math.Max(0, value.Length - length), value.Length - 1));
			}
			return value;
		}

		/// <summary>
		/// Julian To Date
		/// </summary>
		/// <param name="julianDate">String Julian date to be converted into Date time.</param>
		/// <returns>DateTime object</returns>
		[Function("TBD")]
		[Category(STR_DateTime)]
		[Parameter("julianDate", "String Julian date to be converted into Date time.")]
		public static DateTime JulianToDate(string julianDate)
		{
			// The text must have at least four characters, all digits. The first four are the year
			// and the rest is the day of the year.
			if (string.IsNullOrWhiteSpace(julianDate) || julianDate.Length < 4 || julianDate.Any((char c) => !char.IsDigit(c)))
			{
				throw new LangException(string.Format("{0} is not valid julian date string.", julianDate));
			}

			DateTime yearStarDate = new DateTime(Convert.ToInt32(julianDate.Substring(0, 4)), 1, 1);

			// Text with only a year gives January 1 of that year.
			if (julianDate.Length <= 4)
			{
				return yearStarDate;
			}

			// The day is not range checked and is added to January 1. Day 32 gives the first of
			// February, day 0 gives the last day of the year before, and 400 runs into the next
			// year. An unpadded "20245" reads as day 5.
			int dayOfYear = Convert.ToInt32(julianDate.Substring(4));

			return yearStarDate.AddDays(dayOfYear - 1); 
		}

		/// <summary>
		/// Index 0 is a placeholder, so month numbers 1 to 12 index the table directly. February
		/// holds 28, and leap years are handled in DaysInMonth.
		/// </summary>
		private static readonly int[] daysInMonth = {
				0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31, };

		/// <summary>
		/// Computes number of days in the given month.
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month number.</param>
		/// <returns>Number of days in a specified month,</returns>
		[Function("Returns number of days in the specified month.")]
		[Category(STR_DateTime)]
		[Parameter("year", "Year")]
		[Parameter("month", "Month to get number of days.")]
		public static int DaysInMonth(int year, int month)
		{
			// A month outside 1 to 12 returns 0 and does not throw.
			if (month < 1 || month > 12)
				return 0;

			// IsLeapYear runs before the month test, so a year outside 1 to 9999 throws whatever
			// the month.
			if (DateTime.IsLeapYear(year) && month == 2)
				return 29;

			return daysInMonth[month];
		}

		/// <summary>
		/// UNIX to DateTime
		/// </summary>
		/// <param name="unixTimeStamp"></param>
		/// <returns></returns>
		[Function("Converts UNIX timestamp to DateTime.")]
		[Category(STR_DateTime)]
		[Parameter("unixTimeStamp", "UNIX timestamp to convert into Datetime")]
		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// Unix timestamp is seconds past epoch
			DateTime dateTime = new DateTime(year: 1970, month: 1, day: 1, hour: 0, minute: 0, second: 0, kind: DateTimeKind.Utc);
			// The sum is converted to the machine's local zone, so the same timestamp gives
			// different clock readings on machines set to different zones.
			dateTime = dateTime.AddSeconds(value: unixTimeStamp).ToLocalTime();
			return dateTime;
		}

		/// <summary>
		/// Gets the current system date and time.
		/// </summary>
		/// <returns></returns>
		[Function("Gets the current system date and time.", ReturnDescription = "Returns current date and time on the computer.")]
		[Category(STR_DateTime)]
		public static DateTime Now()
		{
			return DateTime.Now;
		}

		/// <summary>
		/// Gets the current UTC system date and time.
		/// </summary>
		/// <returns></returns>
		[Function("Gets the current UTC system date and time.", ReturnDescription = "Returns current date and time on the computer.")]
		[Category(STR_DateTime)]
		public static DateTime UtcNow()
		{
			return DateTime.UtcNow;
		}

		/// <summary>
		/// Gets the current date without time component.
		/// </summary>
		/// <returns></returns>
		[Function("Gets current system date without the time component.", ReturnDescription = "Returns today's date. Time returned is midnight. For current date and time, use Now function.")]
		[Category(STR_DateTime)]
		public static DateTime Today()
		{
			return DateTime.Today;
		}

		/// <summary>
		/// Converts string into date.
		/// </summary>
		/// <param name="dateStr">A string representing date.</param>
		/// <returns>Converted date or null if conversion fails.</returns>
		[Function("Converts string into a date using the current culture.", ReturnDescription = "Returns the converted date. Returns null if the conversion failed.")]
		[Category(STR_DateTime)]
		[Category("Conversion")]
		[Parameter("dateStr", "A string containing date in the local culture format.")]
		public static DateTime? ToDate(string dateStr)
		{
			try
			{
				// Null or empty returns null without parsing. Other failures, whitespace included,
				// also return null.
				return string.IsNullOrEmpty(dateStr) ? null : Convert.ToDateTime(dateStr);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns a structure containing individual components of a 
		/// date time value
		/// </summary>
		/// <param name="dateTime">Date/Time</param>
		/// <returns>Components of specified date</returns>
		[Function("Gets a structure representing individual date components.", ReturnDescription = "Returns a structure providing individual date components.")]
		[Category(STR_DateTime)]
		[Category("Conversion")]
		[Parameter("dateTime", "Date time for which components are required ")]
		public static DateComponents GetDateComponents(DateTime? dateTime)
		{
			// Null gives an object from the parameterless constructor, so the result is never
			// null.
			if (dateTime.HasValue)
				return new DateComponents(dateTime.Value);
			else
				return new DateComponents();
		}


		/// <summary>
		/// Converts string into date.
		/// </summary>
		/// <param name="dateStr">Date String</param>
		/// <param name="format">Date format</param>
		/// <returns>Converted Date</returns>
		[Function("Converts string into a date according to the given format.", ReturnDescription = "Returns the resulting date time. Returns error if date cannot be converted.")]
		[Category(STR_DateTime)]
		[Parameter("dateStr", "String representing date value to convert.")]
		[Parameter("format", "Date format to use to convert. For details on date formats. Please see http://msdn.microsoft.com/en-us/library/97x6twsz.aspx")]
		public static DateTime? ToDate(string dateStr, string format)
		{
			try
			{
				// Blank input returns null. Other failures throw, unlike the one-argument
				// overload.
				if (string.IsNullOrWhiteSpace(dateStr))
					return null;

				// A null or empty format falls back to a culture-based parse that accepts any
				// recognised layout.
				if (string.IsNullOrEmpty(format))
					return DateTime.Parse(dateStr, CultureInfo.CurrentCulture);

				return DateTime.ParseExact(dateStr, format, CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				// Every failure, a malformed format included, becomes CPFunctionException, and the
				// inner exception is not kept.
				throw new CPFunctionException(string.Format(Localizable.Messages.CannotConvertP0ToDateUsingFormatP1.Text, dateStr, format));
			}
		}


		/// <summary>
		/// Create a new date using specified year, month, and day.
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <returns>DateTime if all conditions are met; null otherwise.</returns>
		[Function("Create a new date using year, month, and day provided.", ReturnDescription = "Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.")]
		[Category(STR_DateTime)]
		[Parameter("year", "Year including the century")]
		[Parameter("month", "Month (1-12)")]
		[Parameter("day", "Day (1-31)")]
		public static DateTime? ToDate(long? year, long? month, long? day)
		{
			try
			{
				// A null part becomes 0, which DateTime rejects for year, month and day, so any
				// null part gives null.
				return new DateTime((int)year.GetValueOrDefault(), (int)month.GetValueOrDefault(), (int)day.GetValueOrDefault());
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The rules match the three-part overload. A null hour, minute or second becomes 0, which
		/// is valid, so only the date parts can make the result null.
		/// </summary>
		[Function("Create a new date using year, month, day, hour, minute, and second provided.", ReturnDescription = "Returns the newly created date if the parameters evaluate to a valid date. Returns null otherwise.")]
		[Category(STR_DateTime)]
		[Parameter("year", "Year including the century")]
		[Parameter("month", "Month (1-12)")]
		[Parameter("day", "Day (1-31)")]
		[Parameter("hour", "Hour (0-23)")]
		[Parameter("minute", "Minute (0-59)")]
		[Parameter("second", "Second (0-59)")]
		public static DateTime? ToDate(long? year, long? month, long? day, long? hour, long? minute, long? second)
		{
			try
			{
				return new DateTime((int)year.GetValueOrDefault(), (int)month.GetValueOrDefault(), (int)day.GetValueOrDefault(), (int)hour.GetValueOrDefault(), (int)minute.GetValueOrDefault(), (int)second.GetValueOrDefault());
			}
			catch (Exception)
			{
				return null;
			}
		}


		/// <summary>
		/// Add the given number of days to date.
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="days">Number of days to add. For subtraction, specify negative number of days</param>
		/// <returns>Date value after subtraction</returns>
		[Function("Adds number of days to the specified date.", ReturnDescription = "Returns the date time value after adding the number of days.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which days should be added")]
		[Parameter("days", "Number of days to be added. To subtract, use negative days")]
		public static DateTime? AddDays(DateTime? date, long? days)
		{
			// A null date returns null. A null count adds 0 and returns the date unchanged. A
			// result outside the DateTime range throws.
			if (!date.HasValue)
				return null;

			return date.GetValueOrDefault().AddDays(days.GetValueOrDefault());
		}

		/// <summary>
		/// Add months to the given date value.
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="months">Number of months to be added. For subtraction, specify negative number of months.</param>
		/// <returns>Date after adding the specified months.</returns>
		[Function("Adds number of months to the specified date.", ReturnDescription = "Returns the date time value after adding the number of months.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which months should be added")]
		[Parameter("months", "Number of months to be added. To subtract, use negative months")]
		public static DateTime? AddMonths(DateTime? date, long? months)
		{
			if (!date.HasValue)
				return null;

			// AddMonths clamps the day to the target month, so the 31st plus one month lands on
			// the last day of a 30-day month.
			return date.GetValueOrDefault().AddMonths((int)months.GetValueOrDefault());
		}

		/// <summary>
		/// Add years to a date value
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="years">Number of years. For subtraction, use negative number of years.</param>
		/// <returns>Date after adding the days</returns>
		[Function("Adds number of years to the specified date.", ReturnDescription = "Returns the date time value after adding the number of years.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which years should be added")]
		[Parameter("years", "Number of years to be added. To subtract, use negative years")]
		public static DateTime? AddYears(DateTime? date, long? years)
		{
			if (!date.HasValue)
				return null;

			// February 29 plus one year becomes February 28.
			return date.GetValueOrDefault().AddYears((int)years.GetValueOrDefault());
		}

		/// <summary>
		/// Add Hour
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="hours">Hours</param>
		/// <returns>Hours added to date</returns>
		[Function("Adds number of hours to the specified date.", ReturnDescription = "Returns date and time after adding the number of hours.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which hours should be added")]
		[Parameter("hours", "Number of hours to be added. To subtract, use negative hours")]
		public static DateTime? AddHours(DateTime? date, long? hours)
		{
			if (!date.HasValue)
				return null;

			return date.GetValueOrDefault().AddHours(value: (int)hours.GetValueOrDefault());
		}

		/// <summary>
		/// Add minute 
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="minutes">Minutes</param>
		/// <returns>Date with Minutes</returns>
		[Function("Adds number of minutes to the specified date.", ReturnDescription = "Returns date and time after adding the number of minutes.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which minutes should be added")]
		[Parameter("minutes", "Number of minutes to be added. To subtract, use negative minutes")]
		public static DateTime? AddMinutes(DateTime? date, long? minutes)
		{
			if (!date.HasValue)
				return null;

			return date.GetValueOrDefault().AddMinutes(value: (int)minutes.GetValueOrDefault());
		}

		/// <summary>
		/// Add seconds 
		/// </summary>
		/// <param name="date">Date</param>
		/// <param name="seconds">Seconds</param>
		/// <returns>Seconds added to date</returns>
		[Function("Adds number of seconds to the specified date.", ReturnDescription = "Returns date and time after adding the number of seconds.")]
		[Category(STR_DateTime)]
		[Parameter("date", "Date to which seconds should be added")]
		[Parameter("seconds", "Number of seconds to be added. To subtract, use negative seconds")]
		public static DateTime? AddSeconds(DateTime? date, long? seconds)
		{
			if (!date.HasValue)
				return null;

			return date.GetValueOrDefault().AddSeconds(value: (int)seconds.GetValueOrDefault());
		}

		/// <summary>
		/// Date difference in years
		/// </summary>
		/// <param name="leftDate">Date from which the other date will be subtracted.</param>
		/// <param name="rightDate">Date which will be subtracted.</param>
		/// <returns>Difference in years. The fractional part indicates days.</returns>
		[Function("Subtracts a date time value from another date time value and returns difference in years.",
										   ReturnDescription = "Returns difference between the specified dates in years by dividing number of days by 365.2425")]
		[Category(STR_DateTime)]
		[Parameter("leftDate", "Date from which the other date will be subtracted.")]
		[Parameter("rightDate", "Date which will be subtracted.")]
		public static double DateDifferenceYears(DateTime? leftDate, DateTime? rightDate)
		{
			// If either date is null the result is 0, the same as for two equal dates. The other
			// DateDifference functions follow the same rule.
			if (!leftDate.HasValue || !rightDate.HasValue)
				return 0;
			// Subtraction uses ticks and ignores Kind, so a UTC value and a local value are
			// compared as clock readings. The sign follows leftDate - rightDate: 730.485 days
			// gives 2.0.
			return (leftDate.Value - rightDate.Value).TotalDays / 365.2425;
		}

		/// <summary>
		/// Date difference in months
		/// </summary>
		/// <param name="leftDate">Date from which the other date will be subtracted.</param>
		/// <param name="rightDate">Date which will be subtracted.</param>
		/// <returns>Difference in months. The fractional part indicates days.</returns>
		[Function("Subtracts a date from another date and returns result in months.",
										   ReturnDescription = "Returns difference between the specified dates in months by dividing number of days by 30.4375")]
		[Category(STR_DateTime)]
		[Parameter("leftDate", "Date from which the other date will be subtracted.")]
		[Parameter("rightDate", "Date which will be subtracted.")]
		public static double DateDifferenceMonths(DateTime? leftDate, DateTime? rightDate)
		{
			if (!leftDate.HasValue || !rightDate.HasValue)
				return 0;
			// 30.4375 is 365.25 / 12, whereas Age uses 365.2425 / 12, so the two give slightly
			// different month counts over long spans. Here 3652.5 days give 120.
			return (leftDate.Value - rightDate.Value).TotalDays / 30.4375;
		}

		/// <summary>
		/// Gets date difference in days.
		/// </summary>
		/// <param name="leftDate">Date from which the other date will be subtracted.</param>
		/// <param name="rightDate">Date which will be subtracted.</param>
		/// <returns>Difference in days</returns>
		[Function("Subtracts a date time value from another date time value and returns result in days.",
										   ReturnDescription = "Returns difference between the specified dates in days.")]
		[Category(STR_DateTime)]
		[Parameter("leftDate", "Date from which the other date will be subtracted.")]
		[Parameter("rightDate", "Date which will be subtracted.")]
		public static double DateDifferenceDays(DateTime? leftDate, DateTime? rightDate)
		{
			if (!leftDate.HasValue || !rightDate.HasValue)
				return 0;

			// Time of day shows up as a fraction: 36 hours give 1.5.
			return (leftDate.Value - rightDate.Value).TotalDays;
		}

		/// <summary>
		/// Date difference in hours
		/// </summary>
		/// <param name="leftDate">Date from which the other date will be subtracted.</param>
		/// <param name="rightDate">Date which will be subtracted.</param>
		/// <returns>Difference in days</returns>
		[Function("Subtracts a date time value from another date time value and returns result in hours.",
										   ReturnDescription = "Returns difference between the specified dates in hours.")]
		[Category(STR_DateTime)]
		[Parameter("leftDate", "Date from which the other date will be subtracted.")]
		[Parameter("rightDate", "Date which will be subtracted.")]
		public static double DateDifferenceHours(DateTime? leftDate, DateTime? rightDate)
		{
			if (!leftDate.HasValue || !rightDate.HasValue)
				return 0;

			return (leftDate.Value - rightDate.Value).TotalHours;
		}


		/// <summary>
		/// Gets the date part from a date time value.
		/// </summary>
		/// <param name="dateTime">Date Time</param>
		/// <returns>Date only</returns>
		[Function("Removes time part from the given date and returns the truncated date.", ReturnDescription = "Date value without the time part.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "date from which the time part will be stripped")]
		public static DateTime? DatePart(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return null;

			// The time becomes midnight and the Kind is kept.
			return dateTime.GetValueOrDefault().Date;
		}

		/// <summary>
		/// Returns month part of a date.
		/// </summary>
		/// <param name="dateTime">Date Time</param>
		/// <returns>Month part of the date</returns>
		[Function("Gets the month part of the date.", ReturnDescription = "Returns month part of the specified date.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the month will be returned.")]
		public static long Month(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Month : 0;
		}

		/// <summary>
		/// Returns days parts of date.
		/// </summary>
		/// <param name="dateTime">DateTime</param>
		/// <returns>Days part of the date</returns>
		[Function("Gets the day part of the date", ReturnDescription = "Returns the number of days.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the day will be returned.")]
		public static long Day(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Day : 0;
		}

		/// <summary>
		/// Returns an integer value indicating the day of week
		/// </summary>
		/// <param name="dateTime">Date whose day of week will be returned.</param>
		/// <returns>Day of the week: 0 = Sunday, 1 = Monday, ... , 6 = Saturday</returns>
		[Function("Gets day of week as an integer.", ReturnDescription = "Returns the day of week as an integer with 0 representing Sunday, 1 representing Monday, and so on..")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time value for which the day will be returned.")]
		public static long DayOfWeek(DateTime? dateTime)
		{
			// Null returns -1, because 0 already means Sunday.
			if (!dateTime.HasValue)
				return -1;

			return (int)dateTime.Value.DayOfWeek;
		}

		/// <summary>
		/// Gest string representing day of week (Sunday, Monday, etc).
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Name of day of the week</returns>
		[Function("Gets the name of the day of week for the specified date.", ReturnDescription = "Returns the name of the day of week for the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the day will be returned.")]
		public static string DayOfWeekStr(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return null;

			// The enum name is returned, so the text is English whatever the culture.
			return dateTime.GetValueOrDefault().DayOfWeek.ToString();
		}

		/// <summary>
		/// Returns an integer representing day of year for the specified date time.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Day of the year (1-366)</returns>
		[Function("Gets day of the year.", ReturnDescription = "Returns an integer between 1 and 366 representing the the day of year as an integer")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the day will be returned.")]
		public static long DayOfYear(DateTime? dateTime)
		{
			// Null returns -1, since valid days start at 1.
			return dateTime == null ? -1 : dateTime.GetValueOrDefault().DayOfYear;
		}

		/// <summary>
		/// Get year part of a date.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Year part of the date</returns>
		[Function("Gets year part of the specified date time value.", ReturnDescription = "Returns the year part of the specified date time value. Returns 0 if date is null..")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the year will be returned.")]
		public static long Year(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Year : 0;
		}

		/// <summary>
		/// Get week Week Of Year part of a date.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Week part of the date</returns>
		[Function("Gets week part of the specified date time value.", ReturnDescription = "Returns the week part of the specified date time value. Returns 0 if date is null..")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the week will be returned.")]
		public static int Week(DateTime? dateTime)
		{
			// Null returns -1, which no week number can take.
			if (!dateTime.HasValue)
				return -1;

			/*
			//  Used the ISO 8601 standard to calculate the ISO week number
			//  if the date is on Monday, Tuesday or Wednesday then we add 3 days
			//  to move it to the next ISO week
			*/
			System.DayOfWeek day = CultureInfo
				.InvariantCulture.Calendar.GetDayOfWeek(dateTime.Value);

			// An ISO week belongs to the year of its Thursday. Monday to Wednesday move forward 3
			// days to Thursday to Saturday of the same ISO week. On those days GetWeekOfYear with
			// FirstFourDayWeek and Monday gives the ISO number. Without the shift, a late-December
			// Monday to Wednesday whose Thursday falls in January would get week 52 or 53 instead
			// of 1.
			if (day >= System.DayOfWeek.Monday && day <= System.DayOfWeek.Wednesday)
				dateTime = dateTime.Value.AddDays(value: 3);

			// Return the week of our adjusted day
			return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateTime.Value,
				CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
		}
		/// <summary>
		/// Gets the hour part of the given date time.
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>Hour part</returns>
		[Function("Gets the hour part of the specified date time value.", ReturnDescription = "Returns a value between 0 and 23 representing the hour part of the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the hour will be returned.")]
		public static long Hour(DateTime? dateTime)
		{
			// Null returns 0, the same as midnight.
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Hour : 0;
		}

		/// <summary>
		/// Gets minute part of the given date time.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Minute part</returns>
		[Function("Gets the minute part of the specified date time value.", ReturnDescription = "Returns an integer between 0 and 59 representing the minute part of the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the minute will be returned.")]
		public static long Minute(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Minute : 0;
		}

		/// <summary>
		/// Gets seconds part of the given date time.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Seconds</returns>
		[Function("Gets the second part of the specified date time value.", ReturnDescription = "Returns an integer between 0 and 59 representing the second part of the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which the second will be returned.")]
		public static long Second(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.GetValueOrDefault().Second : 0;
		}
		
		/// <summary>
		/// Converts date time value to UTC.
		/// </summary>
		/// <param name="dateTime">Date</param>
		/// <returns>Date time value converted to UTC, or null if no date is given.</returns>
		[Function("Converts specified date time value to UTC.", ReturnDescription = "Returns UTC date time value after conversion.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date which will be converted to UTC.")]
		public static DateTime? ToUtc(DateTime? dateTime)
		{
			if (dateTime == null)
				return null;

			return dateTime.Value.ToUniversalTimeWithMinMaxCheck();
		}

		/// <summary>
		/// Converts specified date time value to local date time value.
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>Date time value converted to local time</returns>
		[Function("Converts specified UTC date time value to local date time value.", ReturnDescription = "Returns local date time value after conversion.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date  which will be converted to local.")]
		public static DateTime? ToLocal(DateTime? dateTime)
		{
			if (dateTime == null)
				return null;

			return dateTime.Value.ToLocalTimeWithMinMaxCheck();
		}

		/// <summary>
		/// Gets the number of ticks for the space time object.
		/// </summary>
		/// <param name="dateTime">Date time value for which the ticks is required</param>
		/// <returns>Ticks</returns>
		[Function("Gets the number of  ticks in the specified date time value.", ReturnDescription = "Returns an integer representing ticks for the specified date time value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date for which  local ticks will be returned.")]
		public static long ToTicks(DateTime? dateTime)
		{
			if (dateTime == null)
				return 0;

			// The stored ticks are returned without regard to Kind, so a local value and a UTC
			// value for one instant differ. Null gives 0, the ticks of DateTime.MinValue.
			return dateTime.GetValueOrDefault().Ticks;
		}

		/// <summary>
		/// Gets date time represented by the given ticks.
		/// </summary>
		/// <param name="ticks">Local ticks</param>
		/// <returns>Date time</returns>
		[Function("Gets local date time for the specified tick values.", ReturnDescription = "Returns date object representing local date for the specified ticks value.")]
		[Category(STR_DateTime)]
		[Parameter("ticks", "Local ticks for which the date time will be returned.")]
		public static DateTime FromTicksLocal(long? ticks)
		{
			// Null returns DateTime.MinValue, not null. The ticks are read as local clock time
			// with no conversion, and values outside the DateTime range throw.
			if (ticks == null)
				return DateTime.MinValue;

			return new DateTime(ticks.Value, DateTimeKind.Local);
		}

		/// <summary>
		/// Gets date time represented by UTC ticks.
		/// </summary>
		/// <param name="ticks">UTC ticks</param>
		/// <returns>Date time</returns>
		[Function("Gets UTC date time for the specified tick values.", ReturnDescription = "Returns date object representing UTC date for the specified  ticks value.")]
		[Category(STR_DateTime)]
		[Parameter("ticks", "UTC Ticks for which date time will be returned.")]
		public static DateTime FromTicksUtc(long? ticks)
		{
			if (ticks == null)
				return DateTime.MinValue;

			// Null returns DateTime.MinValue, not null. The result is marked UTC.
			return new DateTime(ticks.Value, DateTimeKind.Utc);
		}
		/// <summary>
		/// Gets Unix Epoc value for the specified date time.
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>Unix Epoc value</returns>
		[Function("Gets Unix Epoc value for the specified date time object.", ReturnDescription = "Returns a long integer representing Unix Epoc value.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time object for which Epoc value will be returned.")]
		public static long ToUnixEpoc(DateTime? dateTime)
		{
			// Null returns 0, the same as the epoch itself.
			if (dateTime == null)
				return 0;

			// 621355968000000000 is the tick count at midnight of 1970-01-01 (719162 days ×
			// 864000000000 ticks), and 10000000 ticks make a second. Division truncates toward
			// zero: 1.5 seconds after the epoch gives 1, and 1.5 seconds before it gives -1.
			return (dateTime.GetValueOrDefault().ToUniversalTimeWithMinMaxCheck().Ticks - 621355968000000000L) / 10000000L;
		}
		/// <summary>
		/// Gets date time for the given unix epoc value.
		/// </summary>
		/// <param name="unixEpoc">Unix Epoc value</param>
		/// <returns>Date</returns>
		[Function("Get date time object for the specified Unix Epoc value.", ReturnDescription = "Returns date time object representing the specified Unix Epoc.")]
		[Category(STR_DateTime)]
		[Parameter("dateTime", "Date time object for which Unix Epoc value will be returned.")]
		public static DateTime? FromUnixEpoc(long? unixEpoc)
		{

			if (unixEpoc == null)
				return null;

			// These ticks must equal the constant in ToUnixEpoc for values to round-trip. The
			// result is marked UTC, whereas UnixTimeStampToDateTime returns local time.
			long unixEpocTicks = DateTime.Parse("1970-01-01 00:00:00").Ticks;
			return FromTicksUtc(unixEpoc.Value * 10000000L + unixEpocTicks);
		}

        /// <summary>
        /// Converts date time value to date time with offset value.
        /// </summary>
        /// <param name="dateTime">Date time</param>
        /// <param name="offset">Time span</param>
        /// <returns>Date time with offset value</returns>
        [Function("Converts specified date time value to date time with offset value.", ReturnDescription = "Returns date time with offset value after conversion.")]
        [Category(STR_DateTime + " With Offset")]
        [Parameter("dateTime", "Date which will be converted to datetime with offset.")]
        [Parameter("offset", "Offset which will be added to datetime with offset.")]
        public static DateTimeOffset? ToDateTimeOffsetFromDateTime(DateTime? dateTime, TimeSpan? offset)
		{
            // The minimum date maps to DateTimeOffset.MinValue with zero offset, and the offset
            // argument is not used. A positive offset on it would put the UTC time before the
            // earliest representable value.
            if (dateTime == DateTime.MinValue)
                return DateTimeOffset.MinValue;
            if (dateTime.HasValue)
                return new DateTimeOffset(dateTime.Value.Ticks, offset.GetValueOrDefault());

            return null;
        }

        /// <summary>
        /// Converts date time value to date time with offset value.
        /// </summary>
        /// <param name="dateTime">Date time</param>
        /// <param name="offset">Time span</param>
        /// <returns>Date time with offset value</returns>
        [Function("Converts specified date time value to date time with offset value.", ReturnDescription = "Returns date time with offset value after conversion.")]
        [Category(STR_DateTime + " With Offset")]
		[Parameter("dateTimeString", "Date string which will be converted to datetime with offset.")]
		[Parameter("offsetString", "Offset string which will be added to datetime with offset.")]
		public static DateTimeOffset? ToDateTimeOffsetFromDateTime(string dateTimeString, string offsetString)
		{
            try
            {
                // An empty string on either side leaves a null whose .Value throws below. The
                // catch turns that, and any parse failure, into null.
                DateTime? dateTime = string.IsNullOrEmpty(dateTimeString) ? null : Convert.ToDateTime(dateTimeString);
                TimeSpan? offset = string.IsNullOrEmpty(offsetString) ? null : TimeSpan.Parse(offsetString);
                // This constructor reads the Kind. Text carrying its own zone parses to a local
                // value, and the constructor then throws, giving null, unless the offset matches
                // the local one.
                return new DateTimeOffset(dateTime.Value, offset.Value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts date time offset value to date time value.
        /// </summary>
        /// <param name="dateTimeOffset">Date time offset</param>
        /// <returns>Date time value</returns>
        [Function("Converts specified date time with offset value to date time value.", ReturnDescription = "Returns date time value after conversion.")]
        [Category(STR_DateTime + " With Offset")]
        [Parameter("dateTimeOffset", "Date time with offset which will be converted to datetime.")]
        public static DateTime? ToDateTimeFromDateTimeOffset(DateTimeOffset? dateTimeOffset)
        {
            if (dateTimeOffset.HasValue)
                return dateTimeOffset.Value.DateTime;

            return null;
        }

        /// <summary>
        /// Converts string into datetime offset.
        /// </summary>
        /// <param name="dateTimeOffsetStr">A string representing datetime offset.</param>
        /// <returns>Converted datetime offset or null if conversion fails.</returns>
        [Function("Converts string into a date time with offset using the current culture.", ReturnDescription = "Returns the converted date time with offset. Returns null if the conversion failed.")]
        [Category(STR_DateTime + " With Offset")]
        [Parameter("dateTimeOffsetStr", "A string containing date time with offset in the local culture format.")]
        public static DateTimeOffset? ToDateTimeOffset(string dateTimeOffsetStr)
        {
            try
            {
                // A string without an offset takes the local zone's offset. Any failure gives
                // null.
                return string.IsNullOrEmpty(dateTimeOffsetStr) ? null : DateTimeOffset.Parse(dateTimeOffsetStr);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts string into datetime offset.
        /// </summary>
        /// <param name="dateTimeOffsetStr">DateTimeOffset String</param>
        /// <param name="format">DateTimeOffset format</param>
        /// <returns>Converted date</returns>
        [Function("Converts string into a date time with offset according to the given format.",
						   ReturnDescription = "Returns the resulting date time with offset. Returns error if date cannot be converted.")]
        [Category(STR_DateTime + " With Offset")]
        [Parameter("dateTimeOffsetStr", "String representing date time with offset value to convert.")]
        [Parameter("format", "DateTimeOffset format to use to convert. For details on date formats. Please see http://msdn.microsoft.com/en-us/library/97x6twsz.aspx")]
        public static DateTimeOffset? ToDateTimeOffset(string dateTimeOffsetStr, string format)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(dateTimeOffsetStr))
                    return null;

                if (string.IsNullOrEmpty(format))
                    return DateTimeOffset.Parse(dateTimeOffsetStr, CultureInfo.CurrentCulture);

                return DateTimeOffset.ParseExact(dateTimeOffsetStr, format, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                throw new CPFunctionException(string.Format(Localizable.Messages.CannotConvertP0ToDateUsingFormatP1.Text, dateTimeOffsetStr, format));
            }
        }

        /// <summary>
        /// Converts date time offset value to date time value.
        /// </summary>
        /// <param name="dateTimeOffset">Date time offset</param>
        /// <returns>Date time value</returns>
        [Function("Converts specified date time offset value to UTC .", ReturnDescription = "Returns UTC date time value after conversion.")]
        [Category(STR_DateTime + " With Offset")]
        [Parameter("dateTimeOffset", "DateTimeOffset which will be converted to UTC.")]
        public static DateTime? ToUtc(DateTimeOffset? dateTimeOffset)
        {
            if (dateTimeOffset.HasValue)            
                return dateTimeOffset.Value.UtcDateTime;            

            return null;
        }


        /// <summary>
        /// Converts string into a timeSpan.
        /// </summary>
        /// <param name="timeSpanStr">A string representing timeSpan.</param>
        /// <returns>Converted timeSpan or null if conversion fails.</returns>
        [Function("Converts string into a timeSpan according to the given format.", ReturnDescription = "Returns the resulting timeSpan. Returns error if date cannot be converted.")]
        [Parameter("timeSpanStr", "String representing timeSpan value to convert.")]
        [Parameter("format", "TimeSpan format to use to convert. For details on date and time span formats. Please see http://msdn.microsoft.com/en-us/library/97x6twsz.aspx")]
        [Category("TimeSpan")]
        public static TimeSpan? ToTimeSpan(string timeSpanStr, string format)
        {
            try
            {
                // Blank input returns null and other failures throw. A bare number such as "5"
                // parses as 5 days.
                if (string.IsNullOrWhiteSpace(timeSpanStr))
                    return null;

                if (string.IsNullOrEmpty(format))
                    return TimeSpan.Parse(timeSpanStr, CultureInfo.CurrentCulture);

                // TimeSpan custom formats need literal separators escaped, as in hh\:mm.
                return TimeSpan.ParseExact(timeSpanStr, format, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                throw new CPFunctionException(string.Format(Localizable.Messages.CannotConvertP0ToTimeSpanUsingFormatP1.Text, timeSpanStr, format));
            }
        }


        /// <summary>
        /// Constructs a timeSpan from the given ticks.
        /// </summary>
        /// <param name="ticks">Ticks for which the timeSpan should be returned.</param>
        /// <returns>Converted timeSpan</returns>
        [Function("Converts ticks into a TimeSpan.", ReturnDescription = "Returns the converted timeSpan")]
        [Parameter("ticks", "Ticks to be converted to TimeSpan")]
        [Category("TimeSpan")]
        public static TimeSpan? TimeSpanFromTicks(long? ticks)
        {
            // Null gives a zero span, not null.
            return new TimeSpan(ticks.GetValueOrDefault());
        }

        /// <summary>
        /// Constructs a timeSpan using the given hours, minutes and seconds
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        /// <returns>Converted timeSpan</returns>
        [Function("Converts parameters into a TimeSpan.", ReturnDescription = "Returns the timeSpan")]
        [Parameter("hours", "Number of hours in TimeSpan")]
        [Parameter("minutes", "Number of minutes in TimeSpan")]
        [Parameter("seconds", "Number of seconds in TimeSpan")]
        [Category("TimeSpan")]
        public static TimeSpan ToTimeSpan(long hours, long minutes, long seconds)
        {
            // Parts are not limited to their usual ranges and are combined: 25 hours and 90
            // minutes give 1.02:30:00. A total that does not fit TimeSpan throws.
            return new TimeSpan((int)hours, (int)minutes, (int)seconds);
        }

        /// <summary>
        /// Constructs a timeSpan using the given days, hours, minutes and seconds
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        /// <returns>Converted timeSpan</returns>
        [Function("Converts parameters into a TimeSpan.", ReturnDescription = "Returns the converted timeSpan")]
        [Parameter("hours", "Number of days in TimeSpan")]
        [Parameter("hours", "Number of hours in TimeSpan")]
        [Parameter("minutes", "Number of minutes in TimeSpan")]
        [Parameter("seconds", "Number of seconds in TimeSpan")]
        [Category("TimeSpan")]
        public static TimeSpan ToTimeSpan(long days, long hours, long minutes, long seconds)
        {
            return new TimeSpan((int)days, (int)hours, (int)minutes, (int)seconds);
        }

        /// <summary>
        /// Constructs a timeSpan using the given days, hours, minutes and seconds
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="seconds"></param>
        /// <returns>Converted timeSpan</returns>
        [Function("Converts parameters into a TimeSpan.", ReturnDescription = "Returns the converted timeSpan")]
        [Parameter("hours", "Number of days in TimeSpan")]
        [Parameter("hours", "Number of hours in TimeSpan")]
        [Parameter("minutes", "Number of minutes in TimeSpan")]
        [Parameter("seconds", "Number of seconds in TimeSpan")]
        [Parameter("milliseconds", "Number of milliseconds in TimeSpan")]
        [Category("TimeSpan")]
        public static TimeSpan ToTimeSpan(long days, long hours, long minutes, long seconds, long milliseconds)
        {
            // Milliseconds combine the same way: 1500 adds 1.5 seconds.
            return new TimeSpan((int)days, (int)hours, (int)minutes, (int)seconds, (int)milliseconds);
        }

        /// <summary>
        /// Gets the days part of the timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Days</returns>
        [Function("Returns Days component of the specified timeSpan")]
        [Parameter("timeSpan", "TimeSpan for which the Days component will be returned.")]
        [Category("TimeSpan")]
        public static long Days(TimeSpan? timeSpan)
        {
            // This is the whole-day component, not the total: 36 hours give 1 here and 1.5 from
            // TotalDays. A negative span gives negative components.
            return timeSpan.HasValue ? timeSpan.GetValueOrDefault().Days : 0;
        }

        /// <summary>
        /// Gets the total number of days for the given timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total number of days represented by the specified timeSpan</returns>
        [Function("Returns a real number representing total number of days in the specified timeSpan.")]
        [Parameter("timeSpan", "TimeSpan for which total number of days will be returned.")]
        [Category("TimeSpan")]
        public static double TotalDays(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().TotalDays;
        }

        /// <summary>
        /// Gets the hours part of timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Hours</returns>
        [Function("Returns Hours component of the specified timeSpan")]
        [Parameter("timeSpan", "TimeSpan for which the Hours component will be returned.")]
        [Category("TimeSpan")]
        public static long Hours(TimeSpan? timeSpan)
        {
            // This is the component from -23 to 23, so 36 hours give 12.
            return timeSpan.HasValue ? timeSpan.GetValueOrDefault().Hours : 0;
        }

        /// <summary>
        /// Gets the total number of hours represented by this timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total hours</returns>
        [Function("Returns a real number representing total number of hours in the specified timeSpan.")]
        [Parameter("timeSpan", "TimeSpan for which total number of hours will be returned.")]
        [Category("TimeSpan")]
        public static double TotalHours(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().TotalHours;
        }

        /// <summary>
        /// Gets the minutes part of a timepsan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total minutes</returns>
        [Function("Returns Minutes component of the specified timeSpan")]
        [Parameter("timeSpan", "TimeSpan for which the Minutes component will be returned.")]
        [Category("TimeSpan")]
        public static long Minutes(TimeSpan? timeSpan)
        {
            return timeSpan.HasValue ? timeSpan.GetValueOrDefault().Minutes : 0;
        }

        /// <summary>
        /// Gets the total number of minutes in a timeSpan.
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total minutes</returns>
        [Function("Returns a real number representing total number of minutes in the specified timeSpan.")]
        [Parameter("timeSpan", "TimeSpan for which total number of minutes will be returned.")]
        [Category("TimeSpan")]
        public static double TotalMinutes(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().TotalMinutes;
        }

        /// <summary>
        /// Gets the total seconds of a timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total seconds</returns>
        [Function("Returns Seconds component of the specified timeSpan")]
        [Parameter("timeSpan", "TimeSpan for which the Seconds component will be returned.")]
        [Category("TimeSpan")]
        public static long Seconds(TimeSpan? timeSpan)
        {
            // Only the seconds component, from -59 to 59, is returned, so 90 seconds give 30.
            // TotalSeconds gives the whole amount.
            return timeSpan.HasValue ? timeSpan.GetValueOrDefault().Seconds : 0;
        }

        /// <summary>
        /// Gets the total number of seconds in a timeSpan.
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total number of seconds</returns>
        [Function("Returns a real number representing total number of seconds in the specified timeSpan.")]
        [Parameter("timeSpan", "TimeSpan for which total number of seconds will be returned.")]
        [Category("TimeSpan")]
        public static double TotalSeconds(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().TotalSeconds;
        }

        /// <summary>
        /// Gets the milliseconds part of a timeSpan
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total Milliseconds</returns>
        [Function("Returns Milliseconds component of the specified timeSpan")]
        [Parameter("timeSpan", "TimeSpan for which the Milliseconds component will be returned.")]
        [Category("TimeSpan")]
        public static long Milliseconds(TimeSpan? timeSpan)
        {
            // This is the component from -999 to 999.
            return timeSpan.HasValue ? timeSpan.GetValueOrDefault().Milliseconds : 0;
        }

        /// <summary>
        /// Gets the total milliseconds of a timeSpan.
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Total milliseconds</returns>
        [Function("Returns a real number representing total number of milliseconds in the specified timeSpan.")]
        [Parameter("timeSpan", "TimeSpan for which total number of milliseconds will be returned.")]
        [Category("TimeSpan")]
        public static double TotalMilliSeconds(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().TotalMilliseconds;
        }

        /// <summary>
        /// Returns the number of ticks contained in a timeSpan.
        /// </summary>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>Ticks in the timeSpan.</returns>
        [Function("Returns  number of ticks in the specified timeSpan.")]
        [Category("TimeSpan")]
        [Parameter("timeSpan", "TimeSpan for which number of ticks will be returned.")]
        public static long Ticks(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return 0;

            return timeSpan.GetValueOrDefault().Ticks;
        }

        /// <summary>
        /// Converts a date to a Julian Day Number.
        /// </summary>
        /// <param name="dateTime">The DateTime to convert.</param>
        /// <returns>The Julian Day Number corresponding to the provided DateTime.</returns>
        [Function("Converts a date to a Julian Day Number.",
						   ReturnDescription = "Returns an integer representing Julian date value for the specified date time. This function discards time component of the date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "DateTime?  object for which the Julian Day Number will be returned.")]
        public static long ToJulianDayNumber(DateTime? dateTime)
        {
	        // Null returns 0.
	        if (dateTime == null)
				return 0;
			// monthShift is 1 for January and February and 0 otherwise. The count therefore uses
			// years that start on the first of March, which puts the leap day at the end of the
			// year.
			long monthShift = (14 - dateTime.GetValueOrDefault().Month) / 12;
			// Adding 4800 keeps year positive for every DateTime year, so the integer divisions
			// below round down.
			long year = dateTime.GetValueOrDefault().Year + 4800 - monthShift;
			// month runs from 0 for March to 11 for February. January gives 1 + 12 - 3 = 10.
			long month = dateTime.GetValueOrDefault().Month + 12 * monthShift - 3;
			// (153 * month + 2) / 5 is the number of days before the month in the March-based
			// year: 0 gives 0, 1 gives 31 and 10 gives 306. year / 4 - year / 100 + year / 400
			// adds the Gregorian leap days, and 32045 moves the count to the Julian day origin.
			// The time of day does not affect the result.
			return dateTime.GetValueOrDefault().Day + (153 * month + 2) / 5 + 365 * year + year / 4 - year / 100 + year / 400 - 32045;
        }

        /// <summary>
        /// Converts a date to a Julian Date.
        /// </summary>
        /// <param name="dateTime">The DateTime to convert.</param>
        /// <returns>The Julian Date corresponding to the provided DateTime.</returns>
        [Function("Converts a date to a Julian Date.",
						   ReturnDescription = "Returns a decimal number indicating Julian date value  of the specified date time value.")]
        [Category(STR_DateTime)]
        [Parameter("dateTime", "DateTime  object for which the Julian Date will be returned.")]
        public static decimal ToJulianDate(DateTime? dateTime)
        {
            // Julian days start at noon, so 12 hours are subtracted. A morning time therefore
            // gives a negative fraction: 06:00 gives the day number minus 0.25. Milliseconds are
            // ignored, and rounding to 5 places keeps steps of 0.00001 day, about 0.864 seconds.
            // For null the day number is 0 and the default midnight adds -0.5, so the result is
            // -0.5.
            return decimal.Round(ToJulianDayNumber(dateTime)  // The Julian Day Number corresponding to the provided DateTime.
		        + (dateTime.GetValueOrDefault().Hour - 12) / new decimal(24) // Convert the hour of the day to a decimal.
		        + dateTime.GetValueOrDefault().Minute / new decimal(1440) // Convert the minute of the hour to a decimal.
		        + dateTime.GetValueOrDefault().Second / new decimal(86400), 5); // Convert the second of the minute to a decimal.
        }

        /// <summary>
        /// Converts a Julian Day Number to a Date.
        /// </summary>
        /// <param name="julianDayNumber">The Julian Day Number to convert.</param>
        /// <returns>A DateTime object representing the date and time corresponding to the provided Julian Day Number.</returns>
        [Function("Converts a Julian Day Number to a Date.", ReturnDescription = "Returns the corresponding date time value for the specified Julian date.")]
        [Category(STR_DateTime)]
        [Parameter("julianDayNumber", "Julian Day")]
        public static DateTime FromJulianDayNumber(long? julianDayNumber)
        {
            // A null day number is passed on as 0. A whole day number has no fraction, so the
            // result is 12:00 of its calendar day.
            return FromJulianDate(julianDayNumber.GetValueOrDefault());
        }

        /// <summary>
        /// Converts a Julian date value to a date time value.
        /// </summary>
        /// <param name="julianDate">The Julian date value to convert.</param>
        /// <returns>The corresponding date time value.</returns>
        [Function("Converts a Julian date value to a date time value.", ReturnDescription = "Returns the date corresponding to the Julian date value specified.")]
        [Category(STR_DateTime)]
        [Parameter("julianDate", "Value in Julian Date.")]
        public static DateTime FromJulianDate(double? julianDate)
        {
	        // The cast truncates toward zero, so the fraction keeps the sign of the input.
	        var julianDateValue = (int)julianDate.GetValueOrDefault();
	        double fracPart = julianDate.GetValueOrDefault() - julianDateValue;

	        int calendarDate;

	        // From 2299161 upward a century correction is added to the day number. Lower values
	        // are used as they are.
	        if (julianDateValue >= 2299161)
	        {
		        // This counts 36524.25-day centuries. Subtracting a quarter of that count leaves
		        // the century years that have no leap day. For 2451545 the count is
		        // floor(584328.75 / 36524.25) = 15, so calendarDate = 2451545 + 1 + 15 - 3 =
		        // 2451558.
		        int preJulianCalendarAdjustment = (int)Math.Floor((julianDateValue - 1867216 - 0.25) / 36524.25);
		        calendarDate = julianDateValue + 1 + preJulianCalendarAdjustment - (int)Math.Floor(0.25 * preJulianCalendarAdjustment);
	        }
	        else
	        {
		        calendarDate = julianDateValue;
	        }

	        // Julian dates turn over at noon, so half a day is added to count the fraction from
	        // midnight. A result of 1 or more lies after midnight on the next calendar day. A
	        // fraction of 0.75 gives 1.25, which becomes 06:00 on the following day.
	        double temp = fracPart + 0.5;

	        if (temp >= 1)
	        {
		        temp -= 1;
		        calendarDate += 1;
	        }

	        int c = calendarDate + 1524;

	        // Since 6680 × 365.25 = 2439870, this equals floor((c - 122.1) / 365.25), the number
	        // of 365.25-day years in c. The large terms are subtracted before dividing.
	        int e = (int)Math.Floor(6680.0 + ((c - 2439870.0) - 122.1) / 365.25);
	        // d is the day count at the start of that year, so c - d is the day within a year that
	        // begins in March.
	        int d = (int)Math.Floor(e * 365.25);
	        // 30.6001 is the mean month length in a March-based year. g runs from 4 for March to
	        // 15 for February. For c = 2453082 and d = 2452653, c - d = 429 and g = 14.
	        int g = (int)Math.Floor((c - d) / 30.6001);

	        int day = (int)Math.Floor(c - d - Math.Floor(g * 30.6001));

	        // g values 14 and 15 give months 13 and 14, which wrap to January and February.
	        int month = g - 1;
	        if (month > 12)
		        month -= 12;

	        // The March-based year e starts in calendar year e - 4716. March to December take that
	        // year, while January and February, which close it, take e - 4715.
	        int year = e - 4715;
	        if (month > 2)
		        year -= 1;
	        // The count has a year zero and era years do not, so years at or below zero move down
	        // by one: 0 becomes -1.
	        if (year <= 0)
		        year -= 1;

	        // The midnight-based fraction is split into hours, minutes and seconds in turn. A
	        // fraction of 0.25 gives 6 hours, 0 minutes and 0 seconds.
	        int hours = (int)Math.Floor(temp * 24);
	        int minutes = (int)Math.Floor((temp * 24 - hours) * 60);
	        double seconds = ((temp * 24 - hours) * 60 - minutes) * 60;

	        int wholeSeconds = (int)Math.Floor(seconds);
	        // Seconds round to the nearest whole second, and exactly .5 rounds down.
	        if (seconds - wholeSeconds > .5)
		        wholeSeconds += 1;

	        // DateTime accepts only years 1 to 9999, so a negative year is replaced by its
	        // magnitude and the era is not kept.
	        if (year < 0)
		        year = -year;


	        // The result has DateTimeKind.Unspecified.
	        return new DateTime(year, month, day, hours, minutes, 0).AddSeconds(wholeSeconds);
		}
    }
}
