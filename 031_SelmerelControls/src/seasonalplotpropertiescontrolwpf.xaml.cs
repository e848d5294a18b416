/*
 * Lets the user pick the data field and the y-axis frequency for a seasonal plot, storing both in
 * the SeasonalPlotProperties held by Action. RefreshView binds the layout field names to the data
 * combo box, pulls the stored data index back into range and fills the frequency box from
 * TimeFrequency with a list that leaves out None. While it runs, _ModifiedByRefresh is set, so the
 * two selection handlers skip write-back. Afterwards each user selection goes straight into the
 * properties. CanMoveNext blocks leaving the page when the chosen field is the time index or is
 * not numeric.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Selmerel.Controls;

public partial class SeasonalPlotPropertiesControlWPF : PlotPropertiesControlWPF
{
    public SeasonalPlotPropertiesControlWPF()
    {
        InitializeComponent();
        comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
        enumComboBoxYAxisFrequency.SelectionChanged +=
            EnumComboBoxYAxisFrequency_SelectedIndexChanged;
    }

    /// <summary>
    /// Re-reads Action on every access, so Action must be a DataflowItemDataTimeSeriesPlots whose
    /// PlotProperties is a SeasonalPlotProperties, or the cast throws.
    /// </summary>
    private SeasonalPlotProperties PlotProperties =>
        (SeasonalPlotProperties)((DataflowItemDataTimeSeriesPlots)Action).PlotProperties;

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        comboBoxDataField.ItemsSource = LayoutFields;

        if (comboBoxDataField.ItemsSource == null || comboBoxDataField.Items.Count == 0)
        {
            comboBoxDataField.SelectedIndex = -1;
        }
        else
        {
            // A stored index past the end falls back to the first field; for example, DataIndex 5
            // with 3 fields selects index 0.
            comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;
            // Writes the same clamped value back so the stored index matches what the box shows;
            // an index inside the range is left unchanged.
            PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;
        }

        enumComboBoxYAxisFrequency.EnumType = typeof(TimeFrequency);
        EnumProcessor.GetNamesWithFilter(typeof(TimeFrequency), TimeFrequency.None);
        enumComboBoxYAxisFrequency.EnumFilter = FilterTimeFrequency();
        enumComboBoxYAxisFrequency.CurrentEnumValue = PlotProperties.YAxisFrequency;
        enumComboBoxYAxisFrequency.SelectedItem = PlotProperties.YAxisFrequency;
        _ModifiedByRefresh = false;
    }

    // Filter excluding the none/0 value from the frequency options
    private List<object> FilterTimeFrequency()
    {
        var filter = new List<object>();
        var values = EnumProcessor.GetAllValues(typeof(TimeFrequency));

        foreach (var value in values)
        {
            if (value is TimeFrequency.None)
            {
                continue;
            }

            filter.Add(value);
        }

        return filter;
    }

    public override bool CanMoveBack()
    {
        return true;
    }

    public override bool CanMoveNext()
    {
        // With no field selected the page is let through without either check.
        if (comboBoxDataField.SelectedIndex < 0)
        {
            return true;
        }

        // Tindex is compared as a position in the same field list, so the time index field itself
        // cannot be plotted as data.
        if (comboBoxDataField.SelectedIndex == ((DataflowItemDataTimeSeriesPlots)Action).Tindex)
        {
            var event_Time = EnumProcessor.GetDescription(FieldPropertyTypes.IsEventTimeIndex);
            InfoBoxWPF.ShowError(string.Format(
                Localizable.Messages.ScatterPlotFieldsCannotBeSame.Text, event_Time, "Data"));
            return false;
        }

        var fieldDataType =
            ((DataflowItemDataTimeSeriesPlots)Action).Layout.Fields[
                comboBoxDataField.SelectedIndex].DataType;

        // Only Real, Integer and Decimal fields are accepted; any other type shows an error naming
        // the field and keeps the user on the page.
        if (!fieldDataType.Equals(DataType.Real) && !fieldDataType.Equals(DataType.Integer) &&
            !fieldDataType.Equals(DataType.Decimal))
        {
            var currentField = LayoutFields[comboBoxDataField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, currentField));
            return false;
        }

        return true;
    }

    private void ComboBoxDataField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores selection changes made by RefreshView, so loading the view never overwrites the
        // stored index.
        if (_ModifiedByRefresh) return;
        PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
    }

    private void EnumComboBoxYAxisFrequency_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        // The box's current enum value is cast back to TimeFrequency and stored as the y-axis
        // frequency.
        PlotProperties.YAxisFrequency = (TimeFrequency)enumComboBoxYAxisFrequency.CurrentEnumValue;
    }
}
