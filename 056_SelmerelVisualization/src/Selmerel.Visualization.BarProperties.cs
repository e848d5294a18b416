/*
 * Holds the settings for a bar chart. The constructor sets the title and the plot type. The number
 * of fields the chart needs depends on the aggregate type. Bars can be horizontal, labels can be
 * placed inside and rotated, and negative values are reported as supported. DataFieldName and
 * DataIndex are the data-field selection.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class BarProperties : PlotPropertiesBase, ISupportsDataLabels, ISupportsTreeDataset, ISupportsBarChart,
        ISupportsDataField
    {
        public string DataFieldName { get; set; } = string.Empty;

        public BarProperties()
        {
            Title = "Bar";
            plotType = PlotType.Bar;
        }

        public override bool SupportsZoomScaling => false;

        public override bool SupportsAggregateType => true;

        public override int MinimumRequiredFields
        {
            get
            {
                // Time and Frequency need only one mapped field, because the aggregate produces
                // the values. Any other type, such as Sum, also needs a value field, which makes
                // two.
                if (AggregateType is AggregateType.Time or AggregateType.Frequency)
                    return 1;

                return 2;
            }
        }

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedToMapAtleastOneCategory.Text;

        public bool HorizontalBars { get; set; }
        public bool ShowLabelsInside { get; set; }
        public int LabelRotation { get; set; }
        /// <summary>
        /// Data labels count as shown exactly when ShowLabelsInside is set. There is no separate
        /// switch for them.
        /// </summary>
        public bool ShowDataLabels => (ShowLabelsInside);
        public int DataIndex { get; set; }
        public bool SupportsNegatives => true;
    }
}
