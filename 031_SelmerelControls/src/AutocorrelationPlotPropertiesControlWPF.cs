/*
 * Binds an autocorrelation plot's settings (data field, autocorrelation type, maximum lags and
 * mean centering) to WPF controls in a wizard step. RefreshView copies the stored values into the
 * controls while the inherited _ModifiedByRefresh flag is set, so the handlers wired in the
 * constructor return early instead of writing them back. After that, each user edit goes straight
 * into the AutocorrelationPlotProperties reached through Action. CanMoveNext checks the chosen
 * data field before the step can advance.
 */
using System;
using Selmerel.Localization;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls.Common;
#nullable disable
namespace Selmerel.Controls;

public partial class AutocorrelationPlotPropertiesControlWPF : PlotPropertiesControlWPF
{
    public AutocorrelationPlotPropertiesControlWPF()
    {
        InitializeComponent();

        comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
        enumComboBoxAutocorrelationType.SelectionChanged += EnumComboBoxAutocorrelationType_SelectedIndexChanged;
        selmerelNumericUpDownMaximumLags.ValueChanged += SelmerelNumericUpDownMaximumLags_ValueChanged;
        checkBoxMeanCentered.Checked += CheckBoxMeanCentered_CheckedChanged;
        checkBoxMeanCentered.Unchecked += CheckBoxMeanCentered_CheckedChanged;
    }

    /// <summary>
    /// Reads the properties from the current Action. Action must be a DataflowItemDataVisualization
    /// holding AutocorrelationPlotProperties, or the member access or the cast throws.
    /// </summary>
    private AutocorrelationPlotProperties PlotProperties
    {
        get
        {
            return (AutocorrelationPlotProperties)(Action as DataflowItemDataVisualization).PlotProperties;
        }
    }

    #region Event Handling Methods
    protected override void RefreshView()
    {
        // Set first so that assigning ItemsSource, SelectedIndex and the other values below does
        // not pass through the change handlers back into PlotProperties.
        _ModifiedByRefresh = true;
        comboBoxDataField.ItemsSource = LayoutFields;

        if (comboBoxDataField.ItemsSource is null || comboBoxDataField.Items.Count == 0)
        {
            comboBoxDataField.SelectedIndex = -1;
        }
        else
        {
            // An index past the end of the field list falls back to the first field, and the next
            // line writes that back. For example, DataIndex 5 with 3 fields selects and stores 0.
            comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
            PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
        }

        enumComboBoxAutocorrelationType.EnumType = typeof(AutocorrelationType);
        enumComboBoxAutocorrelationType.CurrentEnumValue = PlotProperties.AutocorrelationType;
        enumComboBoxAutocorrelationType.SelectedItem = PlotProperties.AutocorrelationType;
        selmerelNumericUpDownMaximumLags.Value = PlotProperties.MaximumLags;
        
        // Unscaled keeps the checkbox disabled, so mean centering can only be changed for the
        // other types.
        checkBoxMeanCentered.IsEnabled = PlotProperties.AutocorrelationType != AutocorrelationType.Unscaled;
        checkBoxMeanCentered.IsChecked = PlotProperties.IsCenteredAroundMean;
        
        _ModifiedByRefresh = false;
    }
    
    public override bool CanMoveNext()
    {
        // No need to check if datafield is empty, becauses its mendatory. 
        if (comboBoxDataField.SelectedIndex < 0)
        {
            return true;
        }

        // Check if time and data fields are the same.
        if (comboBoxDataField.SelectedIndex == (Action as DataflowItemDataTimeSeriesPlots).Tindex)
        {
            // The data field may not be the same field as the one at Tindex, which also requires
            // Action to be a DataflowItemDataTimeSeriesPlots. The error names the time-variable
            // property and "Data".
            var fieldValue = EnumProcessor.GetDescription(FieldPropertyTypes.IsTimeVariable);
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, fieldValue, "Data" ));
            return false;
        }

        // The index is non-negative here because negative selections returned above. It is used
        // directly as a layout field position, so combo items must follow layout field order.
        var dataType = (Action as DataflowItemDataWithLayout).Layout.Fields[comboBoxDataField.SelectedIndex].DataType;

        // Data field must be numeric type
        if (!(dataType.Equals(DataType.Integer)
              || dataType.Equals(DataType.Real)
              || dataType.Equals(DataType.Decimal)))
        {
            var dataField = LayoutFields[comboBoxDataField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, dataField));
            return false;
        }

        return true;
    }

    public override bool CanMoveBack()
    {
        return true;
    } 

    private void ComboBoxDataField_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
    }

    private void EnumComboBoxAutocorrelationType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // For Unscaled, mean centering is forced on in both the checkbox and the properties before
        // the checkbox is disabled, so the disabled box shows the value actually used.
        PlotProperties.AutocorrelationType = (AutocorrelationType)enumComboBoxAutocorrelationType.CurrentEnumValue;
        
        if(PlotProperties.AutocorrelationType == AutocorrelationType.Unscaled)
        {
            checkBoxMeanCentered.IsChecked = true;
            PlotProperties.IsCenteredAroundMean = true;
        }
        
        checkBoxMeanCentered.IsEnabled = PlotProperties.AutocorrelationType != AutocorrelationType.Unscaled;
    }

    private void SelmerelNumericUpDownMaximumLags_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Value is nullable, and .Value throws when the box holds no value. The cast drops any
        // fraction, so 12.7 becomes 12 lags.
        var value = selmerelNumericUpDownMaximumLags.Value.Value; 
        PlotProperties.MaximumLags = (int)value;
    }
    
    private void CheckBoxMeanCentered_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Checked and Unchecked both route here, so the current IsChecked state is copied either
        // way.
        PlotProperties.IsCenteredAroundMean = checkBoxMeanCentered.IsChecked.Value;
    }

    #endregion

}
