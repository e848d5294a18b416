/*
 * Writes the stacked-bar column names as the JavaScript array dimensions, each JavaScript-encoded
 * with null written as empty. Unless the aggregate is Frequency, the column at DataIndex is left
 * out and its name becomes DataFieldName; for example, names Region, Sales and Year with DataIndex
 * 1 give ["Region","Year",].
 */
using System.Text.Encodings.Web;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerStackedBarDataPrep : PlotHandlerBar
{
	public PlotHandlerStackedBarDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter) {}
	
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
			if(plotProperties.AggregateType == AggregateType.Frequency || i != fieldToIgnore)
			{
				htmlWriter.Write("\"" + JavaScriptEncoder.Default.Encode(value ?? string.Empty) + "\"" + ",");
			}
			i++;
		}
		htmlWriter.Write("];\n");
	}
}
