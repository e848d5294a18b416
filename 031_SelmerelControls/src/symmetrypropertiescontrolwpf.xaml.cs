/*
 * Lets the user choose the single layout field a symmetry plot reads, keeping DataIndex in the
 * SymmetryProperties of Action. RefreshView binds the field names and pulls the stored index into
 * range while _ModifiedByRefresh stops the handler from writing back. After that, each user choice
 * updates DataIndex. CanMoveNext then checks that the chosen field is numeric.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;

namespace Selmerel.Controls;

public partial class SymmetryPropertiesControlWPF : PlotPropertiesControlWPF
{
    public SymmetryPropertiesControlWPF()
    {
        InitializeComponent();
        comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
    }

    /// <summary>
    /// Action must be a DataflowItemDataDistributionPlots holding SymmetryProperties, or the cast
    /// throws.
    /// </summary>
    private SymmetryProperties PlotProperties =>
        (SymmetryProperties)((DataflowItemDataDistributionPlots)Action).PlotProperties;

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
            // An out-of-range stored index selects the first field and is saved back as 0, so the
            // view and the properties agree.
            comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;
            PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0
                : PlotProperties.DataIndex;
        }

        _ModifiedByRefresh = false;
    }

    public override bool CanMoveNext()
    {
        // An empty selection passes; this page makes no time-index check, only the numeric check
        // below.
        if (comboBoxDataField.SelectedIndex < 0)
        {
            return true;
        }

        var fieldDataType = ((DataflowItemDataDistributionPlots)Action).Layout.Fields[
            comboBoxDataField.SelectedIndex].DataType;

        // Fields typed Real, Integer or Decimal pass; any other type shows an error with the field
        // name and blocks moving on.
        if (!fieldDataType.Equals(DataType.Real) && !fieldDataType.Equals(DataType.Integer) &&
            !fieldDataType.Equals(DataType.Decimal))
        {
            var currentField = LayoutFields[comboBoxDataField.SelectedIndex];
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, currentField));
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
        // Selections set during refresh are ignored so they do not overwrite the stored index.
        if (_ModifiedByRefresh) return;
        PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
    }
}
