/*
 * Time variable settings: a presence flag, the index Tindex, the source frequency, and the target
 * frequency and method used for aggregation.
 */
namespace Selmerel.Core
{
    public interface INeedsTimeSeriesVariable
    {
        bool HasTimeVariable { get; set; }
        int Tindex { get; set; }
        TimeFrequency TimeFrequencyType { get; set; }
        TimeFrequency AggregateFrequencyType { get; set; }
        TimeSeriesAggregateType AggregateType { get; set; }
    }
}
