/*
 * Frequency polygon handler that uses the histogram data preparation as is, adding no overrides.
 */
namespace Selmerel.Transfer;

internal class PlotHandlerFrequencyPolygon : PlotHandlerHistogramDataPrep
{
    public PlotHandlerFrequencyPolygon()
    {
    }
}
