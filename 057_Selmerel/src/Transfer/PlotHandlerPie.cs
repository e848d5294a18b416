/*
 * Pie plots reuse PlotHandlerTreeDataset unchanged, except that they process every field.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerPie : PlotHandlerTreeDataset
{
    public PlotHandlerPie(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties,
        htmlWriter)
    {
    }

    public override bool ProcessAllFields => true;
}
