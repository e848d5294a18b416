/*
 * Builds one week-level row of a date dimension from a DateTime, setting the week, month, quarter
 * and year columns plus their fiscal counterparts in the constructor. The key and WeekOfMonth both
 * come from GetWeekOfMonth. The calendar week of quarter uses a start month of 1. The fiscal week,
 * month and quarter values pass fiscalStartMonth to the same kind of extension methods.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    [PersistableTable("DateDimension")]
    public class DimensionDateWeek
    {
        /// <summary>
        /// Leaves every property at its default until it is set.
        /// </summary>
        public DimensionDateWeek() { }

        public DimensionDateWeek(DateTime dt, int fiscalStartMonth)
        {
            // The year, month and week of month are concatenated without zero padding, so the
            // digit count varies. For example, if GetWeekOfMonth returns 3 for 15 March 2024, the
            // text is "202433". Week 2 of November 2024 gives "2024112". The text is then parsed
            // as the key.
            WeekKey = Convert.ToInt32(dt.Year.ToString() + dt.Month.ToString() + dt.GetWeekOfMonth().ToString());
            WeekOfMonth = dt.GetWeekOfMonth();
            // Passing 1 gives the calendar week of quarter; FiscalWeekOfQuarter calls the same
            // method with fiscalStartMonth.
            WeekOfQuarter = dt.GetWeekOfQuarter(1);
            WeekOfYear = dt.GetWeekOfYear();
            Month = dt.Month;
            MonthName = dt.GetMonthName();
            ShortMonthName = dt.GetShortMonthName();
            MonthOfQuarter = dt.MonthOfQuarter();
            Quarter = dt.Quarter();
            // Quarter() must return 1 to 4 to index the four-entry array.
            QuarterName = Quarters[dt.Quarter() - 1];
            Year = dt.Year;
            IsLeapYear = DateTime.IsLeapYear(dt.Year);
            YearName = dt.Year.ToString();
            // The short month name is followed directly by the year, with no separator.
            MonthYear = dt.GetShortMonthName() + dt.Year.ToString();
            // For example, March 2024 gives "032024".
            MMYYYY = dt.ToString("MMyyyy");
            // Built from the year and month alone, so the result is midnight on the month's first
            // day.
            FirstDayOfMonth = new DateTime(dt.Year, dt.Month, 1);
            FirstDayOfQuarter = dt.QuarterStartDate();
            FirstDayOfYear = new DateTime(dt.Year, 1, 1);
            FiscalWeekOfQuarter = dt.GetWeekOfQuarter(fiscalStartMonth);
            FiscalWeekOfYear = dt.GetWeekOfYear(fiscalStartMonth);
            FiscalMonth = dt.MonthOfYear(fiscalStartMonth);
            FiscalMonthOfQuarter = dt.MonthOfQuarter(fiscalStartMonth);
            FiscalQuarter = dt.Quarter(fiscalStartMonth);
            FiscalFirstDayOfQuarter = dt.QuarterStartDate(fiscalStartMonth);
            FiscalFirstDayOfYear = dt.StartOfYear(fiscalStartMonth);
            // Named after the calendar year of the fiscal start date from StartOfYear, which can
            // differ from YearName.
            FiscalYearName = FiscalFirstDayOfYear.Year.ToString();
        }

        private static readonly string[] Quarters = { "Q1", "Q2", "Q3", "Q4" };

        /// <summary>
        /// Holds the concatenated year, month and week-of-month number built in the constructor.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull, DbType = CoreDbType.Int32)]
        public int WeekKey { get; set; }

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
        /// Chooses the ordinal ending from the last digit, with 11, 12 and 13 forced to "th". For
        /// example, 2 gives "nd", 12 gives "th" and 22 gives "nd".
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
