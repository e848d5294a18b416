/*
 * Two null-handling modes with fixed values, NonTimeSeries 0 and TimeSeries 1.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum TimeSeriesNullMethodType
    {
        NonTimeSeries = 0,
        TimeSeries = 1,
    }
}
