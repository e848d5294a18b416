/*
 * Prepares pie-chart data. SetDimensions writes the category names as the JavaScript array
 * dimensions2, and from which of the healthy, missing or other names appeared, it sets how far
 * from the top the legend is placed.
 */
using System.Text.Encodings.Web;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerPieDataPrep : PlotHandlerPie
{
	public PlotHandlerPieDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter) {}

	public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] c2)
	{
		var plotProperties = (PieProperties)visualizationModel.PlotProperties;
		int fieldToIgnore = plotProperties.DataIndex;
		htmlWriter.Write("const dimensions2 = [");
		var i = 0;
		foreach (string value in c2)
		{
			if(plotProperties.AggregateType == AggregateType.Frequency || i != fieldToIgnore)
			{
				htmlWriter.Write("\"" + JavaScriptEncoder.Default.Encode(value ?? string.Empty) + "\"" + ",");
			}

			// Every name sets a flag, including the one left out of the array; any name other than
			// the two fixed ones counts as invalid.
			if (value == "Healthy Data")
				healthy = true;
			else if (value == "Missing Data")
				missing = true;
			else
				invalid = true;

			if (i == c2.Length-1)
			{
				
				// All three kinds give 30, any two give 35 and one kind gives 40; with an empty
				// array, LegendsTop is left unchanged.
				if (healthy && missing && invalid)
					plotProperties.LegendsTop = 30;
				else if ((healthy && missing) || (missing && invalid) || (healthy && invalid))
					plotProperties.LegendsTop = 35;
				else
					plotProperties.LegendsTop = 40;
			}
			i++;
		}
		
		htmlWriter.Write("];\n");
		
	}
	
	public override void AddEmptyHealthyCategory(DataflowItemDataVisualization visualizationModel, HTMLWriter writer)
	{
		writer.Write(Strings.PCategoryHealthyDataData0ParentnullSubcategory);
	}
	
	bool healthy = false;
	bool invalid = false;
	bool missing = false;
}
