/*
 * Radar plot settings that keep a running series per key, each stored with its maximum.
 * AddKeyValuePair adds a new list element-wise into an existing one and recomputes the maximum;
 * GetValuePair reads an entry back and throws if the key is absent. At least two mapped fields are
 * required, and zoom, inversion and axis labels are switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class RadarProperties : PlotPropertiesBase
    {
        public int CategoryIndex;


        public bool IncludeArea;
        public decimal Opacity = (decimal) 0.1;


        /// <summary>
        /// Kept out of XML, so the accumulated series are not saved with the settings.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, (double max, List<double> values)> ValuePair = new();

        public RadarProperties()
        {
            Title = "Radar";
            plotType = PlotType.Radar;
        }

        public override bool SupportsDataZoom => false;

        public override bool SupportsInverted => false;

        public override bool CanAddMember => true;

        public override bool HasXLabels => false;

        public override bool HasYLabels => false;

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;

        public override bool NeedsSorting => true;

        public void AddKeyValuePair(string key, List<double> values)
        {
            if (ValuePair.ContainsKey(key))
            {
                // Zip stops at the shorter list, so adding [1, 2, 3] to a stored [4, 5] gives [5,
                // 7] with maximum 7, and the extra value is dropped.
                var sum = ValuePair[key].values.Zip(values, (x, y) => x + y);
                ValuePair[key] = (sum.Max(), sum.ToList());
            }
            else
            {
                // The caller's list is stored by reference, and values.Max() throws on an empty
                // list.
                ValuePair.Add(key, (values.Max(), values));
            }
        }

        public (double max, List<double>) GetValuePair(string key)
        {
            return ValuePair[key];
        }
    }
}
