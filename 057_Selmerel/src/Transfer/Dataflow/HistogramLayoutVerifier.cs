/*
 * Histograms use DataFieldLayoutVerifier as is, with one data field that must be numeric.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class HistogramLayoutVerifier : DataFieldLayoutVerifier
{
    public HistogramLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }
}
