/*
 * Statistics for aggregating time series values, with Sum as the default value 0.
 */
namespace Selmerel.Core
{
    public enum TimeSeriesAggregateType
    {
        Sum,
        Mean,
        Median,
        Minimum,
        Maximum,
        Variance,
        StandardDeviation
    }
}
