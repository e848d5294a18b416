/*
 * Configures an unstack step in WPF. A layout grid pairs each column name with an unstack option,
 * radio buttons choose pivot or group-count mode, a numeric box holds the group count, and a
 * driver-values grid is shown only in pivot mode. Both grids bind to collections in an
 * UnstackViewModel, so user edits land there, and GetGridColumns and GetDriverValuesFromGrid read
 * them back. Column names come from SetExpressionMeta and are stored in static lists that every
 * instance shares. Setting PreviouslySelectedColumns restores a saved mapping through RefreshView,
 * and AutoFill derives pivot driver values from the commands before CommandIndex.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using System.Collections;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

#nullable disable
/// <summary>
/// Interaction logic for UnStackPropertiesControlWPF.xaml
/// </summary>
public partial class UnStackPropertiesControlWPF
{
    Selmerel.Core.IMetaObject _ExpressionMeta;
    public List<string> DriverValues { get; set; } = new List<string>();
    /// <summary>
    /// Holds FieldSelections and DriverValues, which are the grids' ItemsSource, along with the
    /// mode flags and NumberOfInputGroups.
    /// </summary>
    private UnstackViewModel UnstackItems { get; set; } = new UnstackViewModel();

    public UnStackPropertiesControlWPF()
    {
        InitializeComponent();
        CustomInitialization();
        // At construction PreviouslySelectedColumns is still null, so this ends in
        // InitializeUnStackGrid: group-count mode with a count of 2.
        RefreshView();
    }
    /// <summary>
    /// Static, so metadata set on one instance changes the column choices of every instance built
    /// or refreshed later.
    /// </summary>
    private static List<string> DatasetColumnsName { get; set; } = new List<string>();
    private static IEnumerable<string> NamesColumnMeta { get; set; } = new List<string>();
    private Selmerel.Core.IMetaObject ExpressionMeta
    {
        get => _ExpressionMeta;
        set
        {
            _ExpressionMeta = value;
            // The meta object must be non-null; otherwise dereferencing Elements throws.
            NamesColumnMeta = (from element in _ExpressionMeta.Elements.OfType<IMetaElement>() select element.Name).ToList();
            DatasetColumnsName = new List<string>(NamesColumnMeta);
        }
    }
    /// <summary>
    /// These lists feed the Unstack Option combo column; Pivot is offered only while pivot mode is
    /// checked.
    /// </summary>
    private static readonly List<string> UnStackingOptionsForPivot = new List<string>() { "Key", "Input", "Pivot" };
    private static readonly List<string> UnStackingOptionsForGroupCount = new List<string>() { "Key", "Input" };
    private UnStackMapperField _PreviouslySelectedColumns { get; set; }
    public UnStackMapperField PreviouslySelectedColumns
    {
        get => _PreviouslySelectedColumns;
        set
        {
            // A null value is ignored, so the earlier mapping stays and no refresh happens.
            if (value == null)
                return;

            _PreviouslySelectedColumns = value;
            RefreshView();
        }
    }

    public ObservableCollection<DataPrepUICommandInfo> CommandList { get; set; }

    /// <summary>
    /// Number of earlier commands AutoFill passes on; for example, 3 takes CommandList[0] to [2]. A
    /// value above CommandList.Count makes the indexer throw inside AutoFill's catch.
    /// </summary>
    public int CommandIndex { get; set; }

    private void SetValidationRules()
    {
        LayoutGrid.RowValidationRules.Add(new NoRowsSelectedValidationRule(LayoutGrid, ""));
        LayoutGrid.RowValidationRules.Add(new DuplicateRowsSelectedValidationRule(LayoutGrid, Localizable.Messages.ErrorDuplicateColumn.Text, DataPrepConstants.ColumnName));
        LayoutGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(DriverFieldsDataGridView, new List<string>() { DataPrepConstants.DriverValueText }, Localizable.Messages.CantAllowZeroDriverValuesUnstack.Text));
    }

    private void CustomInitialization()
    {
        this.LocalizeStrings();
        SetEventsToControls();
        SetPictureBoxImage();
    }
    protected override void RefreshView()
    {
        SetSelmerelDataGridProperties();
    }
    private void SetEventsToControls()
    {
        PivotRadioButton.Checked += PivotRadioButton_CheckedChanged;
        GroupCountRadioButton.Checked += GroupCountRadioButton_CheckedChanged;
        AutoFillButton.Click += AutoFillButton_Click;
        NumericUpdownGroupCount.ValueChanged += NumericUpdownGroupCount_ValueChanged;
        GroupBoxLayoutEditor.SizeChanged += GroupBoxLayoutEditor_SizeChanged;
        LayoutGrid.SelectionChanged += LayoutGrid_SelectionChanged;
    }

    private void LayoutGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        DataGridValidationHelpers.ClearNewItemPlaceHolderError(LayoutGrid);
    }

    private void GroupBoxLayoutEditor_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        AdjustColumnWidths();
    }

    private void NumericUpdownGroupCount_ValueChanged(object sender, EventArgs e)
    {
        UnstackItems.NumberOfInputGroups = NumericUpdownGroupCount.Value;
    }

    private void PivotRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Checked fires only when a button becomes checked; the IsChecked test still guards the
        // handler.
        if (PivotRadioButton.IsChecked.GetValueOrDefault())
        {
            NumericUpdownGroupCount.IsEnabled = false;

            GroupBoxDriverValues.Visibility = Visibility.Visible;
            // The other mode is unchecked here in code so the two modes stay exclusive. Unchecking
            // does not raise Checked, so the other handler does not run.
            GroupCountRadioButton.IsChecked = false;
            UnstackItems.PivotRadioButton = true;
            UnstackItems.GroupCountRadioButton = false;
            // Rebuilding the columns swaps in the option list that includes Pivot.
            BuildColumnsForDataGridView();
            BuildColumnsForDriverValueDataGridView();
        }
    }
    private void GroupCountRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (GroupCountRadioButton.IsChecked.GetValueOrDefault())
        {
            NumericUpdownGroupCount.IsEnabled = true;
            // Driver values are dropped on switching to group count, so switching back to pivot
            // starts with an empty driver grid.
            UnstackItems.DriverValues.Clear();
            GroupBoxDriverValues.Visibility = Visibility.Hidden;
            PivotRadioButton.IsChecked = false;
            UnstackItems.GroupCountRadioButton = true;
            UnstackItems.PivotRadioButton = false;
            BuildColumnsForDataGridView();
        }
    }
    private void AutoFillButton_Click(object sender, EventArgs e)
    {
        // Any exception is swallowed, leaving the driver grid as it was.
        try
        {
            AutoFillInfoIcon.ShowIcon();
            string selectedColumn = string.Empty;
            // This placeholder instance is replaced once a pivot row is found.
            var atlDriverValuesHelper = new AtlDriverValuesHelper(null, null);
            bool driverValuesFound = false;

            foreach (FieldSelection fieldSelection in UnstackItems.FieldSelections)
            {
                // The match is case-insensitive, and a null option never matches. Only the first
                // pivot row is used because of the break.
                if (fieldSelection.UnstackOption?.ToLower() == "pivot".ToLower())
                {
                    selectedColumn = fieldSelection.ColumnName;

                    var selectedColumnRelatedCommands = new List<DataPrepUICommandInfo>();
                    for (int i = 0; i < CommandIndex; i++)
                    {
                        selectedColumnRelatedCommands.Add(CommandList[i]);
                    }

                    atlDriverValuesHelper = new AtlDriverValuesHelper(selectedColumn, selectedColumnRelatedCommands);
                    DriverValues = atlDriverValuesHelper.GetDriverValues().ToList();
                    driverValuesFound = true;
                    break;
                }
            }

            // Without a pivot row, validation runs so the grid shows its error instead of filling
            // driver values.
            if (!driverValuesFound)
            {
                IsUnStackGridValid();
                return;
            }

            FillDriverValues(DriverValues);
        }
        catch
        {
            // ignored
        }
    }
    public bool IsPivotChecked()
    {
        return PivotRadioButton.IsChecked.GetValueOrDefault();
    }
    public bool IsGroupCountChecked()
    {
        return GroupCountRadioButton.IsChecked.GetValueOrDefault();
    }
    public double? GetGroupCount()
    {
        return NumericUpdownGroupCount.Value;
    }
    public void AddRowsToGridView(UnStackMapperField unStackMapper)
    {
        // Rows are restored before the mode is set, because setting IsChecked raises the radio
        // handlers, which rebuild the columns over UnstackItems.FieldSelections.
        FillFieldSelection(unStackMapper);

        if (unStackMapper.IsPivotChecked)
        {
            GroupCountRadioButton.IsChecked = false;
            PivotRadioButton.IsChecked = true;
            NumericUpdownGroupCount.IsEnabled = false;
            FillDriverValues(unStackMapper.DriverValues);
            if (unStackMapper?.PivotColumn != null)
            {
                // The pivot column is kept on the mapper apart from Rows, so it comes back as an
                // extra row tagged Pivot.
                UnstackItems.FieldSelections.Add(new FieldSelection() { ColumnName = unStackMapper.PivotColumn.Name.Token.ToString(), UnstackOption = "Pivot" });
            }
        }
        else
        {
            GroupCountRadioButton.IsChecked = true;
            PivotRadioButton.IsChecked = false;
            NumericUpdownGroupCount.IsEnabled = true;
            // Setting Value raises ValueChanged, which copies the count into NumberOfInputGroups.
            NumericUpdownGroupCount.Value = (double)unStackMapper.GroupCount;
        }
    }

    private void FillFieldSelection(UnStackMapperField unStackMapper)
    {
        UnstackItems.FieldSelections.Clear();

        foreach (UnStackMapperRow row in unStackMapper.Rows)
        {
            UnstackItems.FieldSelections.Add(new FieldSelection()
            {
                ColumnName = row.ColumnName,
                UnstackOption = row.UnStackingOption
            });
        }
    }

    private void SetSelmerelDataGridProperties()
    {
        _ModifiedByRefresh = true;
        SetGridProperties();
        BuildColumnsForDataGridView();
        BuildColumnsForDriverValueDataGridView();
        _ModifiedByRefresh = false;

        // A saved mapping with at least one row replaces the defaults; an empty or missing one
        // gets the group-count defaults.
        if (PreviouslySelectedColumns != null && PreviouslySelectedColumns.Rows.Count > 0)
        {
            AddRowsToGridView(PreviouslySelectedColumns);
        }
        else
            InitializeUnStackGrid();
    }

    private void InitializeUnStackGrid()
    {
        _ModifiedByRefresh = true;
        // Pivot is unchecked before group count is checked, and the group-count handler then
        // clears the driver values and rebuilds the layout columns with Key and Input.
        PivotRadioButton.IsChecked = false;
        NumericUpdownGroupCount.IsEnabled = true;
        GroupCountRadioButton.IsChecked = true;
        GroupBoxDriverValues.Visibility = Visibility.Hidden;
        // The default count of 2 also reaches NumberOfInputGroups through ValueChanged.
        NumericUpdownGroupCount.Value = 2;
        _ModifiedByRefresh = false;
    }
    private void SetGridProperties()
    {
        LayoutGrid.CanUserDeleteRows = true;
        LayoutGrid.AutoGenerateColumns = false;
        LayoutGrid.Columns.Clear();

        DriverFieldsDataGridView.CanUserDeleteRows = true;
        DriverFieldsDataGridView.AutoGenerateColumns = false;
        DriverFieldsDataGridView.Columns.Clear();
    }
    private void BuildColumnsForDataGridView()
    {
        LayoutGrid.Columns.Clear();

        // The Column Name combo is added only after metadata has supplied names; otherwise the
        // grid has only the Unstack Option column.
        if (DatasetColumnsName != null && DatasetColumnsName.Count > 0)
        {
            LayoutGrid.AddComboBoxColumn("Column Name", DatasetColumnsName.ToList(), nameof(FieldSelection.ColumnName));
        }

        // The option list follows the current mode, so callers set the radio state first; each
        // radio handler calls this again after a change.
        LayoutGrid.AddComboBoxColumn("Unstack Option", IsPivotChecked() ? UnStackingOptionsForPivot : UnStackingOptionsForGroupCount, nameof(FieldSelection.UnstackOption));
        LayoutGrid.ItemsSource = UnstackItems.FieldSelections;
        AdjustColumnWidths();
    }
    private void BuildColumnsForDriverValueDataGridView()
    {
        DriverFieldsDataGridView.Columns.Clear();
        DriverFieldsDataGridView.AddTextColumn("Driver Field Value", nameof(DriverValue.DriverValueText));
        DriverFieldsDataGridView.ItemsSource = UnstackItems.DriverValues;
        // Star width lets the single driver column fill the grid.
        DriverFieldsDataGridView.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
    }
    private void FillDriverValues(List<string> driverValues)
    {
        UnstackItems.DriverValues.Clear();

        // A null list throws here; an empty one leaves the driver grid empty.
        foreach (var driverValue in driverValues)
        {
            UnstackItems.DriverValues.Add(new DriverValue() { DriverValueText = driverValue });
        }
    }
    private void SetPictureBoxImage()
    {
        AutoFillInfoIcon.SetToolTipText("Please wait as the auto-fill command captures driver values from the dataset.");
    }
    public void SetExpressionMeta(Selmerel.Core.IMetaObject metaObject)
    {
        ExpressionMeta = metaObject;
    }
    public bool IsUnStackGridValid()
    {
        // Validation has two stages. First, only the UnStackValidationRule runs, with the group
        // count, both mode flags and the driver row count.
        LayoutGrid.RowValidationRules.Clear();
        var isValid = DataGridValidationHelpers.TriggerSpecificGridRule(LayoutGrid, new UnStackValidationRule(LayoutGrid, UnstackItems.NumberOfInputGroups, IsPivotChecked(), IsGroupCountChecked(), DriverFieldsDataGridView.Items.Count), DataPrepConstants.UnStack, true);

        if (isValid)
        {
            // The second stage runs only if the first passes: these rules run together, and the
            // duplicate-name check follows only if they pass too.
            LayoutGrid.RowValidationRules.Add(new NoRowsSelectedValidationRule(LayoutGrid, ""));
            LayoutGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(DriverFieldsDataGridView, new List<string>() { DataPrepConstants.DriverValueText }, Localizable.Messages.CantAllowZeroDriverValuesUnstack.Text));
            LayoutGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(LayoutGrid, new List<string>() { DataPrepConstants.ColumnName, DataPrepConstants.UnstackOption }, ""));
            isValid = DataGridValidationHelpers.TriggerGridRules(LayoutGrid, DataPrepConstants.UnStack);

            if (isValid)
                isValid = DataGridValidationHelpers.TriggerSpecificGridRule(LayoutGrid, new DuplicateRowsSpecificIndexValidationRule(LayoutGrid, "", DataPrepConstants.ColumnName));
        }

        // All rules are removed afterwards, so they do not fire again while the user keeps
        // editing.
        LayoutGrid.RowValidationRules.Clear();
        return isValid;
    }
    public List<AtlColumn> GetGridColumns(string typeOfColumn)
    {
        List<AtlColumn> columns = new List<AtlColumn>();

        foreach (var fieldSelection in UnstackItems.FieldSelections)
        {
            // The comparison is exact and case-sensitive, unlike AutoFill's. For example, "Key"
            // returns only rows whose option is exactly Key, and each result is typed as a string
            // column.
            if (fieldSelection.UnstackOption == typeOfColumn)
            {
                columns.Add(new AtlColumn(new AeIdentifier(fieldSelection.ColumnName)) { DataType = new AtlDataType(DataType.String) });
            }
        }

        return columns;
    }
    public List<AtlConstant> GetDriverValuesFromGrid()
    {
        var driverValues = new List<AtlConstant>();

        foreach (var driverValue in UnstackItems.DriverValues)
        {
            // Every driver value becomes a string constant, whatever text was entered.
            driverValues.Add(new AtlConstant(new AeConstant(driverValue.DriverValueText, DataType.String)));
        }

        return driverValues;
    }
    /// <summary>
    /// Width is split evenly, then the UnStackGroupBoxColumnWidth constant and 10 more are taken
    /// off. For example, a 400 box with 5+5 margins and 2 columns gives 195 minus the constant
    /// minus 10 per column. A narrow or not yet laid out box would make this negative, so it is
    /// kept at zero.
    /// </summary>
    private void AdjustColumnWidths()
    {
        double groupBoxWidth = GroupBoxLayoutEditor.ActualWidth;
        double gridMarginLeft = LayoutGrid.Margin.Left;
        double gridMarginRight = LayoutGrid.Margin.Right;
        double totalMargin = gridMarginLeft + gridMarginRight;
        double availableWidth = groupBoxWidth - totalMargin;

        int columnCount = LayoutGrid.Columns.Count;

        if (columnCount > 0)
        {
            double columnWidth = (availableWidth) / columnCount - DataPrepConstants.UnStackGroupBoxColumnWidth;

            foreach (DataGridColumn column in LayoutGrid.Columns)
            {
                column.Width = new DataGridLength(Math.Max(0, columnWidth - 10));
            }
        }
    }
    public void OnCancelChanges()
    {
        // Clearing the bound collections empties both grids; the pending row and cell edits are
        // then cancelled.
        UnstackItems.FieldSelections.Clear();
        UnstackItems.DriverValues.Clear();
        LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
        LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
    }
}
