/*
 * A WPF grid lists layout fields of the ALS driver-key type, each with a checkbox. Assigning
 * Fields replaces the backing list and refreshes the view. BuildGrid turns that list into grid
 * columns and into a DataTable whose view the grid shows. SelectedFields reads the checked rows
 * back and matches each one to its field by unique id. UpdateData reports whether at least one row
 * is checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using ValueType = System.ValueType;

namespace Selmerel.TransferControls;

public partial class EffectivitySatelliteDriverKeysSelectControlWpf:BaseControlWithGridAndSearchBoxWPF
{
    private const string SelectField = "SelectAll";
    private const string IdField = "Id";
    private const string FieldName = "Name";
    private const string ColumnName = "Column Name";

    /// <summary>
    /// Both BuildGrid (to fill the table) and SelectedFields (to map rows back to fields) read this
    /// list, and the Fields setter replaces it as a whole.
    /// </summary>
    private List<FieldSelection> _fieldsSelection = new List<FieldSelection>();

    public IEnumerable<DbLayoutField> Fields
    {
        set
        {
            // Only fields whose ScdFieldType is ALSDriverKeys are kept, so five fields with two
            // driver keys among them give a grid of two rows.
            _fieldsSelection = FieldSelection
                .ConvertToFieldSelections(value
                    .Where(f => f.ScdFieldType == ScdFieldType.ALSDriverKeys)).ToList();

            RefreshView();
        }
    }

    public IEnumerable<DbLayoutField> SelectedFields
    {
        get
        {
            // The table columns are named after the DataPropertyName values set in BuildGrid
            // ("Selected", "UniqueId"), so renaming those breaks this lookup. Single throws if a
            // row's id matches no entry or more than one entry in _fieldsSelection.
            return DataTable.AsEnumerable().Where(row => row.Field<bool>("Selected"))
                .Select(row => _fieldsSelection.Single(fieldS => fieldS.UniqueId == row.Field<Guid>("UniqueId"))
                    .Field);
        }
    }

    public EffectivitySatelliteDriverKeysSelectControlWpf()
	{
		InitializeComponent();

		// The named XAML controls are handed to the base class before ConfigureSearchBox runs,
		// because the base class works through SearchBox and GridView.
		SearchBox = searchTextBox;
		GridView = driverKeySelectList;

		ConfigureSearchBox();

		Loaded += OnLoaded;
	}

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        AddDelegates();
    }

    protected override void BuildGrid()
    {
        var columns = new ObservableCollection<ColumnData>
        {
            new()
            {
                Name = SelectField, HeaderText = string.Empty, ReadOnly = false, Width = 70,
                ValueType = typeof(bool), DataPropertyName = "Selected"
            },
            new()
            {
                Name = IdField, Visible = false, ReadOnly = true, DataPropertyName = "UniqueId",
                ValueType = typeof(Guid)
            },
            new()
            {
                Name = FieldName, ReadOnly = true, Width = 150, DataPropertyName = FieldName, ValueType = typeof(string),
                MinimumWidth = 120
            },
            new()
            {
                Name = ColumnName, ReadOnly = true, Width = 150, DataPropertyName = "ColumnName",
                ValueType = typeof(string), MinimumWidth = 120
            }
        };

        // The (DataPropertyName, ValueType) pairs make the DataTable's column names and types
        // match the grid bindings.
        var columnsTuple = new ObservableCollection<(string Name, System.Type Type)>();

        foreach (var column in columns)
        {
            columnsTuple.Add((column.DataPropertyName, column.ValueType));

            // The select column gets a check-box header column, and every other column, including
            // the hidden id column, becomes an advanced text column.
            if (column.Name == SelectField)
            {
                var checkBoxColumn = GridView.CreateCheckBoxHeaderColumn(column.DataPropertyName);
                GridView.Columns.Add(checkBoxColumn);
            }
            else
            {
                var textColumn = GridView.CreateAdvancedTextBoxColumn(column);
                GridView.Columns.Add(textColumn);
            }
        }

        driverKeySelectList.AutoGenerateColumns = false;
        driverKeySelectList.CanUserAddRows = false;

        // The table is built from _fieldsSelection as it stands when the grid is built.
        DataTable = _fieldsSelection.ToDataTable(columnsTuple);

        View = DataTable.AsDataView();
    }

    protected override bool UpdateData()
    {
        // The result is true when at least one row is checked and false when none is.
        return SelectedFields.Any();
    }
}
