/*
 * Shows the tables of a database connection in a checkable grid and reports which ones the user
 * ticked. Setting DbInfo reloads the grid. GetEntities asks the connection's provider for its
 * tables, sorts them by schema then name, and marks each one that matches a model table passed in
 * through SelectedTables. CreateDataTableFromEntities turns that list into a DataTable whose view
 * the grid binds to. Reading SelectedTables queries the provider again and returns the matching
 * TableInfo for each ticked row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class ReverseEngineerGridControlWpf : BaseControlWithGridAndSearchBoxWPF
    {
        /// <summary>
        /// Null until a set DatabaseInfo is assigned through DbInfo. While it is null, GetEntities
        /// returns an empty list, so the grid built in the constructor starts with no rows.
        /// </summary>
        private DatabaseInfo _dbInfo;
        private const string ColType = "Type";
        private const string ColSchema = "Schema";
        private const string ColName = "Name";
        /// <summary>
        /// The tables already in the model, assigned by the parent before DbInfo so that
        /// ExistsInModel can be computed. The getter never changes this list.
        /// </summary>
        private TableInfoList _selectedTables = new();
        private const string GroupBoxHeader = "Tables";
        private AdvancedDataGridViewWPF DataGrid => reverseEngineerDataGrid;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableInfoList SelectedTables
        {
            // Each read returns a new list of the ticked tables, so the model's tables assigned
            // through the setter stay in place for ExistsInModel on a later reload.
            get
            {
                return new TableInfoList(GetSelectedTables());
            }
            set
            {
                _selectedTables = value;
            }
        }
        private List<TableInfo> GetSelectedTables()
        {
            var selectedTables = new List<TableInfo>();
            // Reloads the tables from the provider instead of reading them back from the grid. The
            // returned objects come from a fresh query, so a ticked row whose table is no longer
            // reported is left out.
            var tableInfoList = GetEntities();
            foreach (var row in DataGrid.Items.OfType<DataRowView>())
            {
                // Index 0 is the IsChecked column, the first column added in
                // CreateDataTableFromEntities.
                if ((bool) row[0])
                {
                    // Indexes 3 and 4 are Schema and Name only because of the column order in
                    // CreateDataTableFromEntities; reordering those columns breaks this lookup.
                    var schema = row[3].ToString();
                    var name = row[4].ToString();
                    // Matching ignores case, so a row dbo.Orders finds a table reported as
                    // DBO.orders. If two tables differ only by case, the first one in
                    // schema-then-name order wins.
                    var tableInfo = tableInfoList.FirstOrDefault(o =>
                                    string.Equals(o.Schema, schema, StringComparison.InvariantCultureIgnoreCase) &&
                                    string.Equals(o.Name, name, StringComparison.InvariantCultureIgnoreCase));

                    if (tableInfo != null)
                    {
                        // add it to selected tables
                        selectedTables.Add(tableInfo);
                    }
                }

            }

            return selectedTables;
        }

        public ReverseEngineerGridControlWpf()
        {
            InitializeComponent();
            SearchBox = searchTextBox;
            GridView = reverseEngineerDataGrid;
            BuildGrid();
            
            Loaded += ReverseEngineerGridControlWpf_Loaded;
            Unloaded += ReverseEngineerGridControlWpf_Unloaded;
        }

        private void ReverseEngineerGridControlWpf_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveDelegates();
        }

        private void ReverseEngineerGridControlWpf_Loaded(object sender, RoutedEventArgs e)
        {
            AddDelegates();
        }

        /// <summary>
        /// Each DataPropertyName here must equal a column name created in
        /// CreateDataTableFromEntities, or that grid column binds to nothing.
        /// </summary>
        protected override void BuildGrid()
        {
            DataGrid.AutoGenerateColumns = false;
            DataGrid.RowHeight = 24;
            DataGrid.Columns.Add(DataGrid.CreateCheckBoxHeaderColumn("IsChecked"));
            DataGrid.Columns.Add(DataGrid.CreateAdvancedTextBoxColumn(
                new ColumnData { HeaderText = Strings.Exist, DataPropertyName = nameof(TableInfo.ExistsInModel), ReadOnly = true }));
            
            DataGrid.Columns.Add(DataGrid.CreateAdvancedTextBoxColumn(
                new ColumnData { HeaderText = ColType, DataPropertyName = "TableType", ReadOnly = true }));
            DataGrid.Columns.Add(DataGrid.CreateAdvancedTextBoxColumn(
                new ColumnData { HeaderText = ColSchema, DataPropertyName = ColSchema, ReadOnly = true }));
            DataGrid.Columns.Add(DataGrid.CreateAdvancedTextBoxColumn(
                new ColumnData { HeaderText = ColName, DataPropertyName = ColName, ReadOnly = true }));
            // Runs from the constructor while _dbInfo is still null, so this first load only sets
            // up an empty table and view.
            UpdateItemSource();
        }

        private void UpdateItemSource()
        {
            var entities = GetEntities();
            DataTable = CreateDataTableFromEntities(entities);
            View = DataTable.AsDataView();
            BindEntities();
        }
        
        private DataTable CreateDataTableFromEntities(List<TableInfo> tableInfoList)
        {
            var dataTable = new DataTable();

            dataTable.Columns.Add("IsChecked", typeof(bool));
            dataTable.Columns.Add("ExistsInModel", typeof(string));
            dataTable.Columns.Add("TableType", typeof(string));
            dataTable.Columns.Add(ColSchema, typeof(string));
            dataTable.Columns.Add(ColName, typeof(string));

            foreach (var tableInfo in tableInfoList)
            {
                var row = dataTable.NewRow();
                row["IsChecked"] = tableInfo.IsChecked;
                row["TableType"] = tableInfo.TableType;
                row[ColSchema] = tableInfo.Schema;
                row[ColName] = tableInfo.Name;
                // The column holds the localized Yes or No text rather than the bool, which is why
                // ExistsInModel is typed as string in this table.
                row["ExistsInModel"] = tableInfo.ExistsInModel ? Strings.Yes : Strings.No;
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
        
        private List<TableInfo> GetEntities()
        {
            var entities = new List<TableInfo>();

            if (_dbInfo != null)
            {
                try
                {
                    var provider = _dbInfo.GetProvider();

                    // An invalid connection yields no tables and the provider is not queried. The
                    // sort gives an order such as dbo.A, dbo.B, sales.A.
                    foreach (var tableInfo in (_dbInfo.IsValid(true) ? provider.GetTableObjects(_dbInfo, TableObjectTypes.Table) : new())
                             .OrderBy(s => s.Schema).ThenBy(s => s.Name))
                    {
                        // Marks a database table as already modelled when _selectedTables holds
                        // one with the same name and schema, ignoring case. With an empty list
                        // every row shows No.
                        tableInfo.ExistsInModel = _selectedTables.Any(o =>
                            string.Equals(o.Name, tableInfo.Name, StringComparison.InvariantCultureIgnoreCase) &&
                            string.Equals(o.Schema, tableInfo.Schema, StringComparison.InvariantCultureIgnoreCase));
                        
                        entities.Add(tableInfo);
                    }
                }
                catch (DbProviderException ex)
                {
                    // The error is shown to the user and not rethrown, so the method returns the
                    // tables added before the failure and the grid loads those.
                    InfoBoxWPF.ShowError(ex, 
                        string.Format(Messages.ErrorReadingTableSchema_P0.Text, ex.Message));
                }
            }

            return entities;
        }

        
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;
            set
            {
                // An unset DatabaseInfo is ignored, which keeps the previous connection and rows.
                // Any other value is stored and the grid reloads at once.
                if(value.IsNotSet)
                    return;
                _dbInfo = value;
                UpdateItemSource();
            }
        }
    }
}
