/*
 * A histogram data preparation handler that adds no members of its own.
 */
namespace Selmerel.DataTransfer
{
    internal class PlotHandlerFrequencyPolygon : PlotHandlerHistogramDataPrep
    {
    }
}
