/*
 * Handles autocorrelation plots. Each row's first column is written as a comma-terminated data
 * item and widens the plot's Min and Max. After all input, the significance bound is computed from
 * the RecordCount already held in the plot properties.
 */
using System;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

internal class PlotHandlerAutocorrelationPlot : PlotHandlerBase
{
    public PlotHandlerAutocorrelationPlot()
    {

    }
    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel,
        HTMLWriter writer)
    {
        var plotProperties = (AutocorrelationPlotProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        var data = obj[0];
        writer.Write($"{data},");
        SetMinMaxForIndex(plotProperties, obj, 0);
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = (AutocorrelationPlotProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        var recordCount = plotProperties.RecordCount;
        // The bound is 1.96 divided by the square root of the record count: 100 records give
        // 0.196, and a count of 0 gives positive infinity.
        plotProperties.Significance = 1.96 / Math.Sqrt(recordCount);
    }
}
