/*
 * Shows the first table of a DataSet in a read-only WPF grid and turns header gestures into events
 * for a host: double-click rename, drag reorder, data-type menu choice and header click. The
 * constructor strips the ObjectPath column, stores the per-column types and culture, and hooks
 * handlers. Loaded re-hooks them, binds the table's DefaultView, applies date converters and sizes
 * columns; Unloaded unhooks them. When columns are generated, relation and key columns are hidden,
 * boolean columns become text columns, and headers become GridUICreationFilter objects that carry
 * each column's NameAndDataType. Header clicks select every cell of a column and pass the rows to
 * visualization.
 */
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.UserInterface;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

public partial class AtlDataGridWPF : SelmerelUltraGridWPF
{
    public delegate void ColumnHeaderClicked();

    public delegate void ColumnHeaderDataTypeChanged(object sender, EventArgs e, string columnName);

    /// <summary>
    /// Raised with the dragged column's header text and its new display index.
    /// </summary>
    public delegate void ColumnHeaderDragged(string columnName, int index);

    public delegate void ColumnHeaderRename(string oldName, string newName);

    /// <summary>
    /// GetCurrentFieldDataType fills CurrentSelectedFieldDataType from this name by looking it up
    /// in NamesAndDataTypes, leaving null when the name is null or unmatched.
    /// </summary>
    public string CurrentSelectedField;
    public string CurrentSelectedFieldDataType;

    private DataSet data;

    /// <summary>
    /// One text box serves every rename; while editing it replaces the header's Content.
    /// </summary>
    private TextBox RenameTextBox = new();
    private DataGridColumnHeader CurrentColumnHeader { get; set; }
    /// <summary>
    /// Holds one entry per NamesAndDataTypes item in the same order; VisualizeColumn looks entries
    /// up by grid column position.
    /// </summary>
    private List<Core.DataType> ColumnDataTypes { get; set; }
    private List<NameAndDataType> NamesAndDataTypes { get; set; }

    /// <summary>
    /// Captured at double-click; it is the old name in the rename event, and a blank value blocks
    /// the commit.
    /// </summary>
    private string OldName { get; set; }

    private AtlDataVisualization DataVisualization { get; set; } = new();
    /// <summary>
    /// One drag can change the display index of several columns, each raising
    /// ColumnDisplayIndexChanged; this counter, reset on every left mouse-down, lets only the first
    /// change be reported.
    /// </summary>
    private int ColumnDisplayIndexChangedCount { get; set; }

    public IAtlCommandEditorController AtlCommandEditorController { get; set; }

    /// <summary>
    /// Rebuilt from SelectedCells on each read, as distinct columns in first-seen order.
    /// </summary>
    public List<DataGridColumn> SelectedColumns
    {
        get { return GetSelectedColumns(); }
    }

    /// <summary>
    /// Columns selected by a header click; right-click keeps the current selection when its column
    /// is already listed.
    /// </summary>
    public List<DataGridColumn> AllCellsSelectedColumns { get; } = new();

    public event ColumnHeaderDragged OnHeaderDragged;
    public event ColumnHeaderRename OnHeaderRename;
    public event ColumnHeaderClicked OnHeaderClick;
    public event ColumnHeaderDataTypeChanged OnHeaderChangeDataType;

    /// <summary>
    /// The table must exist at index 0. Header creation indexes table and grid columns by the same
    /// positions as namesAndDataTypes, so the list must not be longer than either. Binding waits
    /// until OnLoaded.
    /// </summary>
    public AtlDataGridWPF(DataSet dataSet, List<NameAndDataType> namesAndDataTypes)
    {
        InitializeComponent();
        InitializeGrid();
        AdjustTable(dataSet.Tables[0]);
        NamesAndDataTypes = namesAndDataTypes;
        ColumnDataTypes = GetColumnTypes(namesAndDataTypes);
        data = dataSet;

        var currentCulture = System.Globalization.CultureInfo.CurrentCulture;

        // The culture is captured once, here, and shared with both converters.
        DateTimeDisplayConverter.SetClientCulture(currentCulture);
        ValueConverter.SetPreservedCulture(currentCulture);

        SubscribeToEvents();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The constructor already subscribed and Loaded can fire again after an unload, so
        // handlers are removed first to avoid attaching them twice.
        UnsubscribeFromEvents();
        SubscribeToEvents();
        var initialColumnCount = data.Tables[0].Columns.Count;
        ItemsSource = data.Tables[0].DefaultView;

        // Apply DateTime converters after binding
        ApplyDateTimeConverters();

        // Uses the column count taken before binding.
        AdjustColumnWidths(initialColumnCount);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        UnsubscribeFromEvents();
    }

    private void InitializeGrid()
    {
        CanUserAddRows = false;
        CanUserDeleteRows = false;
        // Cell-level selection lets a header click select a whole column by adding each of its
        // cells.
        SelectionUnit = DataGridSelectionUnit.Cell;
        IsReadOnly = true;
        CanUserSortColumns = false;
    }

    private void AdjustTable(DataTable table)
    {
        // Removes the column from the caller's table itself, not from a copy.
        if (table.Columns.Cast<DataColumn>().Any(col => col.ColumnName == Localizable.Strings.ObjectPath))
        {
            table.Columns.Remove(Localizable.Strings.ObjectPath);
        }

        AdjustColumnWidths(table.Columns.Count);
    }

    public void VisualizeColumn(DataGridColumn column, bool sync = false)
    {
        // Position in Columns, not display order, so a dragged column still maps to its
        // ColumnDataTypes entry; a position past the list falls back to Unknown.
        var columnIndex = Columns.IndexOf(column);
        // Expects the header to be a GridUICreationFilter, as set during column generation.
        var col = ((GridUICreationFilter)column.Header).NamesAndDataType.Name;
        var columnDataType = columnIndex < ColumnDataTypes.Count ? ColumnDataTypes[columnIndex] : DataType.Unknown;

        var columnData = new List<object>();

        // Whole rows are passed along with the column index, not the cell values alone.
        foreach (DataRowView item in Items)
        {
            columnData.Add(item);
        }

        DataVisualization.VisualizeData(columnData.ToArray(), columnIndex, col, columnDataType, sync);
    }

    /// <summary>
    /// Counts row errors and column errors separately. Example: row 3 with row error "bad" and
    /// column Age error "[] too large" gives "Row 3: bad" and "Row 3, Column Age: too large", count
    /// 2. An exception gives count 0 with its own message.
    /// </summary>
    public ValidationErrorResult GetValidationErrors()
    {
        try
        {
            // Ensure data is a DataView and not null
            var dataView = ItemsSource as DataView;
            // With nothing bound yet, no errors are reported.
            if (dataView == null)
            {
                return new ValidationErrorResult(0, "No Validation errors");
            }

            // List to hold validation error messages
            List<string> validationErrors = new List<string>();
            var table = data.Tables[0];

            // Iterate over each row in the DataView
            for (int rowIndex = 0; rowIndex < dataView.Count; rowIndex++)
            {
                DataRowView rowView = dataView[rowIndex];
                if (rowView?.Row == null) continue;
                DataRow row = rowView.Row;
                string rowError = row.RowError;
                if (!string.IsNullOrWhiteSpace(rowError))
                {
                    // Row numbers are 1-based positions in the view, and the "[] " prefix is
                    // removed from the message.
                    validationErrors.Add($"Row {rowIndex + 1}: {rowError.Replace("[] ", "").Trim()}");
                }

                foreach (DataColumn column in table.Columns)
                {
                    if (column == null) continue;
                    var columnError = row.GetColumnError(column.ColumnName);
                    if (!string.IsNullOrWhiteSpace(columnError))
                    {
                        validationErrors.Add(
                            $"Row {rowIndex + 1}, Column {column.ColumnName}: {columnError.Replace("[] ", "").Trim()}");
                    }
                }
            }

            var rows = validationErrors.Count;
            return new ValidationErrorResult(rows,
                rows == 0 ? "No Validation errors" : string.Join("\n  ", validationErrors));
        }
        catch
        {
            return new ValidationErrorResult(0, "Error occurred while retrieving errors");
        }
    }

    /// <summary>
    /// Must list the same handlers as UnsubscribeFromEvents so that OnLoaded's
    /// unsubscribe-then-subscribe stays balanced.
    /// </summary>
    private void SubscribeToEvents()
    {
        LostFocus += AtlDataGrid_GridLostFocus;
        AutoGeneratedColumns += AtlDataGridWPF_AutoGeneratedColumns;
        ColumnDisplayIndexChanged += AtlDataGridWPF_ColumnDisplayIndexChanged;
        PreviewMouseLeftButtonDown += AtlDataGridWPF_PreviewMouseLeftButtonDown;
        // PreviewMouseRightButtonUp is handled in XAML style

        RenameTextBox.KeyDown += RenameTextBoxOnKeyDown;
    }

    /// <summary>
    /// Marks the base grid's mouse-up as handled; header clicks go through the header mouse-up
    /// handlers below.
    /// </summary>
    protected override void SelmerelDataGridWpf_MouseUp(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void UnsubscribeFromEvents()
    {
        LostFocus -= AtlDataGrid_GridLostFocus;
        AutoGeneratedColumns -= AtlDataGridWPF_AutoGeneratedColumns;
        ColumnDisplayIndexChanged -= AtlDataGridWPF_ColumnDisplayIndexChanged;
        PreviewMouseLeftButtonDown -= AtlDataGridWPF_PreviewMouseLeftButtonDown;
        // MouseUp handlers are in XAML style now
        RenameTextBox.KeyDown -= RenameTextBoxOnKeyDown;
    }

    private void AtlDataGridWPF_AutoGeneratedColumns(object sender, EventArgs e)
    {
        var grid = sender as DataGrid;
        var dt = data.Tables[0];
        var relations = dt?.ParentRelations;
        var parentColumns = new List<DataColumn>();

        var columns = dt?.Columns;
        // A parent relation's child columns are this table's references to the parent table,
        // collected so they can be hidden.
        foreach (DataRelation parentRelation in relations)
        {
            parentColumns.AddRange(parentRelation.ChildColumns);
        }

        if (columns == null) return;

        // Order matters: captions are set first, the boolean replacements copy those headers, and
        // the modern headers then overwrite headers by position.
        UpdateGridColumnsVisibility();
        ReplaceBooleanColumnsWithText();
        CreateAndSetModernColumnHeaders();

        return;

        void UpdateGridColumnsVisibility()
        {
            for (var i = 0; i < grid?.Columns.Count; i++)
            {
                // Hidden when the grid has more columns than the table, when the column belongs to
                // a parent relation, or when it is a KeyColumn.
                if (i >= columns.Count || parentColumns?.Contains(columns[i]) == true || columns[i] is KeyColumn)
                {
                    grid.Columns[i].Visibility = Visibility.Collapsed;
                }
                else
                {
                    grid.Columns[i].Header = columns[i].Caption;
                }
            }
        }

        void CreateAndSetModernColumnHeaders()
        {
            for (var i = 0; i < NamesAndDataTypes.Count; i++)
            {
                var col = columns[i];
                var newCol = Columns[i];
                var gridHeader = new GridUICreationFilter { NamesAndDataType = NamesAndDataTypes[i] };
                newCol.Header = gridHeader;
                gridHeader.OnMenuItemClick += DataTypeMenuOnItemClicked;

                // Pins the generated width as the minimum, then lets star sizing share any extra
                // space.
                newCol.MinWidth = newCol.ActualWidth;
                newCol.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        void ReplaceBooleanColumnsWithText()
        {
            for (var i = 0; i < grid?.Columns.Count; i++)
            {
                if (i >= columns.Count) continue;
                var col = columns[i];
                // A boolean column is replaced at the same index by a text column bound through
                // BooleanToTextConverter, so later index-based steps still line up.
                if (col.DataType != typeof(bool) && col.DataType != typeof(bool?)) continue;
                var newCol = new DataGridTextColumn
                {
                    Header = grid.Columns[i].Header,
                    Binding = new Binding(col.ColumnName) { Converter = new BooleanToTextConverter() }
                };
                grid.Columns[i] = newCol;
            }
        }
    }

    private void AtlDataGrid_GridLostFocus(object sender, EventArgs e)
    {
        // Clears row selection on lost focus.
        SelectedItems.Clear();
    }

    private void RenameTextBoxOnKeyDown(object sender, KeyEventArgs e)
    {
        // Escape cancels the edit and Enter commits it; other keys go to the text box.
        if (e.Key == Key.Escape)
        {
            ReanmeHeaderHideVisibillity();
            return;
        }

        if (e.Key == Key.Enter)
        {
            CommitRenameTextBox();
        }
    }

    private void ReanmeHeaderHideVisibillity()
    {
        RenameTextBox.Visibility = Visibility.Collapsed;
        // Puts the column's header object back in place of the text box.
        ResetColumnHeaderOnGrid();
    }

    private void DataGridColumnHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Only headers showing a GridUICreationFilter can be renamed, so a header already showing
        // the text box is ignored.
        if (sender is not DataGridColumnHeader currentHeader) return;
        if (currentHeader.Content is not GridUICreationFilter currentColumnHeader) return;

        CurrentColumnHeader = currentHeader;
        OldName = currentColumnHeader.NamesAndDataType.Name;
        RenameTextBox.Clear();
        RenameTextBox.Text = currentColumnHeader.NamesAndDataType.Name;
        RenameTextBox.Width = currentHeader.ActualWidth;
        currentHeader.Content = RenameTextBox;
        // Deferred to Render priority so focus and select-all run after the text box has become
        // the header's content.
        RenameTextBox.Dispatcher.BeginInvoke(() =>
        {
            RenameTextBox.Visibility = Visibility.Visible;
            RenameTextBox.Focus();
            RenameTextBox.SelectAll();
        }, DispatcherPriority.Render);
    }

    private void AtlDataGridWPF_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Each mouse-down starts a new drag, so the next index change is counted as the first.
        ResetColumnDisplayIndexChangedCount();

        var renameTextBoxPosition = Mouse.GetPosition(RenameTextBox);
        Rect textBoxBounds = new(0, 0, RenameTextBox.ActualWidth, RenameTextBox.ActualHeight);

        // The pointer position is relative to the text box, so a point inside the rectangle from
        // (0,0) to its size is a click on the box; any other click abandons the rename without
        // raising an event.
        if (!textBoxBounds.Contains(renameTextBoxPosition))
        {
            ResetColumnHeaderOnGrid();
        }
    }

    private void AtlDataGridWPF_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
    {
        if (sender == null) return;
        if (e.Column.Header is not GridUICreationFilter gridUiCreationFilter) return;

        ColumnDisplayIndexChangedCount++;

        // Only the first change after a mouse-down is reported, with that column's new display
        // index.
        if (ColumnDisplayIndexChangedCount != 1) return;
        var columnName = gridUiCreationFilter.ColumnHeader.Text;

        CreateMoveCommandRecipe(columnName, e.Column.DisplayIndex);
    }

    private void DataTypeMenuOnItemClicked(object sender, EventArgs e)
    {
        if (sender is not MenuItem menuItem) return;
        // The clicked menu item's DataContext is expected to be the header object; its header text
        // names the column.
        if (menuItem.DataContext is not GridUICreationFilter gridUiCreationFilter) return;
        var columnName = gridUiCreationFilter.ColumnHeader.Text;
        CreateDataTypeChangeCommandRecipe(sender, e, columnName);
    }

    private void AtlDataGridWPF_RightMouseButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Clicks whose source is a SelmerelDynamicImage are left to that element.
        if (e.OriginalSource is SelmerelDynamicImage || sender is not DataGridColumnHeader header) return;

        // Right-clicking a column that is already selected keeps a multi-column selection;
        // otherwise the selection is replaced by this column.
        if (!AllCellsSelectedColumns.Contains(header.Column))
        {
            SelectedCells.Clear();
            AllCellsSelectedColumns.Clear();
            AddCellsToSelectedCells(header);
            AllCellsSelectedColumns.Add(header.Column);
        }

        VisualizeColumn(header.Column);

        // The popup is requested from the host through OnHeaderClick.
        ShowPopupMenu();
    }

    private void AtlDataGridWPF_LeftMouseButtonUp(object sender, MouseButtonEventArgs e)
    {

        if (sender is not DataGridColumnHeader header) 
        {
            return;
        }
        
        // Without either Ctrl key the click replaces the selection; with Ctrl it adds this column.
        if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
        {
            SelectedCells.Clear();
            AllCellsSelectedColumns.Clear();
        }

        AddCellsToSelectedCells(header);
        AllCellsSelectedColumns.Add(header.Column);
        
        VisualizeColumn(header.Column);

    }

    /// <summary>
    /// Adds one cell per item for the header's column, skipping cells already selected.
    /// </summary>
    private void AddCellsToSelectedCells(DataGridColumnHeader header)
    {
        foreach (object item in Items)
        {
            var cellInfo = new DataGridCellInfo(item, header.Column);
            if (!SelectedCells.Contains(cellInfo)) SelectedCells.Add(cellInfo);
        }
    }

    protected override void ShowPopupMenu()
    {
        OnHeaderClick?.Invoke();
    }

    #region Helper methods

    /// <summary>
    /// A valid name is non-blank, is not "null" in any case, does not start with a digit and uses
    /// only ASCII letters, digits and underscores. "Total_2" passes; "2Total", "my col" and "NULL"
    /// fail.
    /// </summary>
    private bool ValidateNewColumnName(string columnName)
    {
        if (string.IsNullOrWhiteSpace(columnName)
            || columnName.Equals("null", StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }

        if (Regex.IsMatch(columnName, @"^\d") || !Regex.IsMatch(columnName, @"^[a-zA-Z0-9_]*$"))
        {
            return false;
        }

        return true;
    }

    private void CommitRenameTextBox()
    {
        var newName = RenameTextBox.Text;

        // An invalid name returns without closing the box, so the user can correct it.
        if (string.IsNullOrWhiteSpace(OldName) || !ValidateNewColumnName(newName))
        {
            return;
        }

        if (newName == OldName)
        {
            ReanmeHeaderHideVisibillity();
            return;
        }

        // The header is reached through the text box's parent, which is set at double-click.
        if (RenameTextBox.Parent is not DataGridColumnHeader header) return;
        UpdateColumnHeaderOnGrid(header, newName);

        // The header is updated before the event, so the grid already shows the new name when
        // handlers run.
        CreateRenameCommandRecipe(newName);
    }

    /// <summary>
    /// Writes the new name into the existing NameAndDataType object, which is the same object held
    /// in NamesAndDataTypes, so GetColumnNamesAndDataTypes reports the rename. A new header object
    /// is built and hooked to the menu handler.
    /// </summary>
    private void UpdateColumnHeaderOnGrid(DataGridColumnHeader header, string newText)
    {
        var column = header.Column;
        if (column.Header is not GridUICreationFilter filter) return;
        var oldDetails = filter.NamesAndDataType;
        oldDetails.Name = newText;
        var content = new GridUICreationFilter { NamesAndDataType = oldDetails };
        content.OnMenuItemClick += DataTypeMenuOnItemClicked;
        column.Header = content;
        header.Content = content;
    }

    private void ResetColumnHeaderOnGrid()
    {
        // Nothing to restore before the first double-click.
        if (CurrentColumnHeader == null) return;
        var column = CurrentColumnHeader.Column;
        if (column.Header is not GridUICreationFilter details) return;
        column.Header = details;
        CurrentColumnHeader.Content = details;
    }

    private void CreateRenameCommandRecipe(string newColumnName)
    {
        OnHeaderRename?.Invoke(OldName, newColumnName);
    }

    private void CreateDataTypeChangeCommandRecipe(object sender, EventArgs eventArgs, string columnName)
    {
        OnHeaderChangeDataType?.Invoke(sender, eventArgs, columnName);
    }

    private List<DataType> GetColumnTypes(IEnumerable<NameAndDataType> namesAndDataTypes)
    {
        return namesAndDataTypes.Select(item => item.DataType).ToList();
    }

    private void CreateMoveCommandRecipe(string columnName, int index)
    {
        OnHeaderDragged?.Invoke(columnName, index);
    }

    /// <summary>
    /// Distinct columns, in the order their cells appear in SelectedCells.
    /// </summary>
    private List<DataGridColumn> GetSelectedColumns()
    {
        var selectedCellsColumns = new List<DataGridColumn>();
        foreach (var cell in SelectedCells)
        {
            if (!selectedCellsColumns.Contains(cell.Column))
                selectedCellsColumns.Add(cell.Column);
        }

        return selectedCellsColumns;
    }

    /// <summary>
    /// With 10 or more columns each sizes to its content; with fewer, for example 5, each gets one
    /// equal star share of the width.
    /// </summary>
    private void AdjustColumnWidths(int columnCount)
    {
        var width = columnCount >= 10
            ? DataGridLength.Auto
            : new DataGridLength(1, DataGridLengthUnitType.Star);
        Columns.ToList().ForEach(column => { column.Width = width; });
    }

    /// <summary>
    /// Takes the first exact name match and stores its DataType as text.
    /// </summary>
    private void GetCurrentFieldDataType()
    {
        if (CurrentSelectedField == null)
        {
            CurrentSelectedFieldDataType = null;
            return;
        }

        foreach (var item in NamesAndDataTypes.Where(item => item.Name == CurrentSelectedField))
        {
            CurrentSelectedFieldDataType = item.DataType.ToString();
            return;
        }

        CurrentSelectedFieldDataType = null;
    }

    private void ResetColumnDisplayIndexChangedCount()
    {
        ColumnDisplayIndexChangedCount = 0;
    }

    #endregion

    public List<NameAndDataType> GetColumnNamesAndDataTypes()
    {
        // Returns the live list, so renames are already applied to it.
        return NamesAndDataTypes;
    }

    /// <summary>
    /// Rebinds the table's view, reapplies the date converters, then forces a layout pass.
    /// </summary>
    public void SetDataBinding()
    {
        ItemsSource = data.Tables[0].DefaultView;

        // Apply DateTime converters after binding
        ApplyDateTimeConverters();

        UpdateLayout();
    }

    public string GetDataSetName()
    {
        return data.DataSetName;
    }


    /// <summary>
    /// Replaces the binding of each DateTime column whose grid column at the same index is a bound
    /// column. This assumes grid columns follow table column order, and one shared converter serves
    /// all of them.
    /// </summary>
    private void ApplyDateTimeConverters()
    {
        if (data?.Tables[0] == null) return;

        var dataTable = data.Tables[0];

        // Create a single reusable converter instance
        var converter = new DateTimeDisplayConverter();

        // Update existing columns with the converter
        for (int i = 0; i < dataTable.Columns.Count; i++)
        {
            var column = dataTable.Columns[i];
            if (column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?))
            {
                if (i < Columns.Count && Columns[i] is DataGridBoundColumn boundColumn)
                {
                    var binding = new Binding(column.ColumnName)
                    {
                        Converter = converter
                    };
                    boundColumn.Binding = binding;
                }
            }
        }
    }

}

/// <summary>
/// Name is settable because a header rename writes to it in place.
/// </summary>
public class NameAndDataType(string name, Core.DataType dataType)
{
    public string Name { get; set; } = name;
    public Core.DataType DataType { get; set; } = dataType;
}

/// <summary>
/// Number of collected row and column errors, with the joined messages or a status text.
/// </summary>
public record ValidationErrorResult(int ErrorCount, string ErrorMessage);
