/*
 * Prepares bar-chart data for the generated HTML page. When input ends, it builds the category
 * tree through the inherited builder and aggregator. It then writes the column names as a
 * JavaScript array, leaving out the measured column unless the chart counts frequencies.
 */
using System.Text.Encodings.Web;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerBarDataPrep : PlotHandlerBar
{
	public PlotHandlerBarDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter) {}

	public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
	{
		var plotProperties = (BarProperties)visualizationModel.PlotProperties;
		HandlerOperations.CheckAllZeroValues(visualizationModel);
		
		// Allows up to 10000 categories per level; if a level goes beyond that, Execute throws
		// CategoryLevelLimitException, which is replaced by a localized limit message.
		TreeDateSetBuilder.CategoriesLimit = 10000;
		// The tree depth comes from the layout and is set before Execute builds the tree.
		TreeDateSetBuilder.SetTreeDepth(visualizationModel.Layout);
		try
		{
			TreeDateSetBuilder.Execute(PlotAggregator);
		}
		catch (CategoryLevelLimitException ex)
		{
			var index = ex.Index;
			if (plotProperties.AggregateType != AggregateType.Frequency && plotProperties.DataIndex <= index)
			{
				index++;
			}
			throw new CategoryLevelLimitException(Localization.Localizable.Messages.VisualizationCategoryLimitFieldP0Level.Text, 0);
		}
	}
	
	public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] c2)
	{
		var plotProperties = (BarProperties)visualizationModel.PlotProperties;
		int fieldToIgnore = plotProperties.DataIndex;
		if (plotProperties.AggregateType != AggregateType.Frequency)
		{
			plotProperties.DataFieldName = c2[fieldToIgnore];
		}
		htmlWriter.Write("const dimensions = [");

		var i = 0;
		foreach (string value in c2)
		{
			string sanitizedValue = JavaScriptEncoder.Default.Encode(value ?? string.Empty);
			if(plotProperties.AggregateType == AggregateType.Frequency || i != fieldToIgnore)
			{
				htmlWriter.Write("\"" + sanitizedValue + "\"" + ",");
			}
			i++;
		}
		htmlWriter.Write("];\n");
	}
}
