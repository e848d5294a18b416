/*
 * Holds the settings for a pie chart with inner and outer rings. The inner ring defaults to data
 * index 0 and the outer ring to index 1, with a doughnut outer chart. The chart needs three mapped
 * fields.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class NestedPieProperties : PiePropertiesBase, ISupportsMultiTreeDataset
    {
        public int InnerDataIndex { get; set; }
        public string InnerGraphLabel { get; set; } = string.Empty;
        public string OuterGraphLabel { get; set; } = string.Empty;
        public int OuterDataIndex { get; set; } = 1;
        public PieType OuterChartType { get; set; } = PieType.Doughnut;

        public NestedPieProperties()
        {
            Title = "NestedPie";
            plotType = PlotType.NestedPie;
        }

        public override int MinimumRequiredFields => 3;

        public int CategoryDepth { get; set;}
    }
}
