/*
 * Holds pie chart settings on top of PiePropertiesBase. The number of fields required depends on
 * the aggregate type. Negative values are reported as unsupported.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class PieProperties : PiePropertiesBase, ISupportsTreeDataset, ISupportsDataField
    {
        public string DataFieldName { get; set; } = string.Empty;

        public PieProperties()
        {
            Title = "Pie";
            plotType = PlotType.Pie;
        }

        public override bool SupportsAggregateType => true;

        public override int MinimumRequiredFields
        {
            get
            {
                // Frequency needs one field, since counts are the values. Every other type, Time
                // included, needs two.
                if (AggregateType is AggregateType.Frequency)
                    return 1;

                return 2;
            }
        }

        public override string MinimumRequiredFieldsMessage =>Localizable.Messages.VisualizationNeedToMapAtleastOneCategory.Text;

        public int LegendsTop { get; set; }
        public PieType PieType { get; set; }
        public int DataIndex { get; set; }
        /// <summary>
        /// Reports false, whereas BarProperties reports true.
        /// </summary>
        public bool SupportsNegatives => false;
    }
}
