/*
 * A tree-dataset handler that processes all fields unless the aggregate type is Range; with null
 * properties it also processes all fields.
 */
using Selmerel.Visualization;
using System;

namespace Selmerel.Transfer;

public class PlotHandlerBar : PlotHandlerTreeDataset
{
    public override bool ProcessAllFields => this.PlotProperties?.AggregateType != AggregateType.Range;

    public PlotHandlerBar(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
    {
        
    }
}
