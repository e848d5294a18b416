/*
 * Edits the settings of a nested pie plot held by the current dataflow action. These settings are
 * an inner and an outer data field chosen from the layout fields, the outer chart type and whether
 * labels show. RefreshView copies the stored properties into the controls while _ModifiedByRefresh
 * is set, so the handlers wired in the constructor skip writing back during that copy. Once the
 * flag clears, each user change is written straight into the NestedPieProperties object.
 * CanMoveNext checks the two chosen fields before the wizard moves on: they must differ and both
 * must be numeric.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>   A nested pie properties control WPF. </summary>
public partial class NestedPiePropertiesControlWPF : PlotPropertiesControlWPF
{
    public NestedPiePropertiesControlWPF()
    {
        InitializeComponent();

        comboBoxInnerDataField.SelectionChanged += ComboBoxInnerDataField_SelectedIndexChanged;
        comboBoxOuterDataField.SelectionChanged += ComboBoxOuterDataField_SelectedIndexChanged;
        // Checked and Unchecked share one handler, which reads IsChecked, so one method covers
        // both directions.
        checkBoxShowLabels.Checked += CheckBoxShowLabel_CheckedChanged;
        checkBoxShowLabels.Unchecked += CheckBoxShowLabel_CheckedChanged;
        enumComboBoxOuterChartType.SelectionChanged += EnumComboBoxOuterChartType_SelectedIndexChanged;
    }

    public override PlotType PlotType => PlotType.NestedPie;

    /// <summary>
    /// Cast afresh on each access; it throws if Action is not a DataflowItemDataDistributionPlots
    /// or its PlotProperties is another non-null type.
    /// </summary>
    private NestedPieProperties PlotProperties => (NestedPieProperties) ((DataflowItemDataDistributionPlots) Action).PlotProperties;

    protected override void RefreshView()
    {
        // Keeps the selection and check changes made below from feeding back into PlotProperties
        // through the change handlers.
        _ModifiedByRefresh = true;

        comboBoxInnerDataField.ItemsSource = LayoutFields;
        comboBoxOuterDataField.ItemsSource = LayoutFields;            

        // With no layout fields both boxes are cleared, because the Set methods index LayoutFields
        // and the combo items.
        if (comboBoxInnerDataField.ItemsSource == null || comboBoxInnerDataField.Items.Count == 0)
        {
            comboBoxInnerDataField.SelectedIndex = -1;
            comboBoxOuterDataField.SelectedIndex = -1;
        }
        else
        {
            SetOuterDataField();
            SetInnerDataField();
        }

        enumComboBoxOuterChartType.EnumType = typeof(PieType);
        // The filter gets every PieType value except Pie, as built by FilterPieType.
        enumComboBoxOuterChartType.EnumFilter = FilterPieType();
        enumComboBoxOuterChartType.CurrentEnumValue = PieType.Pie;
        // Selects by description text, so the item shown follows the stored OuterChartType rather
        // than the Pie value set just above.
        enumComboBoxOuterChartType.SelectedItem = EnumProcessor.GetDescription(typeof(PieType), PlotProperties.OuterChartType);

        // Always called with true here, so the four field controls are shown on every refresh.
        ToggleNestedControls(true);

        checkBoxShowLabels.IsChecked = PlotProperties.ShowLabels;

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Returns all PieType values with Pie left out, in the order EnumProcessor gives them; items
    /// that are not PieType are kept.
    /// </summary>
    private System.Collections.Generic.List<object> FilterPieType()
    {
        var pieTypes = new System.Collections.Generic.List<object>();
        foreach (var item in EnumProcessor.GetAllValues(typeof(PieType)))
        {
            if (item is PieType pieType && pieType == PieType.Pie) { continue; }
            pieTypes.Add(item);
        }

        return pieTypes;
    }

    private void ToggleNestedControls(bool nested)
    {
        labelInnerDataField.Visibility = nested ? Visibility.Visible : Visibility.Collapsed;
        comboBoxInnerDataField.Visibility = nested ? Visibility.Visible : Visibility.Collapsed;
        labelOuterDataField.Visibility = nested ? Visibility.Visible : Visibility.Collapsed;
        comboBoxOuterDataField.Visibility = nested ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// With no stored label, an index past the end of the list falls back to 0 and the label is
    /// taken from LayoutFields at that index. For example, index 5 with 3 fields becomes 0 and the
    /// label becomes the first field. With a stored label, GetFieldNameAndIndex resolves it, and
    /// both stored values are replaced by its result before the box is selected.
    /// </summary>
    private void SetOuterDataField()
    {
        var graphLabel = PlotProperties.OuterGraphLabel;

        if (string.IsNullOrEmpty(graphLabel))
        {
            comboBoxOuterDataField.SelectedIndex = PlotProperties.OuterDataIndex >= comboBoxOuterDataField.Items.Count ? 0 : PlotProperties.OuterDataIndex;
            PlotProperties.OuterDataIndex = PlotProperties.OuterDataIndex >= comboBoxOuterDataField.Items.Count ? 0 : PlotProperties.OuterDataIndex;
            PlotProperties.OuterGraphLabel = LayoutFields[PlotProperties.OuterDataIndex];
            return;
        }

        var fieldNameIndex = GetFieldNameAndIndex(graphLabel);
        PlotProperties.OuterDataIndex = fieldNameIndex.Index;
        PlotProperties.OuterGraphLabel = fieldNameIndex.Name;

        comboBoxOuterDataField.SelectedIndex = PlotProperties.OuterDataIndex;
    }

    /// <summary>
    /// Same steps as SetOuterDataField, applied to the inner field.
    /// </summary>
    private void SetInnerDataField()
    {
        var graphLabel = PlotProperties.InnerGraphLabel;

        if (string.IsNullOrEmpty(graphLabel))
        {
            comboBoxInnerDataField.SelectedIndex = PlotProperties.InnerDataIndex >= comboBoxInnerDataField.Items.Count ? 0 : PlotProperties.InnerDataIndex;
            PlotProperties.InnerDataIndex = PlotProperties.InnerDataIndex >= comboBoxInnerDataField.Items.Count ? 0 : PlotProperties.InnerDataIndex;
            PlotProperties.InnerGraphLabel = LayoutFields[PlotProperties.InnerDataIndex];
            return;
        }

        var fieldNameIndex = GetFieldNameAndIndex(graphLabel);
        PlotProperties.InnerDataIndex = fieldNameIndex.Index;
        PlotProperties.InnerGraphLabel = fieldNameIndex.Name;

        comboBoxInnerDataField.SelectedIndex = PlotProperties.InnerDataIndex;
    }

    public override bool CanMoveNext()
    {
        // An unset field (index -1) lets the wizard move on without further checks.
        if (comboBoxInnerDataField.SelectedIndex < 0 || comboBoxOuterDataField.SelectedIndex < 0)
        {
            return true;
        }

        if (comboBoxInnerDataField.SelectedIndex == comboBoxOuterDataField.SelectedIndex)
        {
            InfoBoxWPF.ShowError(Localizable.Messages.VisualizationNestedPlotFieldsCannotBeSame.Text);
            return false;
        }

        // Combo box indexes are used directly on Layout.Fields, so LayoutFields must list the
        // fields in the same order.
        var innerDataType = ((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxInnerDataField.SelectedIndex].DataType;
        var outerDataType = ((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxOuterDataField.SelectedIndex].DataType;

        // Only Real, Integer and Decimal count as numeric; the error names the field by its
        // LayoutFields entry.
        if (!innerDataType.Equals(DataType.Real) && !innerDataType.Equals(DataType.Integer) && !innerDataType.Equals(DataType.Decimal))
        {
            var message = LayoutFields[comboBoxInnerDataField.SelectedIndex];
            InfoBoxWPF.ShowError(String.Format(Localizable.Messages.AnalyticsNonNumericData.Text, message));
            return false;
        }

        if (!outerDataType.Equals(DataType.Real) && !outerDataType.Equals(DataType.Integer) && !outerDataType.Equals(DataType.Decimal))
        {
            var message = LayoutFields[comboBoxOuterDataField.SelectedIndex];
            InfoBoxWPF.ShowError(String.Format(Localizable.Messages.AnalyticsNonNumericData.Text, message));
            return false;
        }

        return true;
    }

    public override bool CanMoveBack() => true;

    private void ComboBoxInnerDataField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skipped while RefreshView fills the controls; otherwise index and label are stored
        // together so they stay in step.
        if (_ModifiedByRefresh) { return; }
        PlotProperties.InnerDataIndex = comboBoxInnerDataField.SelectedIndex;
        PlotProperties.InnerGraphLabel = comboBoxInnerDataField.SelectedItem.ToString();
    }

    private void ComboBoxOuterDataField_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) { return; }
        PlotProperties.OuterDataIndex = comboBoxOuterDataField.SelectedIndex;
        PlotProperties.OuterGraphLabel = comboBoxOuterDataField.SelectedItem.ToString();
    }

    private void CheckBoxShowLabel_CheckedChanged(object sender, EventArgs e)
    {
        if(_ModifiedByRefresh) { return; }
        PlotProperties.ShowLabels = checkBoxShowLabels.IsChecked.Value;
    }

    private void EnumComboBoxOuterChartType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) { return; }
        // CurrentEnumValue is cast back to PieType, the EnumType that RefreshView gave this combo
        // box.
        PlotProperties.OuterChartType = (PieType) enumComboBoxOuterChartType.CurrentEnumValue;
    }
}
