/*
 * Release returns true when the next date, stepped by DatasetFrequency, falls in the calendar
 * month right after current's; December wraps to January through 12 % 12 + 1 = 1.
 */
#nullable enable

using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class AggregateTimeSeriesMonthly : AggregateTimeSeries
    {
        public AggregateTimeSeriesMonthly(TimeSeriesAggregateType type, RecordObject record) : base(type, record)
        {
        }

        protected override bool Release(DateTime current) => current.GetNextDate(DatasetFrequency).Month == current.Month % 12 + 1; 
    }
}
