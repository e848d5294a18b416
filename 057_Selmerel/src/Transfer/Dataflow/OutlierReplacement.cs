/*
 * Two time-series outlier replacement choices, neither with a description label.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum OutlierReplacement
    {
        TimeSeriesOutlier,
        TimeSeriesClean
    }
}
