/*
 * Line charts keep the X-axis rules of AxisFieldLayoutVerifier without changes.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class LineLayoutVerifier : AxisFieldLayoutVerifier
{
    public LineLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }
}
