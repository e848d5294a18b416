/*
 * Five smoothing methods, each tagged with a spaced EnumDescription text; values are implicit, so
 * SimpleMovingAverage is 0 and HoltWintersSmoothing is 4, and inserting a member above others
 * shifts their numbers.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SmoothingMethod
    {
        [EnumDescription("Simple Moving Average")]
        SimpleMovingAverage,
        
        [EnumDescription("Naive Forecast")]
        NaiveForecast,

        [EnumDescription("Single Exponential Smoothing")]
        SingleExponentialSmoothing,

        [EnumDescription("Double Exponential Smoothing")]
        DoubleExponentialSmoothing,

        [EnumDescription("Holt-Winters Smoothing")]
        HoltWintersSmoothing,
    }
}
