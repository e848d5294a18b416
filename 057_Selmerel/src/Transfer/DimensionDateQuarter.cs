/*
 * Builds one quarter-level row of a date dimension from a DateTime. The constructor sets the
 * calendar quarter and year columns and their fiscal counterparts from dt and fiscalStartMonth.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    [PersistableTable("DateDimension")]
    public class DimensionDateQuarter
    {
        /// <summary>
        /// Leaves every property at its default until it is set.
        /// </summary>
        public DimensionDateQuarter() { }

        public DimensionDateQuarter(DateTime dt, int fiscalStartMonth)
        {
            // The year digits are followed by the quarter number. For example, 10 May 2024 in
            // quarter 2 gives "20242" and then 20242. The key relies on Quarter() returning a
            // single digit.
            QuarterKey = Convert.ToInt32(dt.ToString("yyyy") + dt.Quarter().ToString());
            Quarter = dt.Quarter();
            // Quarter() must return 1 to 4 to stay inside the four-entry array.
            QuarterName = Quarters[dt.Quarter() - 1];
            Year = dt.Year;
            IsLeapYear = DateTime.IsLeapYear(dt.Year);
            YearName = dt.Year.ToString();
            FirstDayOfQuarter = dt.QuarterStartDate();
            // January 1 of dt's year, at midnight.
            FirstDayOfYear = new DateTime(dt.Year, 1, 1);
            FiscalQuarter = dt.Quarter(fiscalStartMonth);
            FiscalFirstDayOfQuarter = dt.QuarterStartDate(fiscalStartMonth);
            FiscalFirstDayOfYear = dt.StartOfYear(fiscalStartMonth);
            // Uses the year of the fiscal start date from StartOfYear, which can differ from
            // YearName.
            FiscalYearName = FiscalFirstDayOfYear.Year.ToString();
        }

        private static readonly string[] Quarters = { "Q1", "Q2", "Q3", "Q4" };

        /// <summary>
        /// Holds the year-plus-quarter number, one value per calendar quarter.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull, DbType = CoreDbType.Int32)]
        public int QuarterKey { get; set; }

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

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FirstDayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FirstDayOfYear { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public int FiscalQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FiscalFirstDayOfQuarter { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public DateTime FiscalFirstDayOfYear { get; set; }

        [PersistableColumn(7, ColumnFlags = PersistableColumnFlags.NotNull)]
        public string FiscalYearName { get; set; }

        private string GetSuffix(int day)
        {
            // Chooses the ordinal ending from the last digit, with the teens 11 to 13 forced to
            // "th". For example, 3 gives "rd" and 13 gives "th".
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
