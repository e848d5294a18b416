/*
 * Turns a named time period, an offset and a count into a start/end DateRange. TimePeriodSql
 * chooses a TimePeriod subclass for the period type, using the fiscal variant for quarters and
 * years when asked, and delegates to its GetRange. Most subclasses first snap "now" back to the
 * start of the current period. They then shift by offsetFromCurrent periods and set End
 * numberOfPeriods periods after Start. Fiscal periods are anchored on
 * JaldaLinContext.FiscalYearBeginMonth.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	public class TimePeriodSql
	{
		/// <summary>
		/// Uses the local clock, DateTime.Now, as the reference time.
		/// </summary>
		public DateRange GetDateRange(TimePeriodType timePeriodName, int offsetFromCurrent, int numberOfPeriods, bool isFiscal)
		{
			return GetDateRange(timePeriodName, offsetFromCurrent, numberOfPeriods, DateTime.Now, isFiscal);
		}

		/// <summary>
		/// Takes an explicit reference time, which makes results repeatable. For example, Month
		/// with offset -1 and count 1 gives the whole previous month.
		/// </summary>
		public DateRange GetDateRange(TimePeriodType timePeriodName, int offsetFromCurrent, int numberOfPeriods, DateTime now, bool isFiscal = false)
		{
			TimePeriod timePeriod = null;

			switch (timePeriodName)
			{
				case TimePeriodType.Day:
					timePeriod = new Day();
					break;
				case TimePeriodType.Week:
					timePeriod = new Week();
					break;
				case TimePeriodType.Month:
					timePeriod = new Month();
					break;
				case TimePeriodType.Quarter:
					// Without isFiscal, quarters follow the calendar and begin in months 1, 4, 7
					// and 10.
					if (isFiscal)
						timePeriod = new FiscalQuarter();
					else
						timePeriod = new Querter();
					break;
				case TimePeriodType.Year:
					if (isFiscal)
						timePeriod = new FiscalYear();
					else
						timePeriod = new Year();
					break;
				// Only the five listed period types are accepted. Any other value fails type
				// checking with a localized message.
				default:
					throw new OqlTypeCheckingException(
						string.Format(Localizable.Messages.InvalidTimePeriodP0.Text, timePeriodName));
			}

			// End is exclusive in effect, because it is the start of the first period after the
			// range.
			return timePeriod.GetRange(now, offsetFromCurrent, numberOfPeriods);
		}
	}

	public class DateRange
	{
		public DateTime End;
		public DateTime Start;

		public DateRange()
		{
		}

		public DateRange(DateTime start, DateTime end)
		{
			Start = start;
			End = end;
		}
	}

	public abstract class TimePeriod
	{
		public abstract DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriod);

		/// <summary>
		/// Drops the time of day. The Kind of the input is not carried over.
		/// </summary>
		protected DateTime GetStartOfDay(DateTime date)
		{
			return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
		}

		protected DateTime GetStartOfMonth(DateTime date)
		{
			DateTime result = GetStartOfDay(date);

			// Moves back Day - 1 days, so the 17th moves back 16 days to the 1st.
			result = result.AddDays(-(date.Day - 1));

			return result;
		}

		protected DateTime GetStartOfYear(DateTime date)
		{
			DateTime result = GetStartOfMonth(date);

			result = result.AddMonths(-(result.Month - 1));

			return result;
		}

		protected DateTime GetStartOfFiscalYear(DateTime now)
		{
			// A begin month outside 1..12 falls back to 1, so the fiscal year matches the calendar
			// year.
			int yearStartMonth = JaldaLinContext.FiscalYearBeginMonth;

			if (yearStartMonth < 1 || yearStartMonth > 12)
				yearStartMonth = 1;

			DateTime date = GetStartOfMonth(now);

			// With begin month 4 and now in month 7, the start moves back 3 months to month 4 of
			// the same year.
			if (date.Month >= yearStartMonth)
				date = date.AddMonths(yearStartMonth - date.Month);
			else
			{
				// With begin month 4 and now in month 2, the start first moves forward 2 months to
				// month 4, then back one year, because the fiscal year began last year.
				date = date.AddMonths(yearStartMonth - date.Month);
				date = date.AddYears(-1);
			}

			return date;
		}

		protected DateTime GetStartOfFiscalQuarter(DateTime now)
		{
			DateTime fromDate = GetStartOfFiscalYear(now);

			// Steps forward three months at a time from the fiscal year start while the next step
			// is still before now. With begin month 4 and now in mid-August, this gives month 7.
			while (fromDate.AddMonths(3) < now)
				fromDate = fromDate.AddMonths(3);

			return fromDate;
		}
	}

	public class Minute : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			// Unlike the calendar periods, this is not snapped to a boundary and keeps now's
			// minutes and seconds.
			DateTime startTime = now.AddMinutes(offsetFromCurrent);
			DateTime endTime = startTime.AddMinutes(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class Hour : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = now.AddHours(offsetFromCurrent);
			DateTime endTime = startTime.AddHours(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class Day : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfDay(now);

			startTime = startTime.AddDays(offsetFromCurrent);
			DateTime endTime = startTime.AddDays(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class Week : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfDay(now);

			// DayOfWeek counts Sunday as 0, so weeks start on Sunday. A Wednesday moves back 3
			// days.
			startTime = startTime.AddDays(-(int) startTime.DayOfWeek);
			startTime = startTime.AddDays(offsetFromCurrent*7);
			DateTime endTime = startTime.AddDays(7*numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class Month : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfDay(now);

			startTime = startTime.AddDays(-(startTime.Day - 1));
			startTime = startTime.AddMonths(offsetFromCurrent);
			DateTime endTime = startTime.AddMonths(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class Querter : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfMonth(now);

			if ((startTime.Month > 1))
			{
				// (-(Month - 1)) % 3 is zero or negative in C#. For month 5 it is -1, giving month
				// 4. January needs no move, which the guard above skips.
				startTime = startTime.AddMonths(-(startTime.Month - 1)%3);
			}
			startTime = startTime.AddMonths(offsetFromCurrent*3);
			DateTime endTime = startTime.AddMonths(numberOfPeriods*3);

			return new DateRange(startTime, endTime);
		}
	}

	public class FiscalQuarter : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriod)
		{
			DateTime startTime = GetStartOfFiscalQuarter(now);

			// Offsets count whole fiscal quarters of three months from the current one.
			startTime = startTime.AddMonths(offsetFromCurrent*3);
			DateTime endTime = startTime.AddMonths(numberOfPeriod*3);

			return new DateRange(startTime, endTime);
		}
	}

	public class Year : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfYear(now);

			startTime = startTime.AddYears(offsetFromCurrent);
			DateTime endTime = startTime.AddYears(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}

	public class FiscalYear : TimePeriod
	{
		public override DateRange GetRange(DateTime now, int offsetFromCurrent, int numberOfPeriods)
		{
			DateTime startTime = GetStartOfFiscalYear(now);

			// Shifts whole fiscal years, so the start month stays the fiscal begin month.
			startTime = startTime.AddYears(offsetFromCurrent);
			DateTime endTime = startTime.AddYears(numberOfPeriods);

			return new DateRange(startTime, endTime);
		}
	}
}
