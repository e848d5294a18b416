/*
 * Holds the settings for a line chart built on CategoricalPlotProperties. The chart needs two
 * mapped fields, allows nulls, and supports legends and scaling but not inversion. XAxisIndex and
 * XAxisFieldName record the axis field. Opacity defaults to 0.1. Area filling, step lines and
 * dashed lines are independent switches, all off by default.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Class for the Line plot.
    /// </summary>
    [Serializable]
    public class LineProperties : CategoricalPlotProperties, ISupportsAxisField
    {
        public LineProperties()
        {
            Title = "Line";
            plotType = PlotType.Line;
        }

        public override bool CanAddMember => true;
        public override bool SupportsInverted => false;

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;
        public override bool AllowsNull => true;
        public override bool SupportsLegends => true;
        public override bool SupportsScaling => true;
        public int MaxStorableRecords => 1000;
        public int XAxisIndex { get; set; }
        public string XAxisFieldName { get; set; } = string.Empty;
        public decimal Opacity { get; set; } = 0.1M;

        public bool IncludeArea { get; set; }
        public bool StepLines { get; set; }
        public bool DashedLines { get; set; }
    }
}
