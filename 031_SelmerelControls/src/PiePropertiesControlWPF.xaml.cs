/*
 * Edits the pie-chart settings of a distribution-plot dataflow action. RefreshView copies the
 * stored PieProperties into the data-field combo box, the pie-type selector and the show-labels
 * check box, and the change handlers write the user's edits back. Every refresh and handler checks
 * _ModifiedByRefresh, so control updates made during a refresh are not echoed back into the
 * properties. CanMoveNext lets navigation go ahead only when the selected data field is numeric,
 * unless nothing is selected or the aggregate is Frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PiePropertiesControlWPF.xaml
    /// </summary>
    public partial class PiePropertiesControlWPF : PlotPropertiesControlWPF
    {
        public PiePropertiesControlWPF()
        {
            InitializeComponent();

            enumComboBoxPieChartType.SelectionChanged += EnumComboBoxPieChartType_SelectedIndexChanged;
            comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;    
            // Checked and Unchecked are both routed to one handler, so ticking the box and
            // clearing it each store the new value.
            checkBoxShowLabels.Checked += CheckBoxShowLabel_CheckedChanged;
            checkBoxShowLabels.Unchecked += CheckBoxShowLabel_CheckedChanged;
        }

        public override PlotType PlotType
        {
            get { return PlotType.Pie; }
        }
        
        /// <summary>
        /// Typed view of the action's plot properties that hides the base member; the casts throw
        /// InvalidCastException if the action or its properties are of another type.
        /// </summary>
        private PieProperties PlotProperties
        {
            get { return (PieProperties)((DataflowItemDataDistributionPlots)Action).PlotProperties; }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            comboBoxDataField.ItemsSource = LayoutFields;

            // With no layout fields nothing can be selected, so the stored index and name are left
            // as they are.
            if (comboBoxDataField.ItemsSource == null || comboBoxDataField.Items.Count == 0)
            {
                comboBoxDataField.SelectedIndex = -1;
            }
            else
            {
                var currentField = PlotProperties.DataFieldName;

                // Without a stored name the stored index is used, falling back to 0 when it is
                // past the end: with 3 fields, a DataIndex of 5 selects and stores 0, and the name
                // of field 0 is then stored with it.
                if (string.IsNullOrEmpty(currentField))
                {
                    comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count
                        ? 0
                        : PlotProperties.DataIndex;

                    PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count
                        ? 0
                        : PlotProperties.DataIndex;
                    
                    PlotProperties.DataFieldName = LayoutFields[PlotProperties.DataIndex];
                }
                else
                {
                    // With a stored name, its current position is looked up, so a field that has
                    // moved in the layout is still selected; a name no longer present resets to
                    // the first field.
                    var (index, name) = GetFieldNameAndIndex(currentField);
                    PlotProperties.DataIndex = index;
                    PlotProperties.DataFieldName = name;
                    comboBoxDataField.SelectedIndex = PlotProperties.DataIndex;
                }
            }

            enumComboBoxPieChartType.EnumType = typeof(PieType);
            // The pie-type selector lists every PieType except Nested.
            enumComboBoxPieChartType.EnumFilter = FilterPieType();
            enumComboBoxPieChartType.CurrentEnumValue = PieType.Pie;
            enumComboBoxPieChartType.SelectedItem = EnumProcessor.GetDescription(typeof(PieType), PlotProperties.PieType);

            checkBoxShowLabels.IsChecked = PlotProperties.ShowLabels;

            _ModifiedByRefresh = false;
        }
        
        private List<object> FilterPieType()
        {
            var pieTypeList = new List<object>();
            foreach (var enumValue in EnumProcessor.GetAllValues(typeof(PieType)))
            {
                if (enumValue is PieType val && val == PieType.Nested) continue;
                    pieTypeList.Add(enumValue);
            }

            return pieTypeList;
        }

        public override void ToggleDataField(bool state)
        {
            comboBoxDataField.IsEnabled = state;
        }

        /// <summary>
        /// Shows an error and returns false only when a field is selected, the aggregate is not
        /// Frequency, and the field's type is none of Integer, Decimal or Real; the selected index
        /// is used as a position into the layout's fields.
        /// </summary>
        public override bool CanMoveNext()
        {
            if (comboBoxDataField.SelectedIndex < 0)
                return true;

            if (PlotProperties.AggregateType == AggregateType.Frequency)
                return true;

            if (!((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxDataField.SelectedIndex].DataType.Equals(DataType.Integer) &&
                !((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxDataField.SelectedIndex].DataType.Equals(DataType.Decimal) &&
                !((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxDataField.SelectedIndex].DataType.Equals(DataType.Real))
            {
                var currentField = LayoutFields[comboBoxDataField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Messages.AnalyticsNonNumericData.Text, currentField));
                return false;
            }

            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }

        private void EnumComboBoxPieChartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            
            PlotProperties.PieType = (PieType)enumComboBoxPieChartType.CurrentEnumValue;
        }
        
        /// <summary>
        /// Replaces the plot properties with a fresh PieProperties, copies the current pie type and
        /// label setting into it, and re-clamps the data index against the field list, so only
        /// those settings survive the reset; the parent editor is then asked to set the aggregate
        /// type.
        /// </summary>
        private void CheckBoxNestedPieChart_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ((DataflowItemDataDistributionPlots)Action).PlotProperties = new PieProperties();
            PlotProperties.PieType = (PieType) enumComboBoxPieChartType.CurrentEnumValue;
            comboBoxDataField.ItemsSource = LayoutFields;
            
            if (comboBoxDataField.ItemsSource == null || comboBoxDataField.Items.Count == 0)
            {
                comboBoxDataField.SelectedIndex = -1;
            }
            else
            {
                comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;

                PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
            }

            PlotProperties.ShowLabels = checkBoxShowLabels.IsChecked.Value;
            ((DistributionPlotsEditorControlWPF)Parent).SetAggregateType();
        }

        /// <summary>
        /// Stores both the position and the displayed text of the chosen field, keeping DataIndex
        /// and DataFieldName in step for the next refresh.
        /// </summary>
        private void ComboBoxDataField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
            PlotProperties.DataFieldName = comboBoxDataField.SelectedItem.ToString();
        }

        private void CheckBoxShowLabel_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.ShowLabels = checkBoxShowLabels.IsChecked.Value;
        }
    }
}
