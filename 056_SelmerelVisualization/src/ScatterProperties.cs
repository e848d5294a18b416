/*
 * Scatter plot settings built on the category properties: mapped field names and column positions
 * for X, Y, an optional category and an optional circle size, plus symbol, trend line and minimum
 * tracking. Sorting and legends follow IncludeCategories, so both switch on only when a category
 * field is used. ScatterWithLineProperties reuses all of this and only changes the title and plot
 * type.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class ScatterProperties : CategoricalPlotProperties, ISupportsTrendLine
    {
        public ScatterProperties()
        {
            Title = "Scatter";
            plotType = PlotType.Scatter;
        }

        public override bool SupportsInverted => false;

        public override bool NeedsSorting => IncludeCategories;

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedXAxisAndYAxisFields.Text;

        public override bool SupportsLegends => IncludeCategories;
        public override bool SupportsScaling => true;
        public string XAxisFieldName { get; set; } = string.Empty;
        /// <summary>
        /// The default positions place X at 0, Y at 1, the category at 2 and the circle size at 3.
        /// </summary>
        public int XAxisIndex { get; set; } = 0;
        public string YAxisFieldName { get; set; } = string.Empty;
        public int YAxisIndex { get; set; } = 1;
        public string CategoryFieldName { get; set; } = string.Empty;
        public int CategoryIndex { get; set; } = 2;
        public string CircleSizeFieldName { get; set; } = string.Empty;
        public int CircleSizeIndex { get; set; } = 3;

        public bool IncludeSize { get; set; } = false;
        public bool IncludeCategories { get; set; } = false;

        public PlotSymbol PlotSymbol { get; set; }
        public TrendLineType TrendLineType { get; set; }

        /// <summary>
        /// Both start at the largest double, so any finite coordinate is no larger.
        /// </summary>
        public double MinX { get; set; } = double.MaxValue;
        public double MinY { get; set; } = double.MaxValue;
        public bool ShowTrendLine { get; set; } = false;
    }

    [Serializable]
    public class ScatterWithLineProperties : ScatterProperties, ISupportsTrendLine
    {
        public ScatterWithLineProperties()
        {
            Title = "ScatterWithLine";
            plotType = PlotType.ScatterWithLine;
        }
    }
}
