/*
 * Matches cells whose date falls in a chosen period relative to the current local date, such as
 * today, the last seven days, a calendar month or a week that starts on Sunday. The period is held
 * in one field, and its setter goes through a single ChangeInfo entry. MeetsCriteria reads the
 * cell's date from the worksheet row, drops the time of day and compares it with bounds built from
 * DateTime.Today. Empty cells, cells without a date and unhandled periods give NoMatch.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A conditional format that can apply a different WorksheetCellFormat based on whether or not a given DateTime value in the cell belongs to a particular time period.
    /// </summary>
    public sealed class DateTimeConditionalFormat : ConditionalFormatBase
    {
        internal const string DateOperatorPropertyName = "DateOperator";

        private const int DateOperatorID = 0;
        private const int NextID = 1;

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private FormatConditionTimePeriod _dateOperator;

        private DateTimeConditionalFormat()
        {
        }

        /// <summary>
        /// The period defaults to Today when none is given.
        /// </summary>
        internal DateTimeConditionalFormat(IList<WorksheetRegion> regions, 
            FormatConditionTimePeriod dateOperator = FormatConditionTimePeriod.Today)
            : base(regions, FormatConditionType.TimePeriod)
        {
            this._dateOperator = dateOperator;
        }

        /// <summary>
        /// Gets or sets a DateOperator representing the date condition being evaluated.
        /// </summary>
        public FormatConditionTimePeriod DateOperator 
        {
            get { return this._dateOperator; }
            set
            {
                if (value != this._dateOperator)
                    DateTimeConditionalFormat._ChangeInfos[DateTimeConditionalFormat.DateOperatorID].UpdateField(this, ref this._dateOperator, value);
            }
        }

        /// <summary>
        /// MeetsCriteria reads the date through Worksheet.Rows[rowIndex], not from cellValue.
        /// </summary>
        internal override bool RequiresWorksheetRow
        {
            get { return true; }
        }

        private static ChangeInfo CreateChangeInfo<TValue>(string name,
            Func<DateTimeConditionalFormat, TValue> getter, Action<DateTimeConditionalFormat, TValue> setter,
            Action<DateTimeConditionalFormat, TValue> setterCore = null, bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<DateTimeConditionalFormat, TValue>(
                name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            changeInfos.PopulateArray(DateOperatorID, CreateChangeInfo(DateOperatorPropertyName,
                d => d.DateOperator, (d, v) => { d.DateOperator = v; }));

            return changeInfos;
        }

        internal override ConditionBase CreateInstance()
        {
            return new DateTimeConditionalFormat();
        }

        // First day of the week is Sunday.
        private static DateTime GetFirstDayOfWeek(DateTime date)
        {
            // DayOfWeek counts from Sunday as 0, so subtracting it moves back to Sunday. A
            // Wednesday (3) goes back 3 days, and a Sunday is returned unchanged.
            int numberOfDaysFromSunday = (int)date.DayOfWeek;

            if (numberOfDaysFromSunday == 0)
                return date;

            return date.AddDays(-numberOfDaysFromSunday);
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            // The as cast gives null for any other type, so source must be a
            // DateTimeConditionalFormat.
            DateTimeConditionalFormat src = source as DateTimeConditionalFormat;
            this._dateOperator = src._dateOperator;
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            // cellValue is tested only for null; the date itself comes from the worksheet row.
            if (cellValue == null)
                return ConditionMatchResult.NoMatch;

            DateTime cellValueDateTime;
            if (this.Worksheet.TryGetDateTimeFromCell(this.Worksheet.Rows[rowIndex], (short)columnIndex, out cellValueDateTime, false))
            {
                // Only the date part is compared, so any time of day on the matching day counts.
                DateTime dateValue = cellValueDateTime.Date;
                DateTime today = DateTime.Today.Date;
                bool meetsCriteria = false;

                switch (this.DateOperator)
                {
                    case FormatConditionTimePeriod.Today:
                        meetsCriteria = dateValue == today;
                        break;

                    case FormatConditionTimePeriod.Yesterday:
                        meetsCriteria = dateValue == today.AddDays(-1);
                        break;

                    case FormatConditionTimePeriod.Tomorrow:
                        meetsCriteria = dateValue == today.AddDays(1);
                        break;

                    case FormatConditionTimePeriod.LastSevenDays:
                        // Covers today and the six days before it. The day seven days back is
                        // excluded by the strict comparison.
                        meetsCriteria = (dateValue <= today) && (dateValue > today.AddDays(-7));
                        break;

                    case FormatConditionTimePeriod.ThisMonth:
                        // Matching the month alone is not enough; the year must match too.
                        meetsCriteria = dateValue.Month == today.Month && dateValue.Year == today.Year;
                        break;

                    case FormatConditionTimePeriod.NextMonth:
                        // AddMonths rolls across the year, so in December NextMonth is January of
                        // the following year.
                        DateTime nextMonth = today.AddMonths(1);
                        meetsCriteria = dateValue.Month == nextMonth.Month && dateValue.Year == nextMonth.Year;
                        break;

                    case FormatConditionTimePeriod.LastMonth:
                        DateTime lastMonth = today.AddMonths(-1);
                        meetsCriteria = (dateValue.Month == lastMonth.Month && dateValue.Year == lastMonth.Year);
                        break;

                    case FormatConditionTimePeriod.ThisWeek:
                    case FormatConditionTimePeriod.NextWeek:
                    case FormatConditionTimePeriod.LastWeek:
                        // The week window runs from a Sunday up to, but not including, the next
                        // Sunday. NextWeek and LastWeek shift that Sunday by seven days before the
                        // test, so LastWeek checks the seven days ending just before this week's
                        // Sunday.
                        DateTime firstDayOfWeek = DateTimeConditionalFormat.GetFirstDayOfWeek(today);

                        switch (this.DateOperator)
                        {
                            case FormatConditionTimePeriod.NextWeek:
                                firstDayOfWeek = firstDayOfWeek.AddDays(7);
                                break;

                            case FormatConditionTimePeriod.LastWeek:
                                firstDayOfWeek = firstDayOfWeek.AddDays(-7);
                                break;
                        }

                        // A date before the window's Sunday leaves meetsCriteria false.
                        if (dateValue >= firstDayOfWeek)
                        {
                            DateTime nextFirstDayOfWeek = firstDayOfWeek.AddDays(7);
                            meetsCriteria = dateValue < nextFirstDayOfWeek;
                        }
                        break;
                }

                // Any period not listed in the switch also ends up here and gives NoMatch.
                if (!meetsCriteria)
                    return ConditionMatchResult.NoMatch;
                else
                    return ConditionMatchResult.Match;
            }
            // A cell whose value the worksheet cannot read as a date never matches.
            return ConditionMatchResult.NoMatch;
        }
    }
}
