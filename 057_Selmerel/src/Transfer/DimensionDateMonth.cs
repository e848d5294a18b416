/*
 * Builds one month-level row of a date dimension from a DateTime, filling the calendar month,
 * quarter and year columns and their fiscal counterparts in the constructor. Calendar values come
 * from DateTime and from extension methods called without a start month. Fiscal values pass
 * fiscalStartMonth to the same kind of methods. FiscalYearName is read from the computed fiscal
 * year start.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    [PersistableTable("DateDimension")]
    public class DimensionDateMonth
    {
        /// <summary>
        /// Leaves every property at its default: strings are null, numbers are zero and dates are
        /// DateTime.MinValue.
        /// </summary>
        public DimensionDateMonth() { }

        public DimensionDateMonth(DateTime dt, int fiscalStartMonth)
        {
            // Only the year and month enter the key, so every day of a month yields the same
            // MonthKey. For example, March 2024 becomes "202403" and then 202403.
            MonthKey = Convert.ToInt32(dt.ToString("yyyyMM"));
            Month = dt.Month;
            MonthName = dt.GetMonthName();
            ShortMonthName = dt.GetShortMonthName();
            MonthOfQuarter = dt.MonthOfQuarter();
            Quarter = dt.Quarter();
            // Quarter() must return 1 to 4 to index the four-entry array; quarter 3 reads "Q3".
            QuarterName = Quarters[dt.Quarter() - 1];
            Year = dt.Year;
            IsLeapYear = DateTime.IsLeapYear(dt.Year);
            YearName = dt.Year.ToString();
            // The short month name is followed directly by the year, with no separator.
            MonthYear = dt.GetShortMonthName() + dt.Year.ToString();
            // For example, any day in March 2024 gives "032024".
            MMYYYY = dt.ToString("MMyyyy");
            // Built from the year and month alone, so every day of the month gives the same
            // midnight date.
            FirstDayOfMonth = new DateTime(dt.Year, dt.Month, 1);
            FirstDayOfQuarter = dt.QuarterStartDate();
            FirstDayOfYear = new DateTime(dt.Year, 1, 1);
            FiscalMonth = dt.MonthOfYear(fiscalStartMonth);
            FiscalMonthOfQuarter = dt.MonthOfQuarter(fiscalStartMonth);
            FiscalQuarter = dt.Quarter(fiscalStartMonth);
            FiscalFirstDayOfQuarter = dt.QuarterStartDate(fiscalStartMonth);
            FiscalFirstDayOfYear = dt.StartOfYear(fiscalStartMonth);
            // Named after the calendar year of the fiscal start date that StartOfYear returns, so
            // it can differ from YearName.
            FiscalYearName = FiscalFirstDayOfYear.Year.ToString();
        }

        private static readonly string[] Quarters = { "Q1", "Q2", "Q3", "Q4" };

        /// <summary>
        /// Holds the yyyyMM number, one value per calendar month.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull, DbType = CoreDbType.Int32)]
        public int MonthKey { get; set; }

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
        /// example, 1 gives "st", 11 gives "th" and 21 gives "st".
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
