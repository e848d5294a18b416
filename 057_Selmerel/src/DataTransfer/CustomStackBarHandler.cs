/*
 * Plot handler for a custom stacked bar chart that turns the configured x-axis field index into
 * that layout field's name and stores it back on the plot properties.
 */
using Selmerel.Transfer;
using Selmerel.Visualization;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    class CustomStackBarHandler : PlotHandlerBase
    {
        public override bool ProcessAllFields => true; 

        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var props = (CustomStackBarProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            var xAxisIndex = props.XAxisIndex;

            props.XAxisFieldName = visualizationModel.Layout.Fields[xAxisIndex].Name;
        }
    }
}
