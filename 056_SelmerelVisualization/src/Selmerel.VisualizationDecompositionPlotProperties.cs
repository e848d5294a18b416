/*
 * Holds decomposition plot settings: the data index and the DecompositionType. The plot needs two
 * mapped fields and needs script processing. Axis labels and data zoom are reported as
 * unsupported.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Public fields hold the chosen data column and decomposition method.
    /// </summary>
    [Serializable]
    public class DecompositionPlotProperties : PlotPropertiesBase
    {
        public int DataIndex;
        public DecompositionType DecompositionType;

        public DecompositionPlotProperties()
        {
            Title = "DecompositionPlot";
            plotType = PlotType.Decomposition;
        }

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage => Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;

        public override bool NeedsScriptProcessing => true;
        public override bool HasXLabels => false;
        public override bool HasYLabels => false;

        public override bool SupportsDataZoom => false;
    }
}
