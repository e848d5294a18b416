/*
 * Lists a database's tables in a grid with a tick column, letting the user search, filter and sort
 * them, and returns the ticked ones. Assigning DbInfo clears the grid and builds a fresh DataTable
 * in the designer's DataSet. It then fills that table from the provider, marking tables already in
 * the selected list as existing. The delayed search box and the grid's header filters are merged
 * into one BindingSource filter, and header sorts are copied to the BindingSource. SelectedTables
 * must be assigned before DbInfo for the Exist column to use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public partial class MultiSelectGrid : BaseUserControl
    {
        /// <summary>
        /// Tables compared by schema and name when the Exist column is filled; only BindEntities
        /// reads it.
        /// </summary>
        private TableInfoList _selectedTables = new TableInfoList();
        /// <summary>
        /// Table built by AddColumns for the current DbInfo; its column order matches the grid's,
        /// which matters because rows are read by index.
        /// </summary>
        private DataTable _dtSource;
        private const string ColSelect = "SelectAll";
        private const string ColType = "Type";
        private const string ColSchema = "Schema";
        private const string ColName = "Name";
        private const string ColTag = "Tag";
        private DatabaseInfo _dbInfo;
        public bool IsEnterPressed = false;
        public string CurrentViewName { get; set; }

        private List<TableInfo> GetSelectedTables()
        {
            // Ticked rows are read by position: cell 0 is the check box and cell 5 the hidden Tag
            // column holding the TableInfo. Grid rows follow the binding source's filtered view,
            // so rows hidden by a filter are not seen here.
            return gridEntities.Rows.Cast<DataGridViewRow>()
                                      .Where(r => Convert.ToBoolean(r.Cells[0].Value))
                                      .Select(r => r.Cells[5].Value as TableInfo)
                                      .ToList();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;
            set
            {
                // Every assignment reloads from the provider, even when the same value is set
                // again.
                _dbInfo = value;
                ClearResources();
                PopulateEntities();
            }
        }

        private void ClearResources()
        {
            // Search text, header filter and sort are reset along with the data, so each newly
            // loaded database opens unfiltered and in the default order.
            bindingSource.Filter = string.Empty;
            gridEntities.Columns.Clear();
            gridEntities.ClearFilter();
            gridEntities.ClearSort();
            searchTextBox.Clear();
            // Removing the tables from the DataSet leaves only the table the next AddColumns
            // creates.
            dataSet?.Tables.Clear();
            _dtSource?.Clear();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableInfoList SelectedTables
        {
            get
            {
                // The getter builds a new list on every read, so the assigned model tables stay
                // in place for the Exist column. It clears the search and header filters first so
                // that ticked rows hidden by a filter are still counted. Reading this property
                // therefore resets the user's filter.
                bindingSource.Filter = string.Empty;
                gridEntities.ClearFilter();
                return new TableInfoList(GetSelectedTables());

            }
            set
            {
                _selectedTables = value;
            }
        }

        /// <summary>
        /// Grid rows follow the filtered view and user-added rows are turned off, so this counts
        /// the rows in view, not all tables.
        /// </summary>
        public int TablesCount => gridEntities.Rows.Count;

        public MultiSelectGrid()
        {
            InitializeComponent();
            searchTextBox.IncreaseHeight = false;
            // The "no records" label shows until something is bound.
            SetEmptyGridLayout(0);
            // Runs after InitializeComponent, so its 1000 ms wait replaces the designer's 500.
            ConfigureSearchBox();
        }

        private void PopulateEntities()
        {
            AddColumns();
            BindEntities();
        }

        private void AddColumns()
        {
            gridEntities.AutoGenerateColumns = false;

            var colSelect = new DataGridViewCheckBoxColumn
            {
                HeaderText = "",
                Name = ColSelect,
                DataPropertyName = ColSelect,
                Width = 40
            };
            var colExist = new DataGridViewTextBoxColumn
            {
                HeaderText = Strings.Exist,
                Name = Strings.Exist,
                DataPropertyName = Strings.Exist,
                Width = 60,
                ReadOnly = true
            };
            var colType = new DataGridViewTextBoxColumn
            {
                HeaderText = Strings.Type,
                Name = ColType,
                DataPropertyName = ColType,
                Width = 60,
                ReadOnly = true
            };
            var colSchema = new DataGridViewTextBoxColumn
            {
                HeaderText = Strings.Schema,
                Name = ColSchema,
                DataPropertyName = ColSchema,
                Width = 100,
                ReadOnly = true
            };
            var colName = new DataGridViewTextBoxColumn
            {
                HeaderText = Strings.Name1,
                Name = ColName,
                DataPropertyName = ColName,
                Width = 320,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true
            };
            var colTag = new DataGridViewTextBoxColumn
            {
                HeaderText = "",
                Name = ColTag,
                DataPropertyName = ColTag,
                Visible = false
            };

            // Each load adds a table under a new GUID name, so the name cannot clash with another
            // table in the DataSet.
            var randomName = Guid.NewGuid().ToString();

            _dtSource = dataSet?.Tables.Add(randomName);
            // Without a DataSet nothing is created, and no grid columns are added either.
            if (_dtSource == null)
                return;
            // These column names equal the grid columns' DataPropertyName values, including the
            // localized Exist name, which is how cells bind while AutoGenerateColumns is off.
            _dtSource.Columns.Add(ColSelect, typeof(bool));
            _dtSource.Columns.Add(Strings.Exist, typeof(string));
            _dtSource.Columns.Add(ColType, typeof(string));
            _dtSource.Columns.Add(ColSchema, typeof(string));
            _dtSource.Columns.Add(ColName, typeof(string));
            _dtSource.Columns.Add(ColTag, typeof(TableInfo));

            // This order fixes the cell indexes used by GetSelectedTables and the row indexes in
            // BindEntities.
            gridEntities.Columns.AddRange(colSelect, colExist, colType, colSchema, colName, colTag);
        }

        private void BindEntities()
        {
            // With no DbInfo the empty table is still bound, so the "no records" label is shown.
            if (_dbInfo != null)
            {
                try
                {
                    foreach (var entity in _dbInfo.GetProvider().GetTableObjects(_dbInfo, TableObjectTypes.Table).OrderBy(s => s.Name))
                    {
                        var row = _dtSource.NewRow();
                        // Both parts compare case-insensitively: a selected "DBO"."Orders" matches
                        // entity "dbo"."orders" and shows Yes, while the same name under another
                        // schema shows No.
                        var isExist = _selectedTables.Any(o => string.Equals(o.Name, entity.Name, StringComparison.InvariantCultureIgnoreCase)
                                                               && string.Equals(o.Schema, entity.Schema, StringComparison.InvariantCultureIgnoreCase));
                        row[0] = false;
                        row[1] = isExist ? Strings.Yes : Strings.No;
                        row[2] = entity.TableType.ToString();
                        row[3] = entity.Schema;
                        row[4] = entity.Name;
                        // Keeping the provider's own object in the hidden column lets
                        // GetSelectedTables return it unchanged.
                        row[5] = entity;
                        _dtSource.Rows.Add(row);

                    }
                }
                catch (DbProviderException ex)
                {
                    // On a provider error the label replaces the grid and the method returns
                    // before rebinding.
                    SetEmptyGridLayout(0);
                    InfoBox.ShowError(ex, string.Format(Messages.ErrorReadingTableSchema_P0.Text, ex.Message));
                    return;
                }
            }

            bindingSource.DataSource = _dtSource;
            // Default display order; the first header sort replaces this whole string through
            // SortStringChanged.
            bindingSource.Sort = @"[Type] ASC, [Schema] ASC, [Name] ASC";
            SetEmptyGridLayout(_dtSource.Rows.Count);
        }

        private void SetEmptyGridLayout(int rowCount)
        {
            // A null table counts as empty, whatever rowCount is passed.
            if (_dtSource == null || rowCount == 0)
            {
                lblEmptyGrid.Visible = true;
                gridEntities.Visible = false;
                lblEmptyGrid.Text = Messages.NoRecordsFound.Text;
            }
            else
            {
                lblEmptyGrid.Visible = false;
                gridEntities.Visible = true;
                lblEmptyGrid.Text = string.Empty;
            }
        }

        private void GridEntities_SortStringChanged(object sender, EventArgs e)
        {
            bindingSource.Sort = gridEntities.SortString;
        }

        private void GridEntities_FilterStringChanged(object sender, EventArgs e)
        {
            // A header filter change is recombined with the current search text, so neither one
            // drops the other.
            ApplySearchFilter();
        }

        private void GridEntities_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Column 0 is the check box and row -1 is the header; ending the edit commits the tick
            // to the data row at once instead of when the cell loses focus.
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                gridEntities.EndEdit();
            }
        }

        private void SearchText_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // Marks that the next delayed text change came from Enter.
                IsEnterPressed = true;
            }
        }

        private void SearchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {

            // The delayed change that follows Enter is skipped; the flag is reset either way, so
            // only that one event is skipped. After a filter, the count of rows in view decides
            // whether the label replaces the grid.
            if (!IsEnterPressed)
            {
                ApplySearchFilter();
                gridEntities.SetHeaderCheckbox(ColSelect);
                SetEmptyGridLayout(gridEntities.Rows.Count);
            }
            IsEnterPressed = false;
        }

        private void ConfigureSearchBox()
        {
            searchTextBox.MinimumWaitAfterLastKeystroke = 1000;
            searchTextBox.DelayedTextChanged += SearchTextBox_DelayedTextChanged;
            searchTextBox.SearchText.PreviewKeyDown += SearchText_PreviewKeyDown;
        }

        private void ApplySearchFilter()
        {
            // Example: search "ord" with header filter F gives "(...LIKE '%ord%'...) AND F "; with
            // no search text, F alone, or an empty filter if F is empty too.
            var searchFilter = GetSearchFilter();
            if (!string.IsNullOrEmpty(searchFilter))
            {
                if (!string.IsNullOrEmpty(gridEntities.FilterString))
                {
                    searchFilter += " AND " + gridEntities.FilterString + " ";
                }
                bindingSource.Filter = searchFilter;
            }
            else
            {
                bindingSource.Filter = string.IsNullOrEmpty(gridEntities.FilterString) ? string.Empty
                                                                                       : gridEntities.FilterString;
            }
        }

        private string GetSearchFilter()
        {
            if (string.IsNullOrEmpty(searchTextBox.Text)) return string.Empty;

            // Single quotes are removed so the text cannot end the string literal, then wildcards
            // are escaped: "O'Ne%l" becomes "%ONe[%]l%", matched against Type, Schema and Name.
            var searchText = "%" + EscapeLikeValue(searchTextBox.Text.Replace("'", "")) + "%";
            return $@"(([{ColType}] LIKE ('{searchText}')) OR ([{ColSchema}] LIKE ('{searchText}')) OR ([{ColName}] LIKE ('{searchText}'))) ";
        }

        private static string EscapeLikeValue(string value)
        {
            // In a DataColumn expression * and % are wildcards and brackets are the escape syntax,
            // so each of these four characters is wrapped in brackets to be taken literally.
            return string.Concat(value.Select(c => c == '*' || c == '%' || c == '[' || c == ']'
                                                       ? "[" + c + "]"
                                                       : c.ToString()));
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The group box caption is set here so that it follows the current language.
            groupBoxTables.Text = Strings.Entities;
        }
    }

}
