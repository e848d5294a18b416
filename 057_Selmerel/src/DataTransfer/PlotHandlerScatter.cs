/*
 * Resolves the scatter plot's axis names: the X and Y axis indices held in the scatter properties
 * select fields of the model's layout, and those fields' names are stored back on the same
 * properties.
 */
using Selmerel.Visualization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerScatter : PlotHandlerBase
	{
		public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
		{
			var plotProperties = (ScatterProperties)((ISupportsVisualization)visualizationModel).PlotProperties;

			var xIndex = plotProperties.XAxisIndex;
			var yIndex = plotProperties.YAxisIndex;

			plotProperties.XAxisFieldName = visualizationModel.Layout.Fields[xIndex].Name;
			plotProperties.YAxisFieldName = visualizationModel.Layout.Fields[yIndex].Name;
		}
	}
}
