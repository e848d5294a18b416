/*
 * When dimensions are set, stores the name of the layout field at XAxisIndex on LineProperties as
 * the x-axis field name. All other handling is inherited.
 */
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
    internal class PlotHandlerLine : PlotHandlerBase
    {
        public override bool ProcessAllFields => true;

        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            LineProperties plotProperties = (LineProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            var xIndex = plotProperties.XAxisIndex;
            // XAxisIndex must be a valid index into the layout's fields.
            plotProperties.XAxisFieldName = visualizationModel.Layout.Fields[xIndex].Name;
        }
    }
}
