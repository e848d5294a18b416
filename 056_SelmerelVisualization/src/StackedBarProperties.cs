/*
 * Stacked bar settings on top of the bar settings, with legends on, a tiling switch, a model
 * comparison flag and a comparison metric name.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class StackedBarProperties : BarProperties
    {
        public string comparisonMetric { get; set; } = string.Empty;

        public StackedBarProperties()
        {
            Title = "StackedBar";
            plotType = PlotType.StackBar;
        }

        public bool Tiled { get; set; }

        public override bool SupportsLegends => true;

        /// <summary>
        /// Frequency needs two mapped fields; any other aggregate, such as Sum, raises the minimum
        /// to 3.
        /// </summary>
        public override int MinimumRequiredFields
        {
            get
            {
                if (AggregateType != AggregateType.Frequency)
                    return 3;
                return 2;
            }
        }

        public bool IsModelComparison { get; set; }

        public override string MinimumRequiredFieldsMessage => string.Format(
            Localizable.Messages.VisualizationNeedToMapAtleastP0Categories.Text, 2);
    }
}
