/*
 * Lets the user choose three layout fields for a time-series line plot: the data, a lower bound
 * and an upper bound, stored as indexes in the TimeSeriesLineProperties of Action. RefreshView
 * binds the same field-name array to all three combo boxes and pulls each stored index into range.
 * _ModifiedByRefresh is set meanwhile so the three handlers skip write-back. CanMoveNext checks
 * the selections in a fixed order: none may be the time index, no two may match, and all three
 * must be numeric. It stops at the first failure, so the user sees only one error box at a time.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;

namespace Selmerel.Controls;

public partial class TimeSeriesLinePropertiesControlWPF : PlotPropertiesControlWPF
{
    public TimeSeriesLinePropertiesControlWPF()
    {
        InitializeComponent();
        comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
        comboBoxLowerBoundField.SelectionChanged += ComboBoxLowerBoundField_SelectedIndexChanged;
        comboBoxUpperBoundField.SelectionChanged += ComboBoxUpperBoundField_SelectedIndexChanged;
    }

    /// <summary>
    /// Action must be a DataflowItemDataTimeSeriesPlots holding TimeSeriesLineProperties, or the
    /// cast throws.
    /// </summary>
    private TimeSeriesLineProperties PlotProperties =>
        (TimeSeriesLineProperties)((DataflowItemDataTimeSeriesPlots)Action).PlotProperties;

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        
        // With no fields, only the selections are cleared; ItemsSource is not reassigned, so each
        // box keeps whatever list it was last given.
        if (LayoutFields == null || LayoutFields.Length == 0)
        {
            comboBoxDataField.SelectedIndex = -1;
            comboBoxLowerBoundField.SelectedIndex = -1;
            comboBoxUpperBoundField.SelectedIndex = -1;
        }
        else
        {
            comboBoxDataField.ItemsSource = LayoutFields;
            comboBoxLowerBoundField.ItemsSource = LayoutFields;
            comboBoxUpperBoundField.ItemsSource = LayoutFields;

            // Each of the three indexes is clamped the same way: a stored value at or past the
            // field count becomes 0. For example, UpperBoundIndex 7 with 4 fields selects and
            // stores 0.
            comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;
            // Saving the clamped value keeps the properties in step with the visible selection.
            PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;

            comboBoxLowerBoundField.SelectedIndex = PlotProperties.LowerBoundIndex >= comboBoxLowerBoundField.Items.Count ? 0
                : PlotProperties.LowerBoundIndex;
            PlotProperties.LowerBoundIndex = PlotProperties.LowerBoundIndex >= comboBoxLowerBoundField.Items.Count ? 0
                : PlotProperties.LowerBoundIndex;

            comboBoxUpperBoundField.SelectedIndex = PlotProperties.UpperBoundIndex >= comboBoxUpperBoundField.Items.Count ? 0
                : PlotProperties.UpperBoundIndex;
            PlotProperties.UpperBoundIndex = PlotProperties.UpperBoundIndex >= comboBoxUpperBoundField.Items.Count ? 0
                : PlotProperties.UpperBoundIndex;
        }

        _ModifiedByRefresh = false;
    }

    public override bool CanMoveNext()
    {
        // If any of the three boxes has no selection, all the checks are skipped and the page is
        // let through.
        if (comboBoxDataField.SelectedIndex < 0 || comboBoxLowerBoundField.SelectedIndex < 0 ||
            comboBoxUpperBoundField.SelectedIndex < 0)
        {
            return true;
        }

        // Evaluates in order and stops at the first field that sits on the time index; that call
        // has already shown its error.
        if (!CompareTimeIndex(comboBoxDataField, "Data") || !CompareTimeIndex(comboBoxLowerBoundField, "Lower_Bound") ||
            !CompareTimeIndex(comboBoxUpperBoundField, "Upper_Bound"))
        {
            return false;
        }

        // The three pairwise checks run data/lower, then data/upper, then lower/upper; each
        // failure names the two clashing fields.
        if (comboBoxDataField.SelectedIndex == comboBoxLowerBoundField.SelectedIndex)
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Data",
                "Lower_Bound"));
            return false;
        }

        if (comboBoxDataField.SelectedIndex == comboBoxUpperBoundField.SelectedIndex)
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Data",
                "Upper_Bound"));
            return false;
        }

        if (comboBoxLowerBoundField.SelectedIndex == comboBoxUpperBoundField.SelectedIndex)
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, "Lower_Bound",
                "Upper_Bound"));
            return false;
        }

        // Each chosen field must be typed Real, Integer or Decimal. Data is checked first, then
        // the lower bound, then the upper bound, and the first failure reports that field's name.
        var fieldDataType =
            ((DataflowItemDataTimeSeriesPlots)Action).Layout.Fields[
                comboBoxDataField.SelectedIndex].DataType;
        if (!fieldDataType.Equals(DataType.Real) && !fieldDataType.Equals(DataType.Integer) &&
            !fieldDataType.Equals(DataType.Decimal))
        {
            var currentField = LayoutFields[comboBoxDataField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, currentField));
            return false;
        }

        fieldDataType =
            ((DataflowItemDataTimeSeriesPlots)Action).Layout.Fields[
                comboBoxLowerBoundField.SelectedIndex].DataType;
        if (!fieldDataType.Equals(DataType.Real) && !fieldDataType.Equals(DataType.Integer) &&
            !fieldDataType.Equals(DataType.Decimal))
        {
            var currentField = LayoutFields[comboBoxLowerBoundField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, currentField));
            return false;
        }

        fieldDataType =
            ((DataflowItemDataTimeSeriesPlots)Action).Layout.Fields[
                comboBoxUpperBoundField.SelectedIndex].DataType;
        if (!fieldDataType.Equals(DataType.Real) && !fieldDataType.Equals(DataType.Integer) &&
            !fieldDataType.Equals(DataType.Decimal))
        {
            var currentField = LayoutFields[comboBoxUpperBoundField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, currentField));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shows an error pairing the event-time description with the given field label and returns
    /// false when the box's selected index equals Tindex; otherwise returns true without showing
    /// anything.
    /// </summary>
    private bool CompareTimeIndex(ComboBox comboBox, string field)
    {
        if (comboBox.SelectedIndex == ((DataflowItemDataTimeSeriesPlots)Action).Tindex)
        {
            var event_Time = EnumProcessor.GetDescription(FieldPropertyTypes.IsEventTimeIndex);
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, event_Time,
                field));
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
        // Writes the user's choice into DataIndex, except while RefreshView is setting the
        // selection.
        if (_ModifiedByRefresh) return;
        PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
    }

    private void ComboBoxLowerBoundField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same guard as the data handler, for the lower bound index.
        if (_ModifiedByRefresh) return;
        PlotProperties.LowerBoundIndex = comboBoxLowerBoundField.SelectedIndex;
    }

    private void ComboBoxUpperBoundField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same guard, for the upper bound index.
        if (_ModifiedByRefresh) return;
        PlotProperties.UpperBoundIndex = comboBoxUpperBoundField.SelectedIndex;
    }
}
