/*
 * Writes each record's first cell as a comma-terminated value and widens Min/Max with it; after
 * input it sets Significance from the record count.
 */
using System;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

internal class PlotHandlerAutocorrelationPlot : PlotHandlerBase
{
    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = (AutocorrelationPlotProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        
        var dataIndex = obj[0];

        writer.Write($"{dataIndex},");
        
        SetMinMaxForIndex(plotProperties, obj, 0);
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = (AutocorrelationPlotProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        int recordsCount = plotProperties.RecordCount;
        // 100 records give 1.96 / 10 = 0.196; a RecordCount of 0 divides by zero and gives
        // positive infinity.
        plotProperties.Significance = 1.96 / Math.Sqrt(recordsCount);
    }
}
