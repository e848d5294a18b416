/*
 * Groups date-keyed aggregator values into time bins before the base tree builder runs. Execute
 * scans the keys for the earliest and latest dates and sizes the bin count from the number of
 * entries. It spreads the span into fine-grained dates through PlotHelper.GetRanges, takes every
 * Width-th date as an axis tick, and replaces ValuePair with integer sums per bin, each keyed by
 * the bin's upper tick. _CurrentMin, _CurrentMax and _TimeFrequency carry state from step to step,
 * so the steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;
using Selmerel.DataTransfer.Dataflow;
using TimeInterval = Selmerel.Visualization.TimeInterval;
using static Selmerel.Core.ArrayExtensionMethods;

namespace Selmerel.DataTransfer
{
    public class TreeDataSetBuilderTime : TreeDataSetBuilderBase
    {
        private TimeFrequency _TimeFrequency;
        private DateTime _CurrentMin;
        private DateTime _CurrentMax;

        public override AggregateType AggregateType => AggregateType.Time;

        public TreeDataSetBuilderTime(HTMLWriter writer) : base(writer)
        {
        }

        public override void SetTreeDepth(BaseLayout layout)
        {
            // The layout is ignored, because the binned output is always one category level deep.
            CategoryDepth = 1;
        }

        public override void Execute(PlotAggregator plotAggregator)
        {
            var valuePair = plotAggregator.ValuePair;
            // Both bounds start at the first key, and the scans below only move them outward. With
            // no keys, Convert.ToDateTime of a null string gives DateTime.MinValue.
            _CurrentMin = _CurrentMax = Convert.ToDateTime(valuePair.Keys.FirstOrDefault());

            valuePair.Keys.Select(x => x).ForEach(date => GetMinimum(Convert.ToDateTime(date)));
            valuePair.Keys.Select(x => x).ForEach(date => GetMaximum(Convert.ToDateTime(date)));

            var bins = GetOptimalBins(valuePair.Count);
            var intervalInfo = GetTimeIntervalInfo(bins);
            var xTicks = CreateAxisTicks(intervalInfo);
            // The binned dictionary replaces the raw values before base.Execute sees them.
            plotAggregator.ValuePair = GetAggregatedValuePair(xTicks, intervalInfo, valuePair);

            base.Execute(plotAggregator);
        }

        private void GetMinimum(DateTime date)
        {
            _CurrentMin = new DateTime(Math.Min(_CurrentMin.Ticks, date.Ticks));
        }

        private void GetMaximum(DateTime date)
        {
            _CurrentMax = new DateTime(Math.Max(_CurrentMax.Ticks, date.Ticks));
        }

        private int GetOptimalBins(int count)
        {
            return new HistogramProperties().CalculateBins(count);
        }

        /// <summary>
        /// One extra tick Width frequency steps past the last one is appended, so the final bin has an
        /// upper edge and the last dates fall inside it.
        /// </summary>
        private List<DateTime> CreateAxisTicks(TimeInterval intervalInfo)
        {
            var intervals = new List<DateTime>();
            DateTime GetLastInterval() => intervals.LastOrDefault();

            // Example: 10 range dates with Width 3 give ticks at indexes 0, 3, 6 and 9, and the
            // closing tick is date 9 moved forward three frequency steps.
            for (int i = 0; i < intervalInfo.RangeCount; i += intervalInfo.Width)
            {
                DateTime interval = intervalInfo.Ranges.ToArray().GetAt(i);

                intervals.Add(interval);
            }

            DateTime closing = GetLastInterval();
            for (int s = 0; s < intervalInfo.Width; s++)
            {
                closing = closing.GetNextDate(_TimeFrequency);
            }

            intervals.Add(closing);

            return intervals;
        }

        private Dictionary<string, ValuePairInfo> GetAggregatedValuePair(IReadOnlyList<DateTime> intervals,
            TimeInterval intervalInfo, Dictionary<string, ValuePairInfo> valuePair)
        {
            var newData = new Dictionary<string, ValuePairInfo>();

            bool IsBetweenDateRange(KeyValuePair<string, ValuePairInfo> x)
                => DateTime.TryParse(x.Key, out var date) && date >= intervalInfo.LowerBound && date < intervalInfo.UpperBound;

            // Each pair of adjacent ticks forms a half-open bin [LowerBound, UpperBound), and the
            // first bin starts at whatever LowerBound intervalInfo holds on entry. Each pass
            // rescans every entry and skips keys that do not parse as dates. Ticks t0, t1 and t2
            // give two entries, keyed t1 and t2. Data values must read as integers, or int.Parse
            // throws.
            for (int i = 1; i < intervals.Count; i++)
            {
                intervalInfo.UpperBound = intervals[i];

                int sum = valuePair
                    .Where(IsBetweenDateRange)
                    .Select(x => int.Parse(x.Value.Data.ToString()))
                    .Sum();

                newData.Add(intervals[i].ToString(), new ValuePairInfo(sum));

                intervalInfo.LowerBound = intervalInfo.UpperBound;
            }

            return newData;
        }


        private TimeInterval GetTimeIntervalInfo(int bins)
        {
            return new TimeInterval(bins, GetDateRanges(), _CurrentMin, null);
        }

        private IEnumerable<DateTime> GetDateRanges()
        {
            // GetDateRanges is an iterator, so this assignment and the None check run only when
            // the sequence is enumerated, not when GetTimeIntervalInfo passes it on. The exception
            // is raised at that later point.
            _TimeFrequency = GetFrequency();

            if (_TimeFrequency == TimeFrequency.None)
            {
                throw new CPException(Localizable.Messages.TimeSeriesFrequencyRangeIsNotSufficient.Text);
            }


            foreach (DateTime d in PlotHelper.GetRanges(_TimeFrequency, _CurrentMax, _CurrentMin))
            {
                yield return d;
            }
        }

        private TimeFrequency GetFrequency()
        {
            return (_CurrentMax - _CurrentMin).GetFrequencyNonSequential();
        }
    }
}
