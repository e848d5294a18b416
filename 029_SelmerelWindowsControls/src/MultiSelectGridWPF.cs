using System.Data;
using System.Windows.Controls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using System.Windows;
using Color = System.Windows.Media.Color;
using System.ComponentModel;
using System.Windows.Media;
namespace Selmerel.WindowsControls;
/// <summary>
/// Grid that will be shown for showing list of tables
/// </summary>
public class MultiSelectGridWPF : MultiSelectGridBaseWPF
{
	#region Declarations
	
	/// <summary>
	/// Database information for which tables will be listed
	/// </summary>
	private DatabaseInfo _dbInfo;
	
	/// <summary>
	/// Gets or sets whether views are listed along with tables
	/// </summary>
	public bool ShowViews { get; set; }
	
	#endregion

	#region Properties

	/// <summary>
	/// This gets or sets list of tables that will be selected on databinding
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TableInfoList SelectedTables
	{
		get
		{
			// Rebuilt on every read, so the returned list reflects the current ticks.
			_selectedTables.Clear();
			// The filter is cleared first, so ticked rows hidden by the filter are still returned.
			dataGridView.ClearFilter(false, null);
			var items = GetSelectedItems();

			if (items.Count > 0)
				_selectedTables.AddRange(items.Cast<TableInfo>());

			return _selectedTables;
		}
		set => _selectedTables = value;
	}
	#endregion

	#region Protected Methods

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		groupBoxTables.Header = Localization.Localizable.Strings.Entities;
	}

	/// <summary>
	/// Override method. Adds column specific to Table Selection Grid
	/// </summary>
	protected override void AddColumns()
	{
		// First, call base to set up select, name and tag columns (indices 0, 1 and 2)
		base.AddColumns();

		// Now add the Schema column at index 3
		var colSchema = new DataGridTextColumn { Header = ColSchema };
		// Added after the base columns, so Schema is index 3 as row[3] expects.
		DtSource.Columns.Add(ColSchema, typeof(string));
		dataGridView.Columns.Add(colSchema);
	}

	/// <summary>
	/// Base class methods called this when Entity is selected
	/// </summary>
	protected override void BindEntities()
	{
		if (_dbInfo != null)
		{
			// Views are requested only when ShowViews is set.
			var viewType = ShowViews ? TableObjectTypes.Table | TableObjectTypes.View : TableObjectTypes.Table;

			try
			{
				var provider = _dbInfo.GetProvider();
				// An invalid connection yields an empty list, not a provider call.
				var dbInfo = _dbInfo.IsValid(true) ? provider.GetTableObjects(_dbInfo, viewType) : new TableInfoList();

				// Rows are added in name order.
				foreach (var info in dbInfo.OrderBy(s => s.Name))
				{
					var row = DtSource.NewRow();

					// A row starts ticked when it is in the selected tables list.
					row[0] = _selectedTables.Any(o => string.Equals(o.Name, info.Name, StringComparison.InvariantCultureIgnoreCase)
					                         && string.Equals(o.Schema, info.Schema, StringComparison.InvariantCultureIgnoreCase));

					row[1] = info.Name ?? string.Empty;
					row[2] = info;
					row[3] = info.Schema;
					AllItems.Add(info);
					DtSource.Rows.Add(row);
					VisibleTablesInGrid.Add(info.ToString());
				}
			}
			catch (DbProviderException ex)
			{
				SetEmptyGridLayout(0);
				InfoBoxWPF.ShowError(ex, string.Format(Localization.Localizable.Messages.ErrorReadingTableSchema_P0.Text, ex.Message));
				return;
			}
		}
		// Also runs when _dbInfo is null, so an unset database shows the empty message.
		SetEmptyGridLayout(DtSource.Rows.Count);
	}

    #endregion
    
    #region ViewName
    /// <summary>
    /// Gets or sets the view name of the selected table.
    /// </summary>
    public string CurrentViewName { get; set; }
    #endregion
    #region DBInfo
    /// <summary>
    /// Gets or sets database info which will be shown in the grid as list of IDBObject.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DatabaseInfo DbInfo
    {
        get => _dbInfo;
        set
        {
            // An unset value is ignored, so the grid keeps its current database; a null value
            // throws here.
            if (value.IsNotSet) return;

            _dbInfo = value;
            ClearResources();
            PopulateEntities();
        }
    }
    #endregion

    /// <summary>
    /// Gets search filter
    /// </summary>
    /// <returns></returns>
    protected override string GetSearchFilter()
    {
        if (string.IsNullOrEmpty(searchTextBox.Text)) return string.Empty;

        var searchString = "%" + EscapeLike(searchTextBox.Text.Replace("'", "")) + "%";

        // Matches the search text in either the schema or the table name.
        return $"(([{ColSchema}] LIKE ('{searchString}')) OR ([{ColName}] LIKE ('{searchString}'))) ";
    }

    #region Public Methods

    /// <summary>
    /// Marks selected as checked in grid
    /// </summary>
    /// <param name="selectedGrid"></param>
    public override void MarkGridsAsSelected(string[] selectedGrid)
    {
    }

    protected override void ClearResources()
    {
        AllItems.Clear();
        // Columns are removed because PopulateEntities adds them again; skipping this would
        // duplicate them.
        dataGridView.Columns.Clear();
        dataGridView.ClearFilter(false, null);
        dataGridView.ClearSort(false, null);
        searchTextBox.Clear();
        // Tables are dropped from DataSet, so the next AddColumns adds a new table under a new
        // GUID name.
        DataSet?.Tables.Clear();
        DtSource?.Clear();
    }

    #endregion

    private TableInfoList _selectedTables = [];
}
