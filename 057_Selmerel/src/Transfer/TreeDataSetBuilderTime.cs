/*
 * Turns date-keyed counts into a one-level time histogram before handing it to the base tree
 * writer. Execute finds the earliest and latest key dates, derives a bin count from the number of
 * keys and a time frequency from the span, and builds axis ticks. It then replaces ValuePair with
 * one summed entry per tick interval and calls base.Execute. The private fields carry the date
 * range and frequency between these steps, and each Execute call recomputes them.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using static Selmerel.Core.ArrayExtensionMethods;
using static Selmerel.Localization.Localizable;
using TimeInterval = Selmerel.Visualization.TimeInterval;

namespace Selmerel.Transfer;

public class TreeDataSetBuilderTime : TreeDataSetBuilderBase
{
    private DateTime _CurrentMax;
    private DateTime _CurrentMin;
    private TimeFrequency _TimeFrequency;

    public TreeDataSetBuilderTime(HTMLWriter writer) : base(writer) { }
    public override AggregateType AggregateType => AggregateType.Time;

    public override void SetTreeDepth(BaseLayout layout)
    {
        CategoryDepth = 1;
    }

    public override void Execute(PlotAggregator plotAggregator)
    {
        var valuePair = plotAggregator.ValuePair;
        // Seeding min and max from the first key needs at least one key; an empty dictionary
        // yields null, and calling Replace on it throws.
        _CurrentMin = _CurrentMax = Convert
            .ToDateTime(valuePair.Keys.FirstOrDefault().Replace("#,#", ","));
        valuePair.Keys.Select(x => x).ForEach(date => GetMinimum(Convert.ToDateTime(date.Replace("#,#", ","))));
        valuePair.Keys.Select(x => x).ForEach(date => GetMaximum(Convert.ToDateTime(date.Replace("#,#", ","))));

        // The bin count depends only on how many keys there are.
        var countOfOptimalBins = GetOptimalBins(plotAggregator.ValuePair.Count);
        var intervalInfo = GetTimeIntervalInfo(countOfOptimalBins);
        var axisTicks = CreateAxisTicks(intervalInfo);

        plotAggregator.ValuePair = GetAggregatedValuePair(axisTicks, intervalInfo, valuePair);
        base.Execute(plotAggregator);
    }
    private void GetMinimum(DateTime date)
    {
        // Built from ticks alone, so the result's DateTimeKind is not kept.
        _CurrentMin = new DateTime(Math.Min(_CurrentMin.Ticks, date.Ticks));
    }

    private void GetMaximum(DateTime date)
    {
        _CurrentMax = new DateTime(Math.Max(_CurrentMax.Ticks, date.Ticks));
    }

    private int GetOptimalBins(int count)
    {
        var histogramPropertiesInfo = new HistogramProperties();
        return histogramPropertiesInfo.CalculateBins(count);
    }

    private List<DateTime> CreateAxisTicks(TimeInterval intervalInfo)
    {
        var intervals = new List<DateTime>();
        DateTime GetLastInterval()
        {
            return intervals.LastOrDefault();
        }

        // Keeps every Width-th range start as a tick, so a width above one merges ranges into
        // wider bins.
        for (var index = 0; index < intervalInfo.RangeCount; index += intervalInfo.Width)
        {
            var date = intervalInfo.Ranges.ToArray().GetAt(index);
            intervals.Add(date);
        }

        // Closing tick one frequency step past the last start, so the last bin has an upper bound.
        intervals.Add(GetLastInterval().GetNextDate(_TimeFrequency));

        return intervals;
    }

    private Dictionary<string, ValuePairInfo> GetAggregatedValuePair(IReadOnlyList<DateTime> intervals, TimeInterval intervalInfo, Dictionary<string, ValuePairInfo> valuePair)
    {
        var aggregatedValuePair = new Dictionary<string, ValuePairInfo>();
        // Starts at 1, so each pass counts the keys from the previous upper bound up to
        // intervals[i]; e.g. ticks Jan 1, Feb 1 and Mar 1 give two entries, keyed by the Feb 1 and
        // Mar 1 tick strings.
        for (var i = 1; i < intervals.Count; i++)
        {
            intervalInfo.UpperBound = intervals[i];
            var sum = valuePair
                .Where(x => IsWithinInterval(intervalInfo, x))
                .Select(x => int.Parse(x.Value.Data.ToString()))
                .Sum();

            aggregatedValuePair.Add(intervals[i].ToString(), new ValuePairInfo(sum));
            intervalInfo.LowerBound = intervalInfo.UpperBound;
        }

        return aggregatedValuePair;
    }

    static internal bool IsWithinInterval(TimeInterval intervalInfo, KeyValuePair<string, ValuePairInfo> x)
    {
        // Keys that fail to parse belong to no bin. The comma token is replaced before parsing.
        if (DateTime.TryParse(x.Key.Replace(CommaPlaceholder, ","), out var date))
        {
            // Half-open: a date equal to the upper bound falls into the next bin.
            return date >= intervalInfo.LowerBound && date < intervalInfo.UpperBound;
        }

        return false;
    }

    private TimeInterval GetTimeIntervalInfo(int bins)
    {
        var intervalInfo = new TimeInterval(bins, GetDateRanges(), _CurrentMin);
        return intervalInfo;
    }

    /// <summary>
    /// Being an iterator, it sets _TimeFrequency and throws on a None span only when the sequence
    /// is first enumerated, not when GetDateRanges is called.
    /// </summary>
    private IEnumerable<DateTime> GetDateRanges()
    {
        _TimeFrequency = GetFrequency();
        if (_TimeFrequency == TimeFrequency.None)
            throw new CPException(Messages.TimeSeriesFrequencyRangeIsNotSufficient.Text);

        foreach (var range in PlotHelper.GetRanges(_TimeFrequency, _CurrentMax, _CurrentMin))
        {
            yield return range;
        }
    }
    private TimeFrequency GetFrequency()
    {
        var timespan = _CurrentMax - _CurrentMin;
        return timespan.GetFrequencyNonSequential();
    }
}
