/*
 * Builds one row of a date dimension from a single DateTime, with the constructor computing every
 * calendar, fiscal, weekday and holiday column in one pass. Calendar values come from DateTime
 * itself and from extension methods called without a start month. Fiscal values pass
 * fiscalStartMonth to the same kind of methods. The holiday pair comes from IsUSHoliday, which
 * asks the PublicHoliday library about that one day.
 */
using System;
using System.Linq;
using Selmerel.Core;
using PublicHoliday;

namespace Selmerel.Transfer
{
    [Serializable]
    [PersistableTable("DateDimension")]
    public class DimensionDate
    {
        /// <summary>
        /// Leaves every property at its default: strings are null, numbers are zero and dates are
        /// DateTime.MinValue until they are set.
        /// </summary>
        public DimensionDate() { }

        public DimensionDate(DateTime dt, int fiscalStartMonth)
        {
            // The format drops the time of day, so any two DateTimes on the same day give the same
            // key. For example, 5 March 2024 becomes "20240305" and then 20240305. Even year 9999
            // stays well inside the Int32 range.
            Key = Convert.ToInt32(dt.ToString("yyyyMMdd"));
            // Keeps dt exactly as passed, including any time of day, while Key and the first-day
            // dates ignore the time.
            Date = dt;
            FullDateUSA = dt.ToString("MM-dd-yyyy");
            DayOfMonth = dt.Day;
            DaySuffix = GetSuffix(dt.Day);
            DayName = dt.DayOfWeek.ToString();
            // DayOfWeek counts Sunday as 0 through Saturday as 6, so adding one gives Sunday 1
            // through Saturday 7. The modulo leaves those values unchanged.
            DayOfWeek = ((int)dt.DayOfWeek % 7) + 1;
            DayOfQuarter = dt.DayOfQuarter();
            DayOfYear = dt.DayOfYear;
            WeekOfMonth = dt.GetWeekOfMonth();
            // The calendar week of quarter is the same method FiscalWeekOfQuarter uses, called
            // with a start month of 1 instead of fiscalStartMonth.
            WeekOfQuarter = dt.GetWeekOfQuarter(1);
            WeekOfYear = dt.GetWeekOfYear();
            Month = dt.Month;
            MonthName = dt.GetMonthName();
            ShortMonthName = dt.GetShortMonthName();
            MonthOfQuarter = dt.MonthOfQuarter();
            Quarter = dt.Quarter();
            // Quarter() must return 1 to 4 for this index to stay inside the four-entry array; a
            // quarter of 2 reads "Q2".
            QuarterName = Quarters[dt.Quarter() - 1];
            Year = dt.Year;
            IsLeapYear = DateTime.IsLeapYear(dt.Year);
            YearName = dt.Year.ToString();
            // The short month name and the year are joined with no separator between them.
            MonthYear = dt.GetShortMonthName() + dt.Year.ToString();
            // For example, 5 March 2024 gives "032024".
            MMYYYY = dt.ToString("MMyyyy");
            // Built from the year and month alone, so the result is at midnight whatever time dt
            // carries.
            FirstDayOfMonth = new DateTime(dt.Year, dt.Month, 1);
            FirstDayOfQuarter = dt.QuarterStartDate();
            FirstDayOfYear = new DateTime(dt.Year, 1, 1);
            // Only Saturday and Sunday are excluded, and holidays play no part. A holiday on a
            // Monday therefore has both IsWeekday and IsHoliday set to true.
            IsWeekday = dt.DayOfWeek != System.DayOfWeek.Saturday && dt.DayOfWeek != System.DayOfWeek.Sunday;
            (IsHoliday, HolidayName) = IsUSHoliday(dt);
            FiscalDayOfQuarter = dt.DayOfQuarter(fiscalStartMonth);
            FiscalDayOfYear = dt.GetDayOfYear(fiscalStartMonth);
            FiscalWeekOfQuarter = dt.GetWeekOfQuarter(fiscalStartMonth);
            FiscalWeekOfYear = dt.GetWeekOfYear(fiscalStartMonth);
            FiscalMonth = dt.MonthOfYear(fiscalStartMonth);
            FiscalMonthOfQuarter = dt.MonthOfQuarter(fiscalStartMonth);
            FiscalQuarter = dt.Quarter(fiscalStartMonth);
            FiscalFirstDayOfQuarter = dt.QuarterStartDate(fiscalStartMonth);
            FiscalFirstDayOfYear = dt.StartOfYear(fiscalStartMonth);
            // Named after the calendar year of the date StartOfYear returns as the fiscal year's
            // start, so it can differ from YearName for the same date.
            FiscalYearName = FiscalFirstDayOfYear.Year.ToString();
        }

        /// <summary>
        /// Shared by all instances; index 0 holds the name for quarter 1.
        /// </summary>
        private static readonly string[] Quarters = { "Q1", "Q2", "Q3", "Q4" };

        /// <summary>
        /// Filled from the yyyyMMdd number, so each calendar day maps to exactly one key value.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull, DbType = CoreDbType.Int32)]
        public int Key { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime Date { get; set; }

        [PersistableColumn(10, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string FullDateUSA { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int DayOfMonth { get; set; }

        /// <summary>
        /// GetSuffix returns two letters in every branch, which fits within the length of 4.
        /// </summary>
        [PersistableColumn(Length = 4, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string DaySuffix { get; set; }

        [PersistableColumn(9, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string DayName { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int DayOfWeek { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int DayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int DayOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int WeekOfMonth { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int WeekOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int WeekOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int Month { get; set; }

        [PersistableColumn(9, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string MonthName { get; set; }

        [PersistableColumn(3, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string ShortMonthName { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int MonthOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int Quarter { get; set; }

        [PersistableColumn(9, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string QuarterName { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int Year { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public bool IsLeapYear { get; set; }

        [PersistableColumn(7, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string YearName { get; set; }

        [PersistableColumn(8, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string MonthYear { get; set; }

        [PersistableColumn(6, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string MMYYYY { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FirstDayOfMonth { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FirstDayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FirstDayOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public bool IsHoliday { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public bool IsWeekday { get; set; }

        /// <summary>
        /// This is the only string column here without NotNull. For days that are not holidays,
        /// IsUSHoliday fills it with an empty string.
        /// </summary>
        [PersistableColumn(50)]
        public string HolidayName { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalDayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalDayOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalWeekOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalWeekOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalMonth { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalMonthOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FiscalFirstDayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FiscalFirstDayOfYear { get; set; }

        [PersistableColumn(7, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string FiscalYearName { get; set; }

        /// <summary>
        /// Determines if the date is a US holiday.
        /// </summary>
        public (bool, string) IsUSHoliday(DateTime date)
        {
            // Asks PublicHoliday for US public holidays between date and date, so only that single
            // day. When several holidays fall on the day, only the first is kept. When none do,
            // the result is null.
            var holiday = new USAPublicHoliday().GetHolidaysInDateRange(date, date).FirstOrDefault();

            if(holiday is not null)
            {
                // The constructor assigns IsHoliday and HolidayName together from this tuple.
                return (true, holiday.Name);
            }

            // A day with no holiday yields false and an empty name rather than null.
            return (false, "");
        }

        /// <summary>
        /// Chooses the English ordinal ending from the last digit and forces 11, 12 and 13 to "th".
        /// For example, 22 % 10 is 2 and 22 is not 12, so it gives "nd". 13 % 10 is 3, but the day
        /// is 13, so it gives "th". 30 % 10 is 0, so it gives "th".
        /// </summary>
        private string GetSuffix(int day)
        {
            return ((day % 10) switch
            {
                1 => (day == 11) ? "th" : "st",
                2 => (day == 12) ? "th" : "nd",
                3 => (day == 13) ? "th" : "rd",
                _ => "th"
            });
        }
    }
}
