/*
 * A WPF panel where the user lists columns to remove: each row of LayoutGrid is a NameViewModel
 * whose Name is picked from a combo-box column filled with the grid's column metadata. Setting
 * SelectColumnProperties stores the metadata and earlier choices on the ColumnGridWPF helper,
 * rebuilds the combo column, rebinds the grid to removeColumns, refills the rows and installs the
 * all-rows validation rule. Reading it packs the same metadata with the names now in the rows.
 * Column widths are recomputed on every group box resize and after each rebuild, and IsPanelValid
 * hands validation to the helper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataGridViewModels;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class DataPrepRemoveColumnControlWPF
{
    public ColumnGridWPF _ColumnGridWPF { get; set; }
    
    public GridColumnPropertiesWPF SelectColumnProperties
    {
        // Each read builds a fresh object from the current metadata and row names, with null as
        // the third argument, so later edits to the grid do not change a copy already handed out.
        get => new(_ColumnGridWPF.ColumnMeta, ExtractCellNamesFromColumnGrid(), null);
        set => UpdateRemoveColumnControl(value);
    }

    /// <summary>
    /// After the first update this collection is the grid's ItemsSource, and the same instance is
    /// handed to the validation rule, so rows and rule always see one list.
    /// </summary>
    public ObservableCollection<NameViewModel> removeColumns = new ObservableCollection<NameViewModel>();

    public DataPrepRemoveColumnControlWPF()
    {
        InitializeComponent();
        _ColumnGridWPF = new ColumnGridWPF(LayoutGrid, _ModifiedByRefresh);
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        LocalizeStrings();
        SetLayoutGridProperties();
        SetEventsToControls();
    }

    private void SetEventsToControls()
    {
        RemoveColumnGroupBox.SizeChanged += RemoveColumnGroupBox_SizeChanged;
    }

    private void SetLayoutGridProperties()
    {
        LayoutGrid.CanUserDeleteRows = true;
        LayoutGrid.AutoGenerateColumns = false;
        LayoutGrid.CanUserAddRows = true;
    }


    private void RemoveColumnGroupBox_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        AdjustColumnWidths();
    }

    private void AdjustColumnWidths()
    {
        try
        {
            // Both margins are subtracted twice. For example, a 400 wide group box with margins of
            // 10 on each side leaves 400 - 20 - 20 = 360.
            var availableWidth = RemoveColumnGroupBox.ActualWidth - LayoutGrid.Margin.Left * 2 -
                                 LayoutGrid.Margin.Right * 2; // get available space (width) for the data layout grid
            var columnsAvailable = LayoutGrid.Columns.Count; // count no of columns

            if (columnsAvailable > 0)
            {
                // With 2 columns the 360 above gives each column 180 minus SingleColumnGridWidth,
                // clamped at 0 so a narrow box never yields a negative width.
                var width = Math.Max(0, availableWidth / columnsAvailable -
                            DataPrepConstants.SingleColumnGridWidth); // specify width of individual column

                foreach (DataGridColumn gridColumn in LayoutGrid.Columns)
                {
                    gridColumn.Width = new DataGridLength(width);
                }
            }
        }
        catch
        {
            // ignored
        }
    }

    private void UpdateRemoveColumnControl(GridColumnPropertiesWPF properties)
    {
        _ColumnGridWPF.ColumnMeta = properties.GridColumns;
        _ColumnGridWPF.PreviousSelectedColumns = properties.PreviouslySelectedColumns;
        BuildColumnsForDataGridView(properties.GridColumns);
        // Clearing the source first makes the grid re-read the collection even though the same
        // instance is assigned again.
        LayoutGrid.ItemsSource = null;
        LayoutGrid.ItemsSource = removeColumns;
        // Rows are added only after the combo column exists and the grid is bound, so each row
        // shows its name in the new column.
        AddRowsToGridView(_ColumnGridWPF.PreviousSelectedColumns);
        // Each call replaces any earlier rule, so only one copy stays on the grid.
        AddAllRowsSelectedValidationRule();
    }

    private void AddRowsToGridView(IEnumerable<string> columnList)
    {
        // A null list returns before the flag or the rows change, leaving the existing rows in
        // place.
        if (columnList == null)
        {
            return;
        }

        // _ModifiedByRefresh stays true while the collection is cleared and refilled, and is set
        // back to false once the last row is added.
        _ModifiedByRefresh = true;
        removeColumns.Clear();
        
        foreach (var c in columnList)
        {
            removeColumns.Add(new NameViewModel { Name = c });
        }
        
        _ModifiedByRefresh = false;
    }

    private void BuildColumnsForDataGridView(IEnumerable<string> columnList)
    {
        LayoutGrid.Columns.Clear();
        LayoutGrid.AddComboBoxColumn("Column Names(s)", columnList, nameof(NameViewModel.Name), false, null);
        AdjustColumnWidths();
    }
    
    private IEnumerable<string> ExtractCellNamesFromColumnGrid()
    {
        var columnNames = new List<string>();

        // Every row in the grid is returned, not only the rows the user has highlighted.
        foreach (var viewModel in removeColumns)
        {
            columnNames.Add(viewModel.Name);
        }

        return columnNames;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        RemoveColumnGroupBox.Header = "Remove Columns";
    }

    private void AddAllRowsSelectedValidationRule()
    {
        var allRowsSelectedValidationRule = new AllRowsSelectedValidationRule<NameViewModel>
        {
            RemoveColumns = removeColumns,
            ColumnMeta = _ColumnGridWPF.ColumnMeta,
            LayoutGrid = _ColumnGridWPF.LayoutGrid
        };

        var rules = _ColumnGridWPF.LayoutGrid.RowValidationRules;
        // The loop runs backwards so RemoveAt does not shift an unvisited rule into an index that
        // has already been checked.
        for (var i = rules.Count - 1; i >= 0; i--)
        {
            if (rules[i] is AllRowsSelectedValidationRule<NameViewModel>)
            {
                rules.RemoveAt(i);
            }
        }

        _ColumnGridWPF.LayoutGrid.RowValidationRules.Add(allRowsSelectedValidationRule);
    }

    public bool IsPanelValid()
    {
        return _ColumnGridWPF.ValidateAllRows();
    }

    public void ClearValidationErrors()
    {
        // The row edit is cancelled before the cell edit, discarding any half-typed value together
        // with the row's pending error state.
        LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
        LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
    }
}
