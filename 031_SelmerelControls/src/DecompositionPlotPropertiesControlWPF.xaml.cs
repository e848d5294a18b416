/*
 * Edits the decomposition-plot settings of a time-series plot item: which layout field supplies
 * the data and which decomposition type is used. RefreshView fills both combo boxes from
 * LayoutFields and the stored properties while _ModifiedByRefresh is set, so the two handlers do
 * not write back. After that, the handlers copy each user selection straight into PlotProperties.
 * CanMoveNext checks the chosen field before moving on is allowed.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Windows.Controls;
using EventArgs = System.EventArgs;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DecompositionPlotPropertiesControlWPF.xaml
    /// </summary>
    public partial class DecompositionPlotPropertiesControlWPF
    {
        /// <summary>
        /// Both casts run on every access. Action must be a DataflowItemDataTimeSeriesPlots and its
        /// PlotProperties must be a DecompositionPlotProperties.
        /// </summary>
        private DecompositionPlotProperties PlotProperties => 
            (DecompositionPlotProperties)((DataflowItemDataTimeSeriesPlots) Action).PlotProperties;

        public DecompositionPlotPropertiesControlWPF()
        {
            InitializeComponent();

            comboBoxDataField.SelectionChanged += ComboBoxXAxisField_SelectedIndexChanged;
            enumComboBoxDecompositionType.SelectionChanged += EnumComboBoxDecompositionType_SelectedIndexChanged;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            comboBoxDataField.ItemsSource = LayoutFields;
            // With no layout fields there is nothing to select, so the selection is cleared to -1.
            if (comboBoxDataField.ItemsSource == null || comboBoxDataField.Items.Count == 0)
            {
                comboBoxDataField.SelectedIndex = -1;
            }
            else
            {
                // Only the upper bound is checked. For example, DataIndex 5 with 3 fields selects
                // index 0.
                comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
                // Writes the same correction back, so the stored index and the combo agree. In the
                // example above, DataIndex becomes 0.
                PlotProperties.DataIndex = comboBoxDataField.Items.Count <= PlotProperties.DataIndex ? 0 : PlotProperties.DataIndex;
            }
            
            enumComboBoxDecompositionType.EnumType = typeof(DecompositionType);
            enumComboBoxDecompositionType.CurrentEnumValue = PlotProperties.DecompositionType;
            enumComboBoxDecompositionType.SelectedItem = PlotProperties.DecompositionType;

            _ModifiedByRefresh = false;
        }

        public override bool CanMoveNext()
        {
            // With no field selected, nothing is validated and moving on is allowed.
            if (comboBoxDataField.SelectedIndex < 0)
            {
                return true;
            }

            // The selected data field may not be the field at the item's Tindex. The error message
            // names the time-variable description and "Data".
            if (comboBoxDataField.SelectedIndex == ((DataflowItemDataTimeSeriesPlots)Action).Tindex)
            {
                var timeFieldName = EnumProcessor.GetDescription(FieldPropertyTypes.IsTimeVariable);
                InfoBoxWPF.ShowError(string.Format(Messages.ScatterPlotFieldsCannotBeSame.Text, timeFieldName, "Data"));
                return false;
            }

            // The same selected index is used to read Layout.Fields for the data type and
            // LayoutFields for the name in the message. Only Integer or Real fields pass.
            var dataTypeToCheckFrom = ((DataflowItemDataTimeSeriesPlots)Action).Layout.Fields[comboBoxDataField.SelectedIndex].DataType;
            if (!dataTypeToCheckFrom.Equals(DataType.Integer)
                && !dataTypeToCheckFrom.Equals(DataType.Real)
                && !dataTypeToCheckFrom.Equals(DataType.Integer))
            {
                var fieldName = LayoutFields[comboBoxDataField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Messages.AnalyticsNonNumericData.Text, fieldName));
                return false;
            }

            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }

        private void ComboBoxXAxisField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Stores the raw index, which is -1 when the selection is cleared.
            PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
        }

        private void EnumComboBoxDecompositionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.DecompositionType = (DecompositionType)enumComboBoxDecompositionType.CurrentEnumValue;
        }
    }
}
