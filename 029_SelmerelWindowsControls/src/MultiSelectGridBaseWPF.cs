using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.WindowsControls;

public partial class MultiSelectGridBaseWPF : BaseUserControlWPF
{
    #region Declarations

    /// <summary>
    /// Constant on Column Select
    /// </summary>
    protected const string ColSelect = "SelectAll";

    /// <summary>
    /// Constant on Column Type
    /// </summary>
    protected const string ColType = "Type";

    /// <summary>
    /// Constant on Column Schema
    /// </summary>
    protected const string ColSchema = "Schema";

    /// <summary>
    /// Constant on Column Name
    /// </summary>
    protected const string ColName = "Name";

    /// <summary>
    /// Constant on Column Tag
    /// </summary>
    private const string ColTag = "Tag";

    /// <summary>
    /// Binding source
    /// </summary>
    protected Binding BindingSource;

    /// <summary>
    /// A List of Tables in the Grid
    /// </summary>
    protected readonly List<string> VisibleTablesInGrid = [];

    /// <summary>
    /// Dataset
    /// </summary>
    protected DataSet DataSet;

    /// <summary>
    /// Data source
    /// </summary>
    protected DataTable DtSource;

    /// <summary>
    /// Table objects added by derived grids while binding; cleared together with the other grid
    /// resources before a rebind.
    /// </summary>
    public virtual List<object> AllItems { get; set; } = [];

    #endregion

    #region Constructors

    /// <summary>
    /// Overload constructor
    /// </summary>
    public MultiSelectGridBaseWPF()
    {
        InitializeComponent();
        // DtSource is still null here, so the grid starts hidden behind the "no records" message
        // until rows are bound.
        SetEmptyGridLayout(0);
        // Must run after InitializeComponent, since it wires handlers onto searchTextBox created
        // from the XAML.
        ConfigureSearchBox();
        DataSet = new DataSet();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Counts rows currently shown by the grid, so it reflects the active filter rather than the
    /// full data table.
    /// </summary>
    public int ItemCount => dataGridView.Items.Count;

    /// <summary>
    /// Gets selected grid objects
    /// </summary>
    public virtual List<object> SelectedItems => GetSelectedItems();

    #endregion

    #region Protected Methods

    /// <summary>
    /// Adds columns to the grid and binds entities to them
    /// </summary>
    protected virtual void PopulateEntities()
    {
        AddColumns();
        BindEntities();
    }

    /// <summary>
    /// Adds select, name and tag columns to the grid
    /// </summary>
    protected virtual void AddColumns()
    {
        // Columns are built by hand so each one matches a DataTable column added below by name.
        dataGridView.AutoGenerateColumns = false;

        var colSelect = new ColumnData();
        var colName = new ColumnData();
        var colTag = new ColumnData();

        colSelect.Name = ColSelect;
        colSelect.DataPropertyName = colSelect.Name;
        colSelect.Width = 40;

        colName.Name = ColName;
        colName.DataPropertyName = colName.Name;
        colName.Width = 320;
        colName.ReadOnly = true;

        colTag.Name = ColTag;
        colTag.DataPropertyName = colTag.Name;
        colTag.Visible = false;

        // A fresh GUID gives each table a unique name, so repeated calls never collide with a
        // table already in DataSet.
        var tableName = System.Guid.NewGuid().ToString();

        DtSource = DataSet?.Tables.Add(tableName);

        // If DataSet is null no table exists, and the grid is left without columns.
        if (DtSource == null) return;

        // Column order is a contract: GetSelectedItems reads index 0 as the tick state and index 2
        // as the bound object.
        DtSource.Columns.Add(ColSelect, typeof(bool));
        DtSource.Columns.Add(ColName, typeof(string));
        DtSource.Columns.Add(ColTag, typeof(object));

        dataGridView.Columns.Add(dataGridView.CreateCheckBoxHeaderColumn(colSelect.DataPropertyName));
        dataGridView.Columns.Add(dataGridView.CreateAdvancedTextBoxColumn(colName));
        dataGridView.Columns.Add(dataGridView.CreateAdvancedCheckBoxColumn(colTag));
    }

    /// <summary>
    /// Binds entities to the grid
    /// </summary>
    protected virtual void BindEntities()
    {
    }

    #endregion

    #region Private Events

    /// <summary>
    /// Handles sort string changed event of grid
    /// </summary>
    /// <param name="sender">Caller object</param>
    /// <param name="e">Event arguments</param>
    private void GridEntities_SortStringChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Handles filter string changed event of grid
    /// </summary>
    /// <param name="sender">Caller object</param>
    /// <param name="e">Event arguments</param>
    private void GridEntities_FilterStringChanged(object sender, EventArgs e)
    {
        // Recombines the search text with the grid's own column filter, so neither one replaces
        // the other.
        ApplySearchFilter();
    }

    /// <summary>
    /// Handles search control's enter key press
    /// </summary>
    /// <param name="sender">Caller object</param>
    /// <param name="e">Event arguments</param>
    private void SearchText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
    }

    /// <summary>
    /// Filter grid rows from given predificate
    /// </summary>
    private void SearchTextBox_DelayedTextChanged(object sender, EventArgs e)
    {
        // After filtering, the header checkbox is recomputed from the visible rows and the empty
        // message is shown when no row remains.
        ApplySearchFilter();
        dataGridView.SetHeaderCheckbox(ColSelect);
        SetEmptyGridLayout(dataGridView.Items.Count);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Configure search control for search box
    /// </summary>
    private void ConfigureSearchBox()
    {
        // Search waits 500 ms after the last keystroke, so typing does not refilter on every key.
        searchTextBox.MinimumWaitAfterLastKeystroke = 500;
        searchTextBox.DelayedTextChanged += SearchTextBox_DelayedTextChanged;
        searchTextBox.PreviewKeyDown += SearchText_PreviewKeyDown;
    }

    /// <summary>
    /// Apply search filter
    /// </summary>
    private void ApplySearchFilter()
    {
        var criteria = GetSearchFilter();

        if (!string.IsNullOrEmpty(criteria))
        {
            if (!string.IsNullOrEmpty(dataGridView.FilterString))
            {
                // Both filters must hold; for example search "(Name LIKE '%ab%')" plus grid filter
                // "X = 1" gives "(Name LIKE '%ab%') AND X = 1 ".
                criteria += " AND " + dataGridView.FilterString + " ";
            }

            ApplyFilter(criteria);
            return;
        }

        // With no search text only the grid's own filter applies, or an empty string that shows
        // all rows.
        criteria = string.IsNullOrEmpty(dataGridView.FilterString) ? string.Empty : dataGridView.FilterString;

        ApplyFilter(criteria);
    }

    /// <summary>
    /// Brackets '[', '%' and '*' so a LIKE pattern reads them literally.
    /// </summary>
    internal static string EscapeLike(string value)
    {
        return value.Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
    }

    /// <summary>
    /// Apply search criteria to grid
    /// </summary>
    /// <param name="filter"></param>
    protected virtual void ApplyFilter(string filter)
    {
        // Derived grids rebuild this list for the rows that pass the filter.
        VisibleTablesInGrid.Clear();
    }

    /// <summary>
    /// Gets search filter string to apply to grid
    /// </summary>
    /// <returns>search filter string</returns>
    protected virtual string GetSearchFilter()
    {
        return "";
    }

    protected List<object> GetSelectedItems()
    {
        // Relies on column 0 holding a bool tick and column 2 holding the row's object; a null or
        // DBNull tick throws in Convert.ToBoolean.
        return dataGridView.ItemsSource.Cast<DataRowView>().Where(r => Convert.ToBoolean(r[0])).Select(r => r[2])
            .ToList();
    }

    /// <summary>
    /// Marks selected objects in grid
    /// </summary>
    /// <param name="selectedGrid">Array of grid objects</param>
    public virtual void MarkGridsAsSelected(string[] selectedGrid)
    {
    }

    /// <summary>
    /// Clear resources for Derived clases
    /// </summary>
    protected virtual void ClearResources()
    {
    }

    /// <summary>
    /// Shows the message instead of the grid when there is no data table or the row count is zero.
    /// </summary>
    protected void SetEmptyGridLayout(int rowCount)
    {
        if (DtSource == null || rowCount == 0)
        {
            _lblEmptyGrid.Visibility = Visibility.Visible;
            dataGridView.Visibility = Visibility.Collapsed;
            _lblEmptyGrid.Text = Localization.Localizable.Messages.NoRecordsFound.Text;
        }
        else
        {
            _lblEmptyGrid.Visibility = Visibility.Collapsed;
            dataGridView.Visibility = Visibility.Visible;
            _lblEmptyGrid.Text = string.Empty;
        }
    }
    #endregion
}
