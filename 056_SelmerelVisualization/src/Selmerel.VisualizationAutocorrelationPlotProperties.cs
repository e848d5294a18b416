/*
 * Holds autocorrelation plot settings. Centering around the mean is on by default, and the maximum
 * lag defaults to 1. The plot needs two mapped fields, needs script processing, and has no axis
 * labels.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    public class AutocorrelationPlotProperties : PlotPropertiesBase
    {
        /// <summary>
        /// Public fields rather than properties, with centering on and one lag by default.
        /// </summary>
        public bool IsCenteredAroundMean = true;
        public int MaximumLags = 1;
        public double Significance;
        public AutocorrelationType AutocorrelationType;
        public int DataIndex;

        public AutocorrelationPlotProperties()
        {
            Title = "AutocorrelationPlot";
            plotType = PlotType.Autocorrelation;
        }

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage => Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;

        /// <summary>
        /// Reports true, unlike the false default in ModelInfoPropertiesBase.
        /// </summary>
        public override bool NeedsScriptProcessing => true;
        public override bool HasXLabels => false;
        public override bool HasYLabels => false;
    }
}
