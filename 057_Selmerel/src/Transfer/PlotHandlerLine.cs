/*
 * Line plots process every field, and SetDimensions copies the name of the layout field at the
 * X-axis index into the line properties.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

class PlotHandlerLine : PlotHandlerBase
{
    public override bool ProcessAllFields => true;


    public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as LineProperties;
        int XaxisIndex = plotProperties.XAxisIndex;

        plotProperties.XAxisFieldName = visualizationModel.Layout.Fields[XaxisIndex].Name;
    }
}
