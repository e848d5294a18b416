/*
 * Holds heat map settings and collects the plotted values. AddValues keeps min and max in step
 * with the Values list. Values is marked XmlIgnore, so XmlSerializer leaves the list out, while
 * the public bound fields are still written.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class HeatMapProperties : PlotPropertiesBase, ISupportsDataLabels
    {
        [XmlIgnore]
        public List<double> Values = new List<double>();

        public int DataIndex;
        public bool HorizontalBars;
        public int LabelRotation;
        public bool StackedBars;
        public int Precision;
        public int CategoryDepth { get; set; } = 1;
        /// <summary>
        /// Max starts at the lowest double and min at the highest, so the first AddValues sets
        /// both. With no values added, min stays greater than max.
        /// </summary>
        public double max = double.MinValue;
        public double min = double.MaxValue;
        public bool ShowLabelsInside = true;

        public HeatMapProperties()
        {
            Title = "Heat Map";
            plotType = PlotType.HeatMap;
        }

        public override bool SupportsAggregateType => true;

        public override bool IsDecisionTree { get; set; } = false;
        public override bool CanAddMember => true;
        public override bool HasXLabels => false;
        public override bool HasYLabels => false;
        /// <summary>
        /// Nulls are accepted only when the map is a decision-tree view.
        /// </summary>
        public override bool AllowsNull => IsDecisionTree;

        public override int MinimumRequiredFields
        {
            get
            {
                // Only Frequency gets by with one field. Every other type, Time included, needs
                // two here, unlike BarProperties.
                if (AggregateType is AggregateType.Frequency)
                    return 1;
                return 2;
            }
        }

        public override string MinimumRequiredFieldsMessage =>Localizable.Messages.VisualizationNeedToMapAtleastOneCategory.Text;
        
        public override bool SupportsDataZoom => false;
        public bool ShowDataLabels => (ShowLabelsInside);

        /// <summary>
        /// For example, adding 3 and then 7 leaves min at 3 and max at 7. A NaN fails both
        /// comparisons, so it is stored in Values but leaves the bounds unchanged.
        /// </summary>
        public void AddValues(double value)
        {
            if (value < min)
                min = value;

            if (value > max)
                max = value;

            this.Values.Add(value);
        }
    }
}
