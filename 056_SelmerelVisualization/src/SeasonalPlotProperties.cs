/*
 * Seasonal plot settings: a data column position, a Y axis frequency that defaults to yearly, and
 * X tick labels; it needs two mapped fields and, unlike the base, accepts null values.
 */
using System;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Visualization
{
    [Serializable]
    public class SeasonalPlotProperties : PlotPropertiesBase
    {
        public int DataIndex;
        public TimeFrequency YAxisFrequency = TimeFrequency.Yearly;

        public SeasonalPlotProperties()
        {
            Title = "SeasonalPlot";
            plotType = PlotType.Seasonal;
        }

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;

        public override bool AllowsNull => true;

        public string[] Xticks { get; set; }
    }
}
