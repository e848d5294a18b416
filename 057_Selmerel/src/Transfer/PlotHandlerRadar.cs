using System;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

class PlotHandlerRadar : PlotHandlerBase
{
	private string previous = string.Empty;
	private int categoriesCount;
	private bool notAllZeroes;
	public override bool ProcessAllFields => true;

	public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
	{
		var plotProperties = visualizationModel.PlotProperties as RadarProperties;

		int categoryIndex = plotProperties.CategoryIndex;

		string consolidatorCategory = obj[categoryIndex].ToString().UnEscapeString();

		if (!string.IsNullOrEmpty(previous) && !consolidatorCategory.Equals(previous))
		{
			WriteRecord(previous, plotProperties, writer);
		}

		var values = obj.Where((_, index) => index != categoryIndex).Select(x => double.Parse(x.ToString()));

		plotProperties.AddKeyValuePair(consolidatorCategory, values.ToList());

		previous = consolidatorCategory;
	}

	private void WriteRecord(string key, RadarProperties plotProperties, HTMLWriter writer)
	{
		var value = plotProperties.GetValuePair(key);

		var maxVal = value.Item1 * 1.1;                //1.1 Multi.Fctr.

		writer.Write($"{{name: \"{JavaScriptEncoder.Default.Encode(key)}\", max: {maxVal.ToString(CultureInfo.InvariantCulture)}, values:[{string.Join(",",value.Item2.Select(x => x.ToString(CultureInfo.InvariantCulture)))}]  }},\n");
		plotProperties.ValuePair.Clear();

		categoriesCount++;
		if (!notAllZeroes)
			notAllZeroes = value.Item2.Select(x => x).Sum() != 0;
	}
	
	
	public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
	{
		var plotProperties = visualizationModel.PlotProperties as RadarProperties;

		int categoryIndex = plotProperties.CategoryIndex;
		int counter = 0;

		foreach (RecordField field in visualizationModel.Layout.Fields)
		{
			if (counter != categoryIndex)
			{
				visualizationModel.PlotProperties.Dimensions.Add(field.Name);
			}

			counter++;
		}
	}

	public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
	{
		var plotProperties = visualizationModel.PlotProperties as RadarProperties;

		WriteRecord(previous, plotProperties, htmlWriter);


		if (!notAllZeroes)
			throw new Exception(Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);

		if (categoriesCount < 3)
		{
			throw new Exception(Messages.VisualizationRadarChartInsufficientCategories.Text);
		}
	}

	public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
	{
		// radar does not throw exception here 
	}
}
