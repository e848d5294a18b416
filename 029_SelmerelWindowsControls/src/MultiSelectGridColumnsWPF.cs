using System.Data;
using System.Windows.Controls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media;

namespace Selmerel.WindowsControls;

/// <summary>
/// This class is used to show a list of columns
/// </summary>
public class MultiSelectGridColumnsWPF : MultiSelectGridWPF
{
    /// <summary>
    /// A value used as column's name as well its caption for the grid
    /// </summary>
    private const string Columns = "Column(s)";

    /// <summary>
    /// Kept unchanged when a null value is assigned to TableInfo.
    /// </summary>
    private Table _tableInfo;

    /// <summary>
    /// Constructor
    /// </summary>
    public MultiSelectGridColumnsWPF()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets table info for current object
    /// </summary>
    public Table TableInfo
    {
        get => _tableInfo;
        set
        {
            // A null assignment is ignored, so the previous table and its rows stay shown.
            if (value == null) return;
            _tableInfo = value;
            // Old resources are cleared before repopulating, so rows and columns do not pile up.
            ClearResources();
            PopulateEntities();
        }
    }

    protected override void PopulateEntities()
    {
        AddColumns();
        BindEntities();
    }

    public List<string> GetSelectedColumns()
    {
        var colNames = new List<string>();

        return colNames;
    }

    /// <summary>
    /// Add columns to Entity grid
    /// </summary>
    protected override void AddColumns()
    {
        DataGridCheckBoxColumn colSelect = new DataGridCheckBoxColumn()
        {
            Header = "", Width = 40
        };

        DataGridTextColumn colTableName = new DataGridTextColumn()
        {
            Header = Columns, Width = 70, IsReadOnly = true
        };

        var tableName = System.Guid.NewGuid().ToString();

        DtSource = DataSet?.Tables.Add(tableName);

        if (DtSource == null) return;

        // Only two columns are created, so row[0] is the tick and row[1] the column name.
        DtSource.Columns.Add(ColSelect, typeof(bool));
        DtSource.Columns.Add(Columns, typeof(string));


        dataGridView.Columns.Add(colSelect);
        dataGridView.Columns.Add(colTableName);
    }

    /// <summary>
    /// Apply filter for grid row
    /// </summary>
    /// <param name="filter">filter string</param>
    protected override void ApplyFilter(string filter)
    {
    }

    protected override void BindEntities()
    {
        if (TableInfo != null)
        {
            try
            {
                foreach (TableColumn column in TableInfo.Columns)
                {
                    var row = DtSource.NewRow();

                    // Primary key columns start ticked.
                    row[0] = column.IsPrimaryKey;
                    row[1] = column.Name ?? string.Empty;
                    DtSource.Rows.Add(row);
                }
            }
            catch (DbProviderException ex)
            {
                SetEmptyGridLayout(0);
                InfoBoxWPF.ShowError(ex, string.Format(Localization.Localizable.Messages.ErrorReadingTableSchema_P0.Text, ex.Message));
                return;
            }
        }

        // Also reached when TableInfo is null, giving the empty message for a table with no rows.
        SetEmptyGridLayout(DtSource.Rows.Count);
    }

    /// <summary>
    /// Gets search filter string to apply to columns grid
    /// </summary>
    /// <returns>search filter string</returns>
    protected override string GetSearchFilter()
    {
        if (string.IsNullOrEmpty(searchTextBox.Text)) return string.Empty;

        // Single quotes are dropped so the text cannot end the quoted literal in the filter
        // expression.
        var searchString = "%" + searchTextBox.Text.Replace("'", "") + "%";
        // "[" is a wildcard in DataColumn LIKE, so it is wrapped as "[[]" to match a literal
        // bracket.
        searchString = searchString.Replace("[", "[[]");

        return $"(([{Columns}] LIKE ('{searchString}')))";
    }
}
