using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerRadar : PlotHandlerBase
    {
        private string previous = string.Empty;
        private int categoriesCount;
        public override bool ProcessAllFields => true;
        private bool notAllZeroes;
		public PlotHandlerRadar()
		{
		}

		public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var radarProperties = (RadarProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            int categoryIndex = radarProperties.CategoryIndex;
            string currentKey = obj[categoryIndex].ToString().UnEscapeString();

            if (!string.IsNullOrEmpty(previous) && !currentKey.Equals(previous))
            {
                WriteRecord(previous, radarProperties, writer);
            }

            var doubles = obj.Where((x, index) => index != categoryIndex).Select(x => double.Parse(x.ToString()));
            radarProperties.AddKeyValuePair(currentKey, doubles.ToList());
            previous = currentKey;
        }

        private void WriteRecord(string key, RadarProperties plotProperties, HTMLWriter writer)
        {
            var tuple = plotProperties.GetValuePair(key);
            double offset = tuple.Item1 * 1.1;
            writer.Write($"{{name: \"{HttpUtility.JavaScriptStringEncode(key)}\", max: {offset.ToString(CultureInfo.InvariantCulture)}, values:[{string.Join(",", tuple.Item2.Select(x => x.ToString(CultureInfo.InvariantCulture)))}]  }},\n");
            plotProperties.ValuePair.Clear();

            categoriesCount++;
            if (!notAllZeroes)
            {
                notAllZeroes = tuple.Item2.Select(x => x).Sum() != 0;
            }
        }

        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (RadarProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            int categoryIndex = plotProperties.CategoryIndex;
            int index = 0;

            foreach (var recordField in visualizationModel.Layout.Fields)
            {
                if (index != categoryIndex)
                {
                    ((ISupportsVisualization)visualizationModel).PlotProperties.Dimensions.Add(recordField.Name);
                }

                index++;
            }
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
            HTMLWriter htmlWriter)
        {
            var plotProperties = (RadarProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            WriteRecord(previous, plotProperties, htmlWriter);

            if (!notAllZeroes)
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }

            if (categoriesCount < 3)
            {
                throw new Exception(Localizable.Messages.VisualizationRadarChartInsufficientCategories.Text);
            }
        }

        public override void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
        {
            if (categoriesCount > 50)
            {
                throw new Exception(string.Format(Localizable.Messages.VisualizationCategoryLimitReached.Text,
                    50));
            }
        }
    }
}
