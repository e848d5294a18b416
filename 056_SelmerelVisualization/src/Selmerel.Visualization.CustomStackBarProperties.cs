/*
 * Holds the settings for a custom stacked bar chart built on CategoricalPlotProperties. The
 * constructor sets the StackedBar plot type. The chart needs two mapped fields, allows nulls, and
 * supports legends and inversion, but not scaling. DataIndex and DataFieldName are aliases of
 * XAxisIndex and XAxisFieldName. Through them, the data-field and axis-field interfaces read and
 * write the same stored values.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Customized Stacked Bar.
    /// </summary>
    [Serializable]
    public class CustomStackBarProperties : CategoricalPlotProperties, ISupportsAxisField, ISupportsBarChart,
        ISupportsDataField, ISupportsDataLabels
    {
        public CustomStackBarProperties()
        {
            Title = "CustomStackBar";
            plotType = PlotType.StackedBar;
        }

        public override bool CanAddMember => true;
        public override bool SupportsInverted => true;

        public override int MinimumRequiredFields => 2;

        public override string MinimumRequiredFieldsMessage =>
            Localizable.Messages.VisualizationNeedToMapAtleastOneField.Text;
        public override bool AllowsNull => true;
        public override bool SupportsLegends => true;
        public override bool SupportsScaling => false;
        /// <summary>
        /// A fixed cap of 1000; no setter exists.
        /// </summary>
        public int MaxStorableRecords => 1000;
        public int XAxisIndex { get; set; }
        public string XAxisFieldName { get; set; } = string.Empty;
        public bool HorizontalBars { get; set; }
        public bool ShowLabelsInside { get; set; }
        public int LabelRotation { get; set; }
        /// <summary>
        /// Writing DataIndex changes XAxisIndex and reading it returns XAxisIndex; no separate
        /// value is kept.
        /// </summary>
        public int DataIndex
        {
            get { return XAxisIndex; }
            set { XAxisIndex = value; }
        }
        /// <summary>
        /// Writing DataFieldName changes XAxisFieldName and reading it returns XAxisFieldName; no
        /// separate value is kept.
        /// </summary>
        public string DataFieldName
        {
            get { return XAxisFieldName; }
            set { XAxisFieldName = value; }
        }

        /// <summary>
        /// Data labels count as shown exactly when ShowLabelsInside is set.
        /// </summary>
        public bool ShowDataLabels => (ShowLabelsInside);
    }
}
