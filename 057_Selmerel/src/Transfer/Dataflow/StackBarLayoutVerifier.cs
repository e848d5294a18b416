/*
 * Stacked bar charts reuse the X-axis check of AxisFieldLayoutVerifier, so every non-axis field
 * must be numeric.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class StackBarLayoutVerifier : AxisFieldLayoutVerifier
{
    public StackBarLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }
}
