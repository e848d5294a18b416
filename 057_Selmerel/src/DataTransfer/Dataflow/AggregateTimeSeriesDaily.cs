/*
 * Release decides daily aggregation: it returns true when the next date, stepped by
 * DatasetFrequency, is the calendar day right after current, wrapping from the year's last day to
 * day 1.
 */
#nullable enable

using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class AggregateTimeSeriesDaily : AggregateTimeSeries
    {
        public AggregateTimeSeriesDaily(TimeSeriesAggregateType type, RecordObject record) : base(type, record)
        {
        }

        protected override bool Release(DateTime current)
        {
            var next  = current.GetNextDate(DatasetFrequency).DayOfYear;
            var isLeap = DateTime.IsLeapYear(current.Year) ?  366 : 365;
            // On the last day of a non-leap year, 365 % 365 + 1 gives 1, which matches the next
            // day.
            return next == current.DayOfYear % isLeap + 1;
        }
    }
}
