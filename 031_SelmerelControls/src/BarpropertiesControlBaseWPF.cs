/*
 * Binds bar chart settings (data field, labels inside bars, label rotation and horizontal
 * orientation) to WPF controls in a distribution-plot step, and exposes the data field combo box
 * to other code. RefreshView loads the stored values under the inherited _ModifiedByRefresh flag,
 * so the handlers wired in the constructor skip writing them back. After that, each edit updates
 * the ISupportsBarChart properties of the current Action. The data field is stored by both index
 * and name, and a stored name is resolved again on refresh. CanMoveNext requires a numeric field
 * unless the aggregate is Frequency.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.BaseControls.Common;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;
using Selmerel.WindowsControls;
#nullable disable
namespace Selmerel.Controls;

public partial class BarPropertiesControlBaseWPF : PlotPropertiesControlWPF, ISupportsWorkbenchLayout
{
    public override PlotType PlotType { get; set; } = PlotType.Bar;

    public ComboBox ComboBoxDataField => comboBoxDataField;

    public BarPropertiesControlBaseWPF()
    {
        InitializeComponent();

        checkBoxLabelInsideBars.Checked += CheckBoxLabelInsideBars_CheckedChanged;
        checkBoxLabelInsideBars.Unchecked += CheckBoxLabelInsideBars_CheckedChanged;
        numericUpDownBarLabelRotate.ValueChanged += NumericUpDownBarLabelRotate_ValueChanged;
        checkBoxHorizontalBars.Checked += CheckBoxHorizontalBars_CheckedChanged;
        checkBoxHorizontalBars.Unchecked += CheckBoxHorizontalBars_CheckedChanged;
        comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
        
        // A second handler on the same ValueChanged event repeats the -360..360 clamp without
        // storing the value. The rotation control and its label start collapsed.
        numericUpDownBarLabelRotate.ValueChanged += NumericUpDownBarLabelRotate_TextChanged;
        numericUpDownBarLabelRotate.Visibility = Visibility.Collapsed;
        labelBarLabelRotate.Visibility = Visibility.Collapsed;

    }

    /// <summary>
    /// Null when Action is not a DataflowItemDataDistributionPlots or its properties don't
    /// implement ISupportsBarChart; members that read through it would then throw.
    /// </summary>
    public ISupportsBarChart PlotProperties =>  (Action as DataflowItemDataDistributionPlots)?.PlotProperties as ISupportsBarChart;

    AnalyticsCardDetails ISupportsWorkbenchLayout.CardDetails { get; set; }

    /// <summary>
    /// A direct cast used to reach AggregateType. It throws InvalidCastException if the properties
    /// are another ISupportsBarChart type.
    /// </summary>
    private BarProperties BarProperties => (BarProperties)PlotProperties;

    #region Event Handling Methods
    
    public override bool CanMoveNext()
    {
        // No need to check if datafield is empty, becauses its mendatory. 
        if (comboBoxDataField.SelectedIndex < 0)
        {
            return true;
        }

        // Frequency aggregation skips the field type check entirely.
        if (BarProperties.AggregateType == AggregateType.Frequency)
        {
            return true;
        }

        return ValidateDataType();

    }

    private bool ValidateDataType()
    {
        DataType type;
        // The selected index is used directly as a layout field position, so combo item order must
        // match layout field order.
        type = (Action as DataflowItemDataWithLayout).Layout.Fields[comboBoxDataField.SelectedIndex].DataType;

        // Data field must be numeric type
        if (BarProperties.AggregateType == AggregateType.Mean)
        {
            // Mean aggregation requires a numeric field.
            return ValidateNumericDataType(type);
        }
        else
        {
            return ValidateNumericDataType(type);
        }
    }

    private bool ValidateNumericDataType(DataType dt)
    {
        // Only Integer, Real and Decimal pass. Any other type shows an error naming the field and
        // keeps the step from advancing.
        if (!(dt.Equals(DataType.Integer)
              || dt.Equals(DataType.Real)
              || dt.Equals(DataType.Decimal)))
        {
            var dataField = LayoutFields[comboBoxDataField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, dataField));
            return false;
        }

        return true;
    }

    protected override void RefreshView()
    {
        // Set first so the control updates below don't flow back through the handlers into
        // PlotProperties.
        _ModifiedByRefresh = true;
        comboBoxDataField.ItemsSource = LayoutFields;

        if (comboBoxDataField.ItemsSource is null || comboBoxDataField.Items.Count == 0)
        {
            comboBoxDataField.SelectedIndex = -1;
        }
        else
        {
            string dataFieldName = PlotProperties.DataFieldName;
            
            if (string.IsNullOrEmpty(dataFieldName))
            {
                // No field name stored yet, so select the data field by index.
                comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
                // An out-of-range index falls back to 0. For example, DataIndex 4 with 3 fields
                // stores 0 and records the first field's name, so later refreshes take the name
                // branch.
                PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
                PlotProperties.DataFieldName = LayoutFields[PlotProperties.DataIndex];
            }
            else
            {
                // Hppens when any column is deleted from the columns list.
                // Need to update the data index accordingly.
                
                var tuple = GetFieldNameAndIndex(dataFieldName);
                // The index and name returned for the stored name replace both stored values
                // before the selection is set, keeping the index in step with the name.
                PlotProperties.DataIndex = tuple.Index;
                PlotProperties.DataFieldName = tuple.Name;
                comboBoxDataField.SelectedIndex = PlotProperties.DataIndex;
            }
        }

        checkBoxLabelInsideBars.IsChecked = PlotProperties.ShowLabelsInside;
        numericUpDownBarLabelRotate.Value = PlotProperties.LabelRotation;
        
        // Rotation is editable only while labels are drawn inside bars; the checkbox handler keeps
        // this in step.
        numericUpDownBarLabelRotate.IsEnabled = checkBoxLabelInsideBars.IsChecked.Value;
        checkBoxHorizontalBars.IsChecked = PlotProperties.HorizontalBars;
        _ModifiedByRefresh = false;
    }

    public override void ToggleDataField(bool state)
    {
        // Only enables or disables the selector; the stored index and name are left as they are.
        comboBoxDataField.IsEnabled = state;
    }

    public override bool CanMoveBack()
    {
        return true;
    }

    private void CheckBoxLabelInsideBars_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        numericUpDownBarLabelRotate.IsEnabled = checkBoxLabelInsideBars.IsChecked.Value;
        PlotProperties.ShowLabelsInside = checkBoxLabelInsideBars.IsChecked.Value;
    }

    private void NumericUpDownBarLabelRotate_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Values outside -360..360 are clamped to the nearest limit, with a min or max message on
        // the tooltip and a 2000 ms show duration. For example, 400 becomes 360 and LabelRotation
        // stores 360.
        var controlToolTip = numericUpDownBarLabelRotate.ToolTip as ToolTip ?? new ToolTip();

        if (numericUpDownBarLabelRotate.Value < -360)
        {
            controlToolTip.Content = String.Format(Localizable.Messages.ConfidenceIntervalMinLimit.Text, -360);
            ToolTipService.SetShowDuration(controlToolTip, 2000);
            ToolTipService.SetIsEnabled(numericUpDownBarLabelRotate, true);
            numericUpDownBarLabelRotate.Value = -360;
        }

        if (numericUpDownBarLabelRotate.Value > 360)
        {
            controlToolTip.Content = String.Format(Localizable.Messages.ConfidenceIntervalMaxLimit.Text, 360);
            ToolTipService.SetShowDuration(controlToolTip, 2000);
            ToolTipService.SetIsEnabled(numericUpDownBarLabelRotate, true);
            numericUpDownBarLabelRotate.Value = 360;
        }

        // Value.Value throws if the box is empty, and the int cast drops any fraction.
        PlotProperties.LabelRotation = (int)numericUpDownBarLabelRotate.Value.Value;
    }

    private void NumericUpDownBarLabelRotate_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Same clamp as the ValueChanged handler, but LabelRotation is not updated here.
        var controlToolTip = numericUpDownBarLabelRotate.ToolTip as ToolTip ?? new ToolTip();

        if (numericUpDownBarLabelRotate.Value < -360)
        {
            controlToolTip.Content = String.Format(Localizable.Messages.ConfidenceIntervalMinLimit.Text, -360);
            ToolTipService.SetShowDuration(controlToolTip, 2000);
            ToolTipService.SetIsEnabled(numericUpDownBarLabelRotate, true);
            numericUpDownBarLabelRotate.Value = -360;
        }

        if (numericUpDownBarLabelRotate.Value > 360)
        {
            controlToolTip.Content = String.Format(Localizable.Messages.ConfidenceIntervalMaxLimit.Text, 360);
            ToolTipService.SetShowDuration(controlToolTip, 2000);
            ToolTipService.SetIsEnabled(numericUpDownBarLabelRotate, true);
            numericUpDownBarLabelRotate.Value = 360;
        }
    }

    private void CheckBoxHorizontalBars_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        PlotProperties.HorizontalBars = checkBoxHorizontalBars.IsChecked.Value;
    }


    private void ComboBoxDataField_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
        // Storing the name alongside the index lets RefreshView find the field by name rather than
        // by position.
        PlotProperties.DataFieldName = comboBoxDataField.SelectedItem.ToString();
    }

    void ISupportsWorkbenchLayout.SetLayout(int width)
    {
    }

    #endregion
}
