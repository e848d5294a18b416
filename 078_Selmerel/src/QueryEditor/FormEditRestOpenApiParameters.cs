/*
 * Edits the parameter list of one REST operation in a grid dialog, working on an XML-serialized
 * clone of the OpenApiSetting it is given. Setting OpenApiSetting adds the shared connection's
 * parameters to the operation, then fills the grid. Each cell edit or row removal rebuilds
 * RestParameterPropertiesList from the row tags through GetParameters. The _isGridUpdating flag
 * stops the dirty-state and value-changed handlers from re-entering when they write cells
 * themselves. On OK, Path parameters that no longer occur in the operation's URL are dropped
 * before the base handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class FormEditRestOpenApiParameters : Selmerel.WindowsControls.OKCancelDialogForm
    {
        /// <summary>
        /// Column headers double as column names, so cells are found by these strings and
        /// CellValueChanged switches on them.
        /// </summary>
        private const string _inheritedPerimeterColumnHeader = "Inherited Parameter";
        private const string _nameColumnHeader = "Name";
        private const string _allowMappingColumnHeader = "Allow Mapping";
        private const string _value = "Value";

        /// <summary>
        /// Set while handlers write cells themselves, so the CellValueChanged those writes raise
        /// returns at once.
        /// </summary>
        private bool _isGridUpdating;
        private OpenApiSetting _OpenApiSetting;
        public OpenApiSetting OpenApiSetting
        {
            get => _OpenApiSetting;
            set
            {
                // The clone means grid edits change only this copy, which callers read back
                // through the getter.
                _OpenApiSetting = XmlConverter.CloneWithXmlSerialization(value);
                // The clone is given the source's tree node, and RefreshView tests that node's
                // type.
                _OpenApiSetting.TreeNode = value.TreeNode;
                var operationName = _OpenApiSetting?.RestOperation?.Summary;
                // The title shows the operation's Summary, for example "Edit REST Parameters: Get
                // items" if the format string has that shape.
                Text = string.Format(Strings.EditRestParametersP0, operationName);

                if (_OpenApiSetting != null)
                {
                    RefreshView();
                }
            }
        }
        /// <summary>
        /// The override column's header comes from an enum description, so it is compared as a
        /// runtime value rather than a case label.
        /// </summary>
        private readonly string _overrideColumnHeader = EnumProcessor.GetDescription(Selmerel.Transfer.FieldPropertyTypes.CustomPropertyBag);
        public FormEditRestOpenApiParameters()
        {
            InitializeComponent();
            Text = Strings.EditRestParameters;

            ShowCustomButton = false;
            // Handlers are hooked before BuildGrid adds columns; rows are only added once
            // OpenApiSetting is assigned.
            this.selmerelDataGridView1.CellValueChanged += SelmerelDataGridView1_CellValueChanged;
            this.selmerelDataGridView1.RowsRemoved += SelmerelDataGridView1_RowsRemoved;
            this.selmerelDataGridView1.UserDeletingRow += SelmerelDataGridView1_UserDeletingRow;
            this.selmerelDataGridView1.CurrentCellDirtyStateChanged += SelmerelDataGridView1_CurrentCellDirtyStateChanged;
            this.selmerelDataGridView1.DataError += SelmerelDataGridView1_DataError;
            BuildGrid();
        }

        private void SelmerelDataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // The removed row's parameter drops out of the operation's list because GetParameters
            // rebuilds it from the remaining rows.
            GetParameters();
        }

        private void SelmerelDataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Rows with no tag are untouched entries and are removed without a prompt.
            var parameter = e.Row.Tag as RestParameterProperties;

            if (parameter != null && parameter.IsSharedConnectionParameter)
            {
                // Parameters from the shared connection cannot be deleted here at all.
                WindowsControls.InfoBox.ShowWarning(ParentForm, Messages.ApiInheritedParameterDeleteWarning.Text);
                e.Cancel = true;
            }
            else if (parameter != null && WindowsControls.InfoBox.ShowYesNo(Messages.ApiParameterDeleteConfirmation.Text) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        protected void RefreshView()
        {
            // Other node types leave the grid empty.
            if (OpenApiSetting.TreeNode is RestOperationNode)
            {
                // Shared parameters must be appended first so FillGrid shows them, sorted ahead of
                // local ones.
                AppendSharedConnectionParametersToRestOperation(OpenApiSetting.RestOperation,
                                                                OpenApiSetting.RestApiSet.ApiSharedConnection);
                FillGrid(OpenApiSetting.RestOperation);
            }
        }

        /// <summary>
        /// Handling DataError with an empty body stops DataGridView from showing its default error
        /// dialog, for example when a combo value is not in its list.
        /// </summary>
        private void SelmerelDataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void SelmerelDataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // True only for a ticked or unticked, non-null override checkbox on a row that is not
            // a shared-connection parameter.
            var enableOverrideCheckBox = this.selmerelDataGridView1.CurrentCell is DataGridViewCheckBoxCell
                                            && (this.selmerelDataGridView1.CurrentCell.OwningColumn.HeaderText == _overrideColumnHeader &&
                                             this.selmerelDataGridView1.CurrentRow != null &&
                                             (this.selmerelDataGridView1.CurrentCell.Value != null 
                                               && !((this.selmerelDataGridView1.CurrentRow.Tag as RestParameterProperties)?.IsSharedConnectionParameter ?? false)));

            if (enableOverrideCheckBox)
            {
                // Clearing and locking the cell turns off overriding for local parameters; the
                // flag keeps CellValueChanged from acting on this write.
                _isGridUpdating = true;
                this.selmerelDataGridView1.CurrentCell.Value = null;
                this.selmerelDataGridView1.CurrentCell.ReadOnly = true;

                this.selmerelDataGridView1.EndEdit();
                _isGridUpdating = false;
            }
        }

        private void SelmerelDataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_isGridUpdating)
            {
                return;
            }

            _isGridUpdating = true;

            // Set when the row had no tag, so the new parameter gets Allow Mapping ticked below.
            var isNewRowAnParameter = false;
            var dataGridView = this.selmerelDataGridView1;
            var dataGridViewRow = dataGridView.Rows[e.RowIndex];
            var columnName = dataGridView.Columns[e.ColumnIndex].Name;
            // The value is read from the grid's current cell, not looked up by e.ColumnIndex.
            var currentValue = dataGridView?.CurrentCell.Value;

            //check if row is new
            var parameter = dataGridViewRow.Tag as RestParameterProperties;

            if (parameter == null)
            {
                // A new row gets a parameter that is local and mappable; only the edited field is
                // set below.
                parameter = new RestParameterProperties
                                {
                                    IsSharedConnectionParameter = false,
                                    IsMapAllowed = true,
                                };

                isNewRowAnParameter = true;
            }

            if (currentValue != null)
            {
                switch (columnName)
                {
                    case _nameColumnHeader:
                        parameter.Name = (string)currentValue;
                        break;
                    case _value:
                        parameter.Value = (string)currentValue;
                        break;
                    case "Data Type":
                        // Combo cells hold enum names, so Enum.Parse turns "String" back into
                        // DataType.String.
                        parameter.DataType = (DataType)Enum.Parse(typeof(DataType), (string)currentValue);
                        break;
                    case "Location":
                        parameter.ParameterType = (RestParameterLocationType)Enum.Parse(
                                                                                        typeof(RestParameterLocationType),
                                                                                        (string)currentValue);
                        break;
                    case "Required":
                        // Checkbox cells hold bool values, so the cast matches the column type.
                        parameter.IsRequired = (bool)currentValue;
                        break;
                    case _allowMappingColumnHeader:
                        parameter.IsMapAllowed = (bool)currentValue;
                        break;
                    default:
                        break;
                }
            }

            if (columnName.Equals(_overrideColumnHeader))
            {
                bool enableCell;
                if (dataGridViewRow.IsNewRow)
                {
                    enableCell = true;
                }
                else
                {
                    // For an existing row, a ticked override unlocks every cell; unticked or null
                    // locks and greys them.
                    enableCell = currentValue != null && (bool)currentValue;
                }

                ToogleCellReadOnly(dataGridView.Rows[e.RowIndex], !enableCell);
                // After the whole-row toggle, the override cell itself stays editable except on
                // the grid's new row, where it is locked and grey.
                selmerelDataGridView1.Rows[e.RowIndex].Cells[_overrideColumnHeader].ReadOnly = dataGridViewRow.IsNewRow;
                selmerelDataGridView1.Rows[e.RowIndex].Cells[_overrideColumnHeader].Style.BackColor = dataGridViewRow.IsNewRow ? System.Drawing.Color.FromKnownColor(
                                                                                                                               System.Drawing.KnownColor.LightGray) : selmerelDataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor;
            }

            if (isNewRowAnParameter)
            {
                // Writing this cell raises CellValueChanged again, which returns early because
                // _isGridUpdating is still true.
                dataGridView.Rows[e.RowIndex].Cells[_allowMappingColumnHeader].Value = true;
            }

            if (dataGridViewRow.IsNewRow ||
                selmerelDataGridView1.Rows[e.RowIndex].Cells[_inheritedPerimeterColumnHeader].Value == null)
            {
                // New or blank rows are marked as not inherited.
                selmerelDataGridView1.Rows[e.RowIndex].Cells[_inheritedPerimeterColumnHeader].Value = "No";
            }

            if (parameter.IsSharedConnectionParameter)
            {
                // Shared parameters keep their name, even when override unlocks the rest of the
                // row.
                selmerelDataGridView1.Rows[e.RowIndex].Cells[_nameColumnHeader].ReadOnly = true;
            }

            // Inherited parameter is always read only for user
            selmerelDataGridView1.Rows[e.RowIndex].Cells[_inheritedPerimeterColumnHeader].ReadOnly = true;

            // The tag is what GetRestParameterProperties reads, so the row only joins the list
            // once tagged.
            dataGridViewRow.Tag = parameter;
            GetParameters();
            // Cleared last so all the cell writes above are ignored by the nested events they
            // raise.
            _isGridUpdating = false;
        }

        public RestParameterPropertiesList GetRestParameterProperties()
        {
            var list = new RestParameterPropertiesList();
            var grid = this.selmerelDataGridView1;

            // Stops one short of RowCount, so the last row, the grid's entry row when adding rows
            // is allowed, is left out.
            for (var i = 0; i < grid.RowCount - 1; i++)
            {
                var param = grid.Rows[i].Tag as RestParameterProperties;
                // Untagged rows and parameters that fail IsValid are skipped, so half-filled rows
                // never reach the operation.
                if (param != null && RestParameterProperties.IsValid(param))
                    list.Add(grid.Rows[i].Tag as RestParameterProperties);
            }
            return list;
        }


        public void BuildGrid()
        {
            // Column order must match the positional values FillGrid passes to rows.Add: override,
            // name, inherited, data type, location, value, required, allow mapping.
            AddBoolColumn(_overrideColumnHeader);
            AddColumn(_nameColumnHeader);
            AddColumn(_inheritedPerimeterColumnHeader);
            AddComboColumn("Data Type", GetTypes());
            AddComboColumn("Location", GetParameterType());
            AddColumn(_value);
            AddBoolColumn("Required");
            AddBoolColumn(_allowMappingColumnHeader);
        }

        public void FillGrid(RestOperation restOperation)
        {
            var rows = selmerelDataGridView1.Rows;

            int result = -1;

            foreach (var parameter in restOperation.RestParameterPropertiesList)
            {
                // The override cell starts unticked, and the inherited cell shows "Yes" for shared
                // parameters.
                result = rows.Add(false, parameter.Name, parameter.IsSharedConnectionParameter ? "Yes" : "No", parameter.DataType.ToString(), parameter.ParameterType.ToString(), parameter.Value, parameter.IsRequired, parameter.IsMapAllowed) ;
                selmerelDataGridView1.Rows[result].Tag = parameter;

                if (!parameter.IsSharedConnectionParameter)
                {
                    // Local rows are editable except the override and inherited cells.
                    selmerelDataGridView1.Rows[result].Cells[_overrideColumnHeader].ReadOnly = true;
                    selmerelDataGridView1.Rows[result].Cells[_inheritedPerimeterColumnHeader].ReadOnly = true;
                }
                else
                {
                    // Shared rows start fully locked and grey, apart from the override checkbox,
                    // which the user ticks to unlock them.
                    ToogleCellReadOnly(selmerelDataGridView1.Rows[result], true);
                    selmerelDataGridView1.Rows[result].Cells[_overrideColumnHeader].Style.BackColor = selmerelDataGridView1.Rows[result].DefaultCellStyle.BackColor;
                    selmerelDataGridView1.Rows[result].Cells[_overrideColumnHeader].ReadOnly = false;
                }

                if (parameter.ParameterType == RestParameterLocationType.Path)
                {
                    // Path parameters are locked in every cell, overriding the settings above.
                    foreach (var cell in selmerelDataGridView1.Rows[result].Cells)
                    {
                        ((DataGridViewCell)cell).ReadOnly = true;
                    }
                }
                // The Value cell is editable on every row, whatever the locks above set.
                selmerelDataGridView1.Rows[result].Cells[_value].ReadOnly = false;
                
            }
            
        }

        private void ToogleCellReadOnly(DataGridViewRow row, bool setReadOnly)
        {
            // LightGray marks locked cells, and unlocking restores the row's default back colour.
            var color = setReadOnly ? System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.LightGray) : row.DefaultCellStyle.BackColor;
            foreach (DataGridViewColumn column in selmerelDataGridView1.Columns)
            {
                row.Cells[column.Name].ReadOnly = setReadOnly;
                row.Cells[column.Name].Style.BackColor = color;
            }
        }

        public void GetParameters()
        {
            // Rebuilds the operation's list from the grid each time, so the grid is the source of
            // the list while the dialog is open.
            this.OpenApiSetting.RestOperation.RestParameterPropertiesList =
                GetRestParameterProperties();

            for (int i = 0; i < this.OpenApiSetting.RestOperation.RestParameterPropertiesList.Count; i++)
            {
                // Untouched combos leave Unknown and Undefined, which become String and Query
                // before the list is used.
                if (this.OpenApiSetting.RestOperation.RestParameterPropertiesList[i].DataType == DataType.Unknown)
                {
                    this.OpenApiSetting.RestOperation.RestParameterPropertiesList[i].DataType = DataType.String;
                }

                if (this.OpenApiSetting.RestOperation.RestParameterPropertiesList[i].ParameterType ==
                    RestParameterLocationType.Undefined)
                {
                    this.OpenApiSetting.RestOperation.RestParameterPropertiesList[i].ParameterType = RestParameterLocationType.Query;
                }
            }
        }

        public void AddColumn(string name)
        {
            var col = new DataGridViewTextBoxColumn
                          {
                              HeaderText = name,
                              Name = name,
                              AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                          };
            selmerelDataGridView1.Columns.Add(col);
        }

        protected void AddBoolColumn(string name)
        {
            var col = new DataGridViewCheckBoxColumn()
                          {
                              HeaderText = name,
                              Name = name,
                              AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                          };
            selmerelDataGridView1.Columns.Add(col);
        }

        protected void AddComboColumn(string name, List<string> dataSource)
        {
            var col = new DataGridViewComboBoxColumn()
            {
                HeaderText = name,
                Name = name,
                DataSource = dataSource,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };

            selmerelDataGridView1.Columns.Add(col);

        }

        private List<string> GetTypes()
        {
            var result = new List<string>();
            // The names returned fill the Data Type combo and are parsed back with Enum.Parse, so
            // they must be DataType names.
            result.AddRange(EnumProcessor.GetNamesWithFilter(typeof(DataType), DataType.Integer | DataType.Unknown));
            return result;
        }

        private List<string> GetParameterType()
        {
            var result = new List<string>();
            // The names returned fill the Location combo and are parsed back as
            // RestParameterLocationType.
            result.AddRange(EnumProcessor.GetNamesWithFilter(typeof(RestParameterLocationType), RestParameterLocationType.Path | RestParameterLocationType.Undefined));
            return result;
        }

        private void AppendSharedConnectionParametersToRestOperation(RestOperation restOperation, string sharedConnectionName)
        {
            RestApiConnectInfo apiInfo = null;

            try
            {
                // Uses the shared connection named on the API set; if the controller is null,
                // nothing is appended.
                apiInfo = JaldaLinContext.ProjectController?.GetApiSharedConnection(sharedConnectionName);
                if (apiInfo != null)
                {
                    if (apiInfo.Parameters?.Count > 0)
                    {
                        foreach (var parameter in apiInfo.Parameters)
                        {
                            // A shared parameter is added unless a parameter of that name already
                            // flagged as shared is in the list, so reopening the dialog does not
                            // add it again.
                            if (!restOperation.RestParameterPropertiesList.Contains(parameter.Name) ||
                                !restOperation.RestParameterPropertiesList[parameter.Name].IsSharedConnectionParameter)
                            {
                                restOperation.RestParameterPropertiesList.Add(new RestParameterProperties()
                                {
                                    Name = parameter.Name,
                                    ParameterType = parameter.ParameterType,
                                    DataType = parameter.DataType,
                                    IsSharedConnectionParameter = true,
                                    Value = parameter.Value
                                });
                            }
                        }

                        // ToArray is needed before Clear because OrderByDescending is lazy; read
                        // after Clear, it would yield nothing. The sort is stable, so [a local, b
                        // shared] becomes [b, a].
                        var sortedList = restOperation.RestParameterPropertiesList.ToArray().OrderByDescending(x => x.IsSharedConnectionParameter);
                        restOperation.RestParameterPropertiesList.Clear();
                        restOperation.RestParameterPropertiesList.AddRange(sortedList);
                    }
                }
            }
            catch { }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            List<RestParameterProperties> urlParams = new List<RestParameterProperties>();
            if (string.IsNullOrEmpty(OpenApiSetting?.RestApiSet?.BaseUrl))
            {
                // With no base URL, the URL parameters are taken from the resource path alone.
                urlParams = RestApiHelper.GetUrlParametersFromApiResourcePath("", OpenApiSetting?.RestOperation?.ResourcePath);
            }
            else
            {
                urlParams = RestApiHelper.GetUrlParametersFromApiUrl(OpenApiSetting?.RestApiSet?.BaseUrl, OpenApiSetting?.RestOperation?.ResourcePath);
            }

            // Path parameters whose name and Path location are not among the URL parameters are
            // removed. For example, Path entries id and x with only id found in the URL leave id.
            OpenApiSetting.RestOperation.RestParameterPropertiesList
                .RemoveAll(p => p.ParameterType == RestParameterLocationType.Path &&
                                !urlParams.Any(a => a.Name == p.Name && a.ParameterType == RestParameterLocationType.Path));

            base.bitmapButtonOK_Click(sender, e);
        }
    }


}
