/*
 * Produces SQL Server date expressions for relative time windows, such as "this month" or "the
 * last 3 days", for OQL filters. The abstract base maps a period name to a pair of start
 * boundaries, one at the offset and one a count of periods later. It joins them into a half-open
 * range whose column is left as a "{0}" placeholder. SqlServerDateSql supplies each boundary by
 * truncating GETDATE() to the chosen unit. The fiscal-year start month is one static value shared
 * by every instance.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    /// <summary>
    /// Subclasses return SQL text for the start of a unit. The offset counts whole units from the
    /// current one: 0 is the current unit, -1 the one before.
    /// </summary>
    public abstract class DateSql
    {
        public abstract string StartOfMinute(int offset);
        public abstract string StartOfHour(int offset);
        public abstract string StartOfDay(int offset);
        public abstract string StartOfWeek(int offset);
        public abstract string StartOfMonth(int offset);
        public abstract string StartOfQuarter(int offset);
        public abstract string StartOfYear(int offset);
        public abstract string StartOfFiscalQuarter(int offset);
        public abstract string StartOfFiscalYear(int offset);

        public abstract string Hours(int number);

        public abstract string Days(int number);

        /// <summary>
        /// Static, so setting it changes fiscal-year output for every DateSql in the process. The
        /// default of 1 makes the fiscal year match the calendar year.
        /// </summary>
        private static int _FiscalYearFirstMonth = 1;

        public static int FiscalYearFirstMonth
        {
            get { return _FiscalYearFirstMonth; }
            set { _FiscalYearFirstMonth = value; }
        }

        public string GetTimePeriodSql(string timePeriod, int offset)
        {
            return GetTimePeriodSql(timePeriod, offset, 1);
        }

        /// <summary>
        /// The period name is matched case-insensitively, so "Days" and "DAYS" both work, and it
        /// must not be null. Minutes have no case here, although StartOfMinute exists. Example:
        /// "days", offset -2, numberOfPeriods 2 gives a range from the start of the day before
        /// yesterday up to, but not including, the start of today.
        /// </summary>
        public string GetTimePeriodSql(string timePeriod, int offset, int numberOfPeriods)
        {
            switch (timePeriod.ToLower())
            {
                case "hours":
                    return BuildTimePeriod(StartOfHour(offset), StartOfHour(offset + numberOfPeriods));
                case "days":
                    return BuildTimePeriod(StartOfDay(offset), StartOfDay(offset + numberOfPeriods));
                case "weeks":
                    return BuildTimePeriod(StartOfWeek(offset), StartOfWeek(offset + numberOfPeriods));
                case "months":
                    return BuildTimePeriod(StartOfMonth(offset), StartOfMonth(offset + numberOfPeriods));
                case "quarters":
                    return BuildTimePeriod(StartOfQuarter(offset), StartOfQuarter(offset + numberOfPeriods));
                case "fiscalquarters":
                    return BuildTimePeriod(StartOfFiscalQuarter(offset),
                                           StartOfFiscalQuarter(offset + numberOfPeriods));
                case "years":
                    return BuildTimePeriod(StartOfYear(offset), StartOfYear(offset + numberOfPeriods));
                case "fiscalyears":
                    return BuildTimePeriod(StartOfFiscalYear(offset), StartOfFiscalYear(offset + numberOfPeriods));
                default:
                    throw new OqlTypeCheckingException(string.Format(Localizable.Messages.InvalidTimePeriodP0.Text,timePeriod));
            }
        }

        /// <summary>
        /// Uses "{0}" as a format argument so that the output keeps a literal {0} for the caller to
        /// replace with a column later. Example: "{0} &gt;= A and {0} &lt; B ". The upper bound is
        /// exclusive, so adjacent periods never overlap.
        /// </summary>
        private string BuildTimePeriod(string startDate, string endDate)
        {
            return string.Format("{2} >= {0} and {2} < {1} ", startDate, endDate, "{0}");
        }

        /// <summary>
        /// Accepts the same period names as GetTimePeriodSql but returns only the start boundary,
        /// not a range.
        /// </summary>
        public string GetPeriodStartSql(string timePeriod, int offset)
        {
            switch (timePeriod.ToLower())
            {
                case "hours":
                    return StartOfHour(offset);
                case "days":
                    return StartOfDay(offset);
                case "weeks":
                    return StartOfWeek(offset);
                case "months":
                    return StartOfMonth(offset);
                case "quarters":
                    return StartOfQuarter(offset);
                case "fiscalquarters":
                    return StartOfFiscalQuarter(offset);
                case "years":
                    return StartOfYear(offset);
                case "fiscalyears":
                    return StartOfFiscalYear(offset);

                default:
                    throw new OqlTypeCheckingException(string.Format(Localizable.Messages.InvalidTimePeriodP0.Text,timePeriod));
            }
        }

        /// <summary>
        /// Wraps the expression in DATEADD by hours to shift a UTC boundary into the destination
        /// time zone.
        /// </summary>
        public string AddTimeZoneOffset(string dateStatement, float timeZoneOffset)
        {
            //Convert form UTC to destination timezone
            return string.Format(" DATEADD(hh, {1},{0}) ", dateStatement, timeZoneOffset);
        }

        /// <summary>
        /// Each of these overloads computes the untimed boundary first and then shifts it with
        /// AddTimeZoneOffset.
        /// </summary>
        public string StartOfDay(int offset, float timeZoneOffset)
        {
            return AddTimeZoneOffset(StartOfDay(offset), timeZoneOffset);
        }

        public string StartOfWeek(int offset, float timeZoneOffset)
        {
            return AddTimeZoneOffset(StartOfWeek(offset), timeZoneOffset);
        }

        public string StartOfMonth(int offset, float timeZoneOffset)
        {
            return AddTimeZoneOffset(StartOfMonth(offset), timeZoneOffset);
        }

        public string StartOfQuarter(int offset, float timeZoneOffset)
        {
            return AddTimeZoneOffset(StartOfQuarter(offset), timeZoneOffset);
        }

        public string StartOfYear(int offset, float timeZoneOffset)
        {
            return AddTimeZoneOffset(StartOfYear(offset), timeZoneOffset);
        }
    }

    [Serializable]
    public class SqlServerDateSql : DateSql
    {
        /// <summary>
        /// The standard SQL Server truncation idiom: DATEDIFF counts whole units between base date
        /// 0 and now, the offset is added, and DATEADD converts that count back into a date from
        /// base 0. Example with "dd" and offset 1: the result is midnight at the start of tomorrow.
        /// </summary>
        private const string _Format = "DATEADD({0}, DATEDIFF({0},0,GETDATE()) + {1}, 0)";

        public override string StartOfMinute(int offset)
        {
            return string.Format(_Format, "mi", offset);
        }

        public override string StartOfHour(int offset)
        {
            return string.Format(_Format, "hh", offset);
        }

        public override string StartOfDay(int offset)
        {
            return string.Format(_Format, "dd", offset);
        }

        public override string StartOfWeek(int offset)
        {
            return string.Format(_Format, "wk", offset);
        }

        public override string StartOfMonth(int offset)
        {
            return string.Format(_Format, "mm", offset);
        }

        public override string StartOfQuarter(int offset)
        {
            return string.Format(_Format, "qq", offset);
        }

        public override string StartOfYear(int offset)
        {
            return string.Format(_Format, "yy", offset);
        }

        /// <summary>
        /// Finds the start of the current fiscal year by moving from January 1 of this calendar
        /// year. Example with FiscalYearFirstMonth 4: in February (2 &lt; 4) it adds 4-13 = -9
        /// months, giving April 1 of last year. In May it adds 4-1 = 3 months, giving April 1 of
        /// this year. With the default 1 the condition is never true and it adds 0 months.
        /// </summary>
        public override string StartOfFiscalYear(int offset)
        {
            string value = string.Format("IIF(DATEPART(mm, GetDate()) < {0}, DATEADD(mm, {1}, {3}), DATEADD(mm, {2}, {3}))", FiscalYearFirstMonth, FiscalYearFirstMonth - 13, FiscalYearFirstMonth - 1, StartOfYear(0));

            // A nonzero offset moves the computed start by whole years. An offset of 0 returns the
            // bare IIF expression.
            if (offset != 0)
                return string.Format("DATEADD(yy, {1}, {0})", value, offset);

            return value;
        }

        /// <summary>
        /// Delegates to StartOfQuarter, so these boundaries are the calendar quarter starts
        /// whatever FiscalYearFirstMonth is set to.
        /// </summary>
        public override string StartOfFiscalQuarter(int offset)
        {
            return StartOfQuarter(offset);
        }

        /// <summary>
        /// Unlike the StartOf methods, these add to the exact current moment with no truncation.
        /// </summary>
        public override string Hours(int number)
        {
            return string.Format("DATEADD(hh, {0}, GETDATE())", number);
        }

        public override string Days(int number)
        {
            return string.Format("DATEADD(dd, {0}, GETDATE())", number);
        }
    }
}
