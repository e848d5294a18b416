/*
 * Release returns true when the next date, stepped by DatasetFrequency, falls in the calendar year
 * after current's; no modulo wrap is needed because year numbers keep rising.
 */
#nullable enable

using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class AggregateTimeSeriesYearly : AggregateTimeSeries
    {
        public AggregateTimeSeriesYearly(TimeSeriesAggregateType type, RecordObject record) : base(type, record)
        {
        }

        protected override bool Release(DateTime current) => current.GetNextDate(DatasetFrequency).Year == current.Year + 1;
    }
}
