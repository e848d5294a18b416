/*
 * Release returns true when the next date, stepped by DatasetFrequency, falls in the quarter right
 * after current's; for quarter 4 the formula 4 % 4 + 1 gives 1.
 */
#nullable enable

using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class AggregateTimeSeriesQuarterly : AggregateTimeSeries
    {
        public AggregateTimeSeriesQuarterly(TimeSeriesAggregateType type, RecordObject record) : base(type, record)
        {
        }

        protected override bool Release(DateTime current) => current.GetNextDate(DatasetFrequency).Quarter() == current.Quarter() % 4 + 1;
        
    }
}
