/*
 * Release returns true when the next date, stepped by DatasetFrequency, has a week-of-year exactly
 * one higher than current's, wrapping to week 1 after the year's last week.
 */
#nullable enable

using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class AggregateTimeSeriesWeekly : AggregateTimeSeries
    {
        public AggregateTimeSeriesWeekly(TimeSeriesAggregateType type, RecordObject record) : base(type, record)
        {
        }

        protected override bool Release(DateTime current)
        {
            var next  = current.GetNextDate(DatasetFrequency).GetWeekOfYear();
            // The week count starts at 52 and becomes 53 when the condition below holds.
            var isLeap  = 52;

            if (DateTime.IsLeapYear(current.Year) && current.StartOfYear().DayOfWeek == DayOfWeek.Wednesday ||
                current.StartOfYear().DayOfWeek == DayOfWeek.Thursday)
            {
                isLeap = 53;
            }
            
            // With 52 weeks, week 52 gives 52 % 52 + 1 = 1, so the next date must be in week 1.
            return next == current.GetWeekOfYear() % isLeap + 1;
        }
    }
}
