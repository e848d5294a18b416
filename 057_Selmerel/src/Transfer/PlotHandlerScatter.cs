/*
 * SetDimensions looks up the layout fields at the scatter properties' X and Y axis indices and
 * stores their names as the axis field names.
 */
using Selmerel.Visualization;
namespace Selmerel.Transfer;

public class PlotHandlerScatter : PlotHandlerBase
{
    public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as ScatterProperties;
        int XaxisIndex = plotProperties.XAxisIndex;
        int YaxisIndex = plotProperties.YAxisIndex;

        plotProperties.XAxisFieldName = visualizationModel.Layout.Fields[XaxisIndex].Name;
        plotProperties.YAxisFieldName = visualizationModel.Layout.Fields[YaxisIndex].Name;
    }
}
