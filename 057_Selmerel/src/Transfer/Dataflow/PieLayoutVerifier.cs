/*
 * Pie charts check their one data field through DataFieldLayoutVerifier unchanged.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class PieLayoutVerifier : DataFieldLayoutVerifier
{
    public PieLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }
}
