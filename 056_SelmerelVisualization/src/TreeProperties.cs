/*
 * Tree plot settings that accumulate a total per category key, plus layout options for category
 * depth, label rotation, bar orientation, stacking and labels inside. The minimum field count
 * depends on the aggregate: one for frequency, two for anything else. Zoom and axis labels are
 * switched off.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class TreeProperties : PlotPropertiesBase
    {
        public int DataIndex;

        public int LabelRotation = 0;

        public int CategoryDepth { get; set; } = 1;

        public bool HorizontalBars = false;

        public bool ShowLabelsInside;

        public bool StackedBars = false;

        /// <summary>
        /// Not serialized, so accumulated totals are lost when the settings are saved and reloaded.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, double> ValuePair = new Dictionary<string, double>();

        public TreeProperties()
        {
            Title = Localizable.Strings.Tree;
            plotType = PlotType.Tree;
        }

        public override bool SupportsAggregateType => true;

        public override bool CanAddMember => true;

        public override bool HasXLabels => false;

        public override bool HasYLabels => false;

        public override int MinimumRequiredFields
        {
            get
            {
                if (AggregateType != AggregateType.Frequency)
                    return 2;
                return 1;
            }
        }

        public override string MinimumRequiredFieldsMessage => Localizable.Messages.VisualizationNeedToMapAtleastOneCategory.Text;

        public override bool SupportsDataZoom => false;
        
        public string? SourceFileName { get; set; }
        
        public string? ContingencyType { get; set; }

        /// <summary>
        /// Repeated keys are summed: adding 2 and then 3 under the same key stores 5.
        /// </summary>
        public void AddKeyValuePair(string key, double value)
        {
            if (ValuePair.ContainsKey(key))
                ValuePair[key] += value;
            else
                ValuePair.Add(key, value);
        }
    }
}
