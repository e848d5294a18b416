/*
 * Seventeen null-filling choices with implicit values, Mean as 0 through Zero as 16, and no
 * description attributes.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum TimeSeriesNullType
    {
        Mean,
        Median,
        Mode,
        Random,
        LOCF,
        NOCB,
        LinearInterpolation,
        SplineInterpolation,
        Contiguous,
        Constant,
        Copy,
        Cubic,
        Index,
        Nearest,
        Time,
        Values,
        Zero
    }
}
