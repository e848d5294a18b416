/*
 * Edits the parameter list of a dataflow item in a grid, with one row per parameter and the row's
 * Tag holding its ParameterInfoBase object. RefreshView builds the columns and then fills the rows
 * from the item's Parameters. Cell edits, row deletions and accepted connection dialogs call
 * UpdateKeys, which clears that list and rebuilds it from the rows in grid order. Clicking the
 * default value cell of a database, FTP or web row opens a dialog whose result is stored in the
 * row's tag. The shared _ModifiedByRefresh flag turns UpdateKeys and click handling off while the
 * code itself writes to the grid.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;
using System.Drawing;
using System.Linq;
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Derived editors can change the columns through AdjustReadonlyForColumns, which BuildGrid
    /// calls once all columns exist.
    /// </summary>
    public class ParametersEditorControl : BaseDataFlowItemEditorControl
    {
        /// <summary>
        /// These three texts appear in the type column in place of a DataType and mark a row as a
        /// connection parameter. UpdateKeys, the click handler and FillGrid all compare the type
        /// cell's formatted text against them.
        /// </summary>
        internal const string DatabaseInfoString = "Database Info";
        internal const string WebConnectInfoString = "Web Info";
        internal const string FtpConnectInfoString = "Ftp Info";

        protected SelmerelDataGridView dataGridView;
        /// <summary>
        /// Kept so FillGrid can give the path column the interpreter it builds.
        /// </summary>
        private RulePathComboColumn _RulePathColumn;

        /// <summary>
        /// When null, FillGrid takes the document from the designer's document context, cast to
        /// FileContext.
        /// </summary>
        public FlowDocument Document { get; set; }

        /// <summary>
        /// Rows look cells up by these strings, as in row.Cells[_ParamName], so they must match the
        /// names the columns get in BuildGrid.
        /// </summary>
        protected string _DefaultValue = Localizable.Strings.DefaultValue;
        protected string _ParamName = Localizable.Strings.Name1;
        protected string _DataType = Localizable.Strings.DataType;
        protected string _VarType = Localizable.Strings.VariableType;
        protected string _Edit = Localizable.Strings.Edit1;
        protected string _ParameterPath = Localizable.Strings.ParameterPath;
        /// <summary>
        /// Unlike the other column names, this one is a fixed text, and it is never used as a
        /// header.
        /// </summary>
        protected string _ClearParameterPath = "ClearParameterPath";

        #region ctor

        /// <summary>
        /// The handlers are attached once the grid exists, but the grid has no columns until
        /// RefreshView runs BuildGrid.
        /// </summary>
        public ParametersEditorControl()
        {
            InitializeComponent();
            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            dataGridView.UserAddedRow += dataGridView_UserAddedRow;
            dataGridView.UserDeletedRow += dataGridView_UserDeletedRow;
            dataGridView.RowsRemoved += dataGridView_RowsRemoved;
            dataGridView.DataError += dataGridView_DataError;
            dataGridView.CellClick += dataGridView_CellClick;
            dataGridView.CellEnter += DataGridView_CellEnter;
            dataGridView.DisplayDeleteCommand = true;
        }

        #endregion

        #region Event Handlers


        /// <summary>
        /// Header cells report -1 for the row or column index, so they are skipped before the
        /// column name is read.
        /// </summary>
        private void DataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if(e.ColumnIndex != -1 && e.RowIndex != -1 && dataGridView.Columns[e.ColumnIndex].Name == _ParameterPath)
            {
                ParameterPathCellEnter(sender, e);
            }
        }

        /// <summary>
        /// The path cell can be edited only while the direction cell reads Output. A blank
        /// direction makes it read-only. The stored text is parsed as a ParameterDirection member
        /// name, which matches the ToString text that FillGrid and UpdateKeys write.
        /// </summary>
        private void ParameterPathCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            var clickedRow = dataGridView.Rows[e.RowIndex];
            var direction = clickedRow.Cells[_VarType].Value as string;

            bool isOutput = !string.IsNullOrWhiteSpace(direction) && (ParameterDirection)Enum.Parse(typeof(ParameterDirection), direction) == ParameterDirection.Output;
            clickedRow.Cells[e.ColumnIndex].ReadOnly = !isOutput;
        }

        /// <summary>
        /// Also raised by programmatic removals such as Rows.Clear in FillGrid, but the refresh
        /// flag is set then, so UpdateKeys returns at once.
        /// </summary>
        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateKeys();
        }

        /// <summary>
        /// Assumes Action is a DataflowItemDataParameterBase, so the cast throws for any other
        /// item.
        /// </summary>
        private DataflowItemDataParameterBase CurrentInstance => (DataflowItemDataParameterBase)Action;

        /// <summary>
        /// A user delete can raise both this and RowsRemoved. Each call rebuilds the whole list, so
        /// the second call gives the same result.
        /// </summary>
        private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateKeys();
        }

        /// <summary>
        /// Rebuilds the parameter list from scratch on each call, so it always mirrors the grid.
        /// The flag it sets stops the cell writes inside the loop from re-entering through
        /// CellValueChanged.
        /// </summary>
        private void UpdateKeys()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Clearing first makes the list order follow the row order and drops any parameter
            // whose row is gone.
            CurrentInstance.Parameters.Clear();

            // Set this to true so that updating the document only happens when required
            _ModifiedByRefresh = true;

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Rows with an empty name, including the grid's new-row placeholder, produce no
                // parameter.
                if (string.IsNullOrEmpty(row.Cells[_ParamName].FormattedValue.ToString()))
                {
                    continue;
                }

                // Any stays the type when the type cell is blank or holds one of the connection
                // texts.
                var selectedType = DataType.Any;
                string strType = string.Empty;

                // An empty type cell is filled with Object so the row shows the type it is stored
                // with. selectedType already defaults to Object. A web connection row outside a
                // workflow shows no type and keeps its connection.
                if (string.IsNullOrEmpty(row.Cells[_DataType].FormattedValue.ToString()))
                {
                    // FillGrid leaves the type cell blank for web rows outside a workflow, because
                    // the type list has no web entry there. Checking the tag keeps such a row a
                    // web connection instead of turning it into a single value.
                    if (row.Tag is ParameterInfoWebConnectInfo)
                        strType = WebConnectInfoString;
                    else
                        row.Cells[_DataType].Value = DataType.Any.ToString();
                }
                else
                {
                    strType = row.Cells[_DataType].FormattedValue.ToString();
                    // Any other text is mapped back to a DataType through its enum description.
                    if (strType != DatabaseInfoString && strType != WebConnectInfoString && strType != FtpConnectInfoString)
                    {
                        selectedType = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType),
                            strType);
                    }
                }

                // The existing tag is reused so a stored connection value survives edits to other
                // cells. An untagged row starts as a single value.
                ParameterInfoBase param = row.Tag as ParameterInfoBase ?? new ParameterInfoSingleValue();
                if (strType != string.Empty && (strType == DatabaseInfoString || strType == WebConnectInfoString || strType == FtpConnectInfoString))
                {
                    #region DB or WEb VAriables

                    // A tag of the wrong kind is replaced with an empty one. For example, a
                    // single-value row whose type is changed to Ftp Info gets a new
                    // ParameterInfoFtpConnectInfo with no value until the dialog is used. The
                    // default value cell is then locked, because its text comes only from the
                    // dialogs.
                    if (!(param is ParameterInfoDbInfo) && strType == DatabaseInfoString)
                    {
                        param = new ParameterInfoDbInfo();
                        row.Tag = param;
                    }
                    else if (!(param is ParameterInfoWebConnectInfo) && strType == WebConnectInfoString)
                    {
                        param = new ParameterInfoWebConnectInfo();
                        row.Tag = param;
                    }
                    else if (!(param is ParameterInfoFtpConnectInfo) && strType == FtpConnectInfoString)
                    {
                        param = new ParameterInfoFtpConnectInfo();
                        row.Tag = param;
                    }
                    row.Cells[_DefaultValue].ReadOnly = true;

                    #endregion
                }
                else
                {
                    #region SingleValue Variables

                    // Choosing any ordinary type for a connection row replaces its tag, so the
                    // connection value is dropped.
                    if (!(param is ParameterInfoSingleValue))
                    {
                        param = new ParameterInfoSingleValue();
                        row.Tag = param;
                    }
                    row.Cells[_DefaultValue].ReadOnly = false;

                    #endregion
                }

                param.Name = row.Cells[_ParamName].FormattedValue.ToString();
                if (param is ParameterInfoSingleValue)
                {
                    ((ParameterInfoSingleValue)param).DataType = selectedType;
                }

                // A blank direction becomes Input. A connection row set to Output gets a
                // validation message and is set back to Input before the direction is read.
                if (row.Cells[_VarType].Value == null)
                {
                    row.Cells[_VarType].Value = ParameterDirection.Input.ToString();
                }
                else if (!(param is ParameterInfoSingleValue) && row.Cells[_VarType].Value.ToString() == ParameterDirection.Output.ToString())
                {
                    InfoBox.ShowValidation(Localizable.Messages.OutputDirectionIsAllowedOnlyForASingleValueVariable1.Text);
                    row.Cells[_VarType].Value = ParameterDirection.Input.ToString();
                }
                // The direction text is read through its enum description, not by member name.
                param.Direction = (ParameterDirection)EnumProcessor.GetValueForDescription(typeof(ParameterDirection), row.Cells[_VarType].Value.ToString());

                // For single values, a blank default gives null, which SetCurrentValue receives as
                // the new value. Connection rows skip this block, because their value is set on
                // the tag by the dialogs.
                object value = null;
                try
                {
                    if (strType != DatabaseInfoString && strType != WebConnectInfoString && strType != FtpConnectInfoString)
                    {
                        if (row.Cells[_DefaultValue].Value != null &&
                            row.Cells[_DefaultValue].Value.ToString().Length != 0)
                        {
                            value = RulesEngine.Common.Convert(row.Cells[_DefaultValue].Value, selectedType);
                        }

                        param.SetCurrentValue(value);
                    }
                }
                catch (Exception)
                {
                    // If Convert or SetCurrentValue throws, the cell is emptied and the parameter
                    // is still added, without a new value being set on it. The flag stops this
                    // write from re-entering.
                    row.Cells[_DefaultValue].Value = null;
                }

                // Parameter Path is Updated
                param.ParameterPath = row.Cells[_ParameterPath].FormattedValue.ToString();
                CurrentInstance.Parameters.Add(param);
            }

            // Reset the modification flag
            _ModifiedByRefresh = false;
        }


        /// <summary>
        /// Ignored while the grid is being written by code, and for header clicks.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // Index 3 is the default value column in the order BuildGrid adds the columns. Any new
            // column placed before it would have to change this index.
            if (e.ColumnIndex == 3 && dataGridView.Rows.Count > e.RowIndex && !dataGridView.Rows[e.RowIndex].IsNewRow)
            {
                if (((DataGridViewRow)dataGridView.Rows[e.RowIndex]).Cells[_DataType].FormattedValue.ToString() ==
                    DatabaseInfoString)
                {
                    // The stored value is read from the row's tag, but only when the cell shows
                    // something. Otherwise the dialog starts from an empty text.
                    string dbInfo = string.Empty;
                    if (dataGridView.Rows[e.RowIndex].Cells[_DefaultValue].Value != null)
                    {
                        dbInfo = ((ParameterInfoDbInfo)dataGridView.Rows[e.RowIndex].Tag).CurrentValueStr;
                    }

                    ShowDbInfoEditor(dbInfo, e.RowIndex);
                }
                else if (((DataGridViewRow)dataGridView.Rows[e.RowIndex]).Cells[_DataType].FormattedValue.ToString() ==
                    FtpConnectInfoString)
                {
                    string ftpInfo = string.Empty;
                    if (dataGridView.Rows[e.RowIndex].Cells[_DefaultValue].Value != null)
                    {
                        ftpInfo = ((ParameterInfoFtpConnectInfo)dataGridView.Rows[e.RowIndex].Tag).CurrentValueStr;
                    }

                    ShowFtpConnectInfoEditor(ftpInfo, e.RowIndex);
                }
                else if (((DataGridViewRow)dataGridView.Rows[e.RowIndex]).Cells[_DataType].FormattedValue.ToString() ==
                    WebConnectInfoString)
                {
                    string webInfo = string.Empty;
                    if (dataGridView.Rows[e.RowIndex].Cells[_DefaultValue].Value != null)
                    {
                        webInfo = ((ParameterInfoWebConnectInfo)dataGridView.Rows[e.RowIndex].Tag).CurrentValueStr;
                    }

                    ShowWebConnectInfoEditor(webInfo, e.RowIndex);
                }
            }

            // Empty Parameter Path upon Clear click
            if (e.ColumnIndex == dataGridView.Columns[_ClearParameterPath].Index)
            {
                dataGridView.Rows[e.RowIndex].Cells[_ParameterPath].Value = null;
            }
        }

        /// <summary>
        /// Stored XML that fails to convert is ignored, and the dialog opens on a new
        /// FtpConnectInfo. Cancelling the dialog leaves the row and the list unchanged.
        /// </summary>
        private void ShowFtpConnectInfoEditor(string webInfo, int rowIndex)
        {
            FtpConnectInfo instance = new FtpConnectInfo();
            if (!string.IsNullOrEmpty(webInfo))
            {
                try
                {
                    instance = (FtpConnectInfo)XmlConverter.XmlToClassObject(webInfo, typeof(FtpConnectInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }
            FormFtpConnection form = new FormFtpConnection { CurrentInstance = instance };
            if (form.ShowDialog() == DialogResult.OK)
            {
                instance = form.CurrentInstance;
                // The flag keeps the display write from running UpdateKeys before the tag holds
                // the new value. The cell is unlocked only for that write.
                _ModifiedByRefresh = true;
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = false;
                XmlConverter.ClassObjectToXml((object)instance, null, null);
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].Value = instance.ToString();
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = true;
                if ((ParameterInfoFtpConnectInfo)dataGridView.Rows[rowIndex].Tag == null)
                {
                    dataGridView.Rows[rowIndex].Tag = new ParameterInfoFtpConnectInfo();
                }
                ((ParameterInfoFtpConnectInfo)dataGridView.Rows[rowIndex].Tag).SetCurrentValue(instance);
                // The flag is cleared before the explicit UpdateKeys, which would otherwise return
                // at once.
                _ModifiedByRefresh = false;
                UpdateKeys();
            }
        }

        /// <summary>
        /// Follows the same steps as the FTP editor, for a web connection.
        /// </summary>
        private void ShowWebConnectInfoEditor(string webInfo, int rowIndex)
        {
            WebConnectInfo instance = new WebConnectInfo();
            if (!string.IsNullOrEmpty(webInfo))
            {
                try
                {
                    instance = (WebConnectInfo)XmlConverter.XmlToClassObject(webInfo, typeof(WebConnectInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }
            FormWebConnection form = new FormWebConnection { CurrentInstance = instance };
            if (form.ShowDialog() == DialogResult.OK)
            {
                instance = form.CurrentInstance;
                // The flag set here keeps the display-cell write from calling UpdateKeys early.
                _ModifiedByRefresh = true;
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = false;
                XmlConverter.ClassObjectToXml((object)instance, null, null);
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].Value = instance.ToString();
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = true;
                if ((ParameterInfoWebConnectInfo)dataGridView.Rows[rowIndex].Tag == null)
                {
                    dataGridView.Rows[rowIndex].Tag = new ParameterInfoWebConnectInfo();
                }

                ((ParameterInfoWebConnectInfo)dataGridView.Rows[rowIndex].Tag).SetCurrentValue(instance);
                _ModifiedByRefresh = false;
                UpdateKeys();
            }
        }

        /// <summary>
        /// The dialog's starting source comes first from the stored XML, then from the default
        /// database info named Connection, and last from an empty DataSource.
        /// </summary>
        private void ShowDbInfoEditor(string dbInfo, int rowIndex)
        {
            FormConnectionColl formConnectionColl = new FormConnectionColl()
            {
                DataProviderTypeFilter = Core.Common.GetFilterForSupportedProviders(),
                MruTag = DefaultManager.ConnectionMru
            };
            formConnectionColl.LoadRecentItems();
            formConnectionColl.AskForDatabaseName = true;
            formConnectionColl.StartPosition = FormStartPosition.CenterParent;

            DataSource source = null;

            DatabaseInfo info = null;
            if (!string.IsNullOrEmpty(dbInfo))
            {
                try
                {
                    info = (DatabaseInfo)XmlConverter.XmlToClassObject(dbInfo, typeof(DatabaseInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }

            if (info == null)
            {
                DatabaseInfo defDbInfo = DefaultManager.GetDefaultDbInfo("Connection");
                if (defDbInfo != null)
                {
                    source = new DataSource(defDbInfo);
                }
            }
            else
            {
                source = new DataSource(info);
            }
            if (source == null)
            {
                source = new DataSource();
            }


            formConnectionColl.CurrentInstance = source;
            // ShowDialog(this) makes this control the owner, so CenterParent centers the dialog
            // over it.
            if (formConnectionColl.ShowDialog(this) == DialogResult.OK)
            {
                info = formConnectionColl.CurrentInstance.DatabaseInfo;
                // Uses the same flag, unlock and write steps as the other two editors. The tag is
                // only null-checked here, not cast first.
                _ModifiedByRefresh = true;
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = false;
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].Value = info.ToString();
                dataGridView.Rows[rowIndex].Cells[_DefaultValue].ReadOnly = true;
                if (dataGridView.Rows[rowIndex].Tag == null)
                {
                    dataGridView.Rows[rowIndex].Tag = new ParameterInfoDbInfo();
                }
                ((ParameterInfoDbInfo)dataGridView.Rows[rowIndex].Tag).SetCurrentValue(info);
                _ModifiedByRefresh = false;
                UpdateKeys();
            }
        }

        /// <summary>
        /// Does nothing. A new row becomes a parameter only when a cell edit triggers UpdateKeys
        /// and the row has a name.
        /// </summary>
        private void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Every cell edit rebuilds the whole parameter list, which also normalizes the row, for
        /// example by filling in the type and direction.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateKeys();
        }

        #endregion

        #region Core Methods

        /// <summary>
        /// Columns are added in this order: name, type, direction, default value, path, clear
        /// button. The hard-coded index 3 and the width settings below depend on this order.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();

            // Parameter name
            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            column = SetColumnFormatting(column, _ParamName, typeof(string), 0);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView.Columns.Add(column);

            // Parameter type
            column = new DataGridViewComboBoxColumn();
            column = SetColumnFormatting(column, _DataType, typeof(string), 1);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ((DataGridViewComboBoxColumn)column).DataSource = GetTypes();
            dataGridView.Columns.Add(column);

            // Flow type
            column = new DataGridViewComboBoxColumn();
            column = SetColumnFormatting(column, _VarType, typeof(string), 2);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ((DataGridViewComboBoxColumn)column).DataSource = GetVarTypes();
            dataGridView.Columns.Add(column);

            // Default Value
            column = new DataGridViewTextBoxColumn();
            column = SetColumnFormatting(column, _DefaultValue, typeof(string), 3);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView.Columns.Add(column);

            // Parameter Path
            _RulePathColumn = new RulePathComboColumn
            {
                HeaderText = _ParameterPath,
                Name = _ParameterPath,
                DisplayIndex = 4,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            };
            dataGridView.Columns.Add(_RulePathColumn);

            //Clear Parameter Path
            var clearParameterPathButton = new DataGridViewButtonColumn();
            clearParameterPathButton.Name = _ClearParameterPath;
            clearParameterPathButton.HeaderText = "";
            clearParameterPathButton.Text = "Clear";
            clearParameterPathButton.UseColumnTextForButtonValue = true;
            clearParameterPathButton.Width = 40;
            dataGridView.Columns.Add(clearParameterPathButton);

            // Ensure that minimum column widths are set e.g. they are not collapsing
            dataGridView.Columns[1].MinimumWidth = 95;
            dataGridView.Columns[2].MinimumWidth = 95;

            // Ensure that Auto Size mode is reset to None for all remaining columns
            // This is to ensure that the minimum width is respected while scrolling through the grid
            dataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            dataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            dataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;

            // Adjust the column widths initially
            dataGridView.Columns[1].Width = 95;
            dataGridView.Columns[2].Width = 95;

            AdjustReadonlyForColumns();
        }

        /// <summary>
        /// Offers the description of every ParameterDirection except OutputXml. The bool returned
        /// by Remove is discarded.
        /// </summary>
        private List<string> GetVarTypes()
        {
            var list = new List<string>();
            list.AddRange(EnumProcessor.GetDescriptions(typeof(ParameterDirection)));
            _ = list.Remove(EnumProcessor.GetDescription(typeof(ParameterDirection), ParameterDirection.OutputXml));

            return list;
        }

        /// <summary>
        /// Runs last in BuildGrid, so overrides can find every column already in place.
        /// </summary>
        protected virtual void AdjustReadonlyForColumns()
        {
            // Any derived Editor can do modifications to columns here
        }

        /// <summary>
        /// The list holds the filtered DataType names, the web entry only inside a workflow, and
        /// then the database and FTP entries.
        /// </summary>
        private List<string> GetTypes()
        {
            List<string> list = new List<string>();
            list.AddRange(EnumProcessor.GetNamesWithFilter(typeof(DataType), DataType.Boolean | DataType.Real | DataType.Any | DataType.Integer | DataType.String));
            if (DesignerContext.DocumentContext.IsWorkflow)
            {
                list.Add(WebConnectInfoString);
            }
            list.Add(DatabaseInfoString);
            list.Add(FtpConnectInfoString);
            return list;
        }

        /// <summary>
        /// The flag covers both steps, because the Rows.Clear and Rows.Add calls in FillGrid would
        /// otherwise run UpdateKeys and rebuild the list halfway through the fill. BuildGrid must
        /// run first, since FillGrid uses the path column it creates.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            BuildGrid();

            FillGrid();
            _ModifiedByRefresh = false;

        }

        /// <summary>
        /// The interpreter declares the output parameter meta under its own name, and the path
        /// column uses it. Rows are added in the Parameters order, and each row is tagged with the
        /// same parameter object, so later edits change that object.
        /// </summary>
        private void FillGrid()
        {
            dataGridView.Rows.Clear();

            //Set Interpretor
            NetInterpreter interpreter = new NetInterpreter(false);
            var outputMeta = new OutputParameterMetaBuilder(Document ?? ((FileContext) DesignerContext.DocumentContext).Document).BuildMeta();
            interpreter.Declare(outputMeta.Name, outputMeta, true);

            _RulePathColumn.Interpreter = interpreter;


            foreach (var param in CurrentInstance.Parameters)
            {
                int rowIndex = -1;
                string strType = string.Empty;
                if (param is ParameterInfoSingleValue)
                {
                    strType = ((ParameterInfoSingleValue)param).DataType.ToString();
                    rowIndex = dataGridView.Rows.Add(new object[] {param.Name, strType, param.Direction.ToString(), param.CurrentValueStr, param.ParameterPath });
                }
                else if (param is ParameterInfoDbInfo)
                {
                    strType = DatabaseInfoString;
                    rowIndex = dataGridView.Rows.Add(new object[] { param.Name, strType, param.Direction.ToString(), ((ParameterInfoDbInfo)param).ToString(), param.ParameterPath });
                }
                else if (param is ParameterInfoFtpConnectInfo)
                {
                    strType = FtpConnectInfoString;
                    rowIndex = dataGridView.Rows.Add(new object[] { param.Name, strType, param.Direction.ToString(), ((ParameterInfoFtpConnectInfo)param).ToString(), param.ParameterPath });
                }
                else if (param is ParameterInfoWebConnectInfo)
                {
                    // Outside a workflow the web row keeps an empty type, because the type combo
                    // offers no web entry there.
                    if (DesignerContext.DocumentContext.IsWorkflow)
                    {
                        strType = WebConnectInfoString;
                    }
                    rowIndex = dataGridView.Rows.Add(new object[] { param.Name, strType, param.Direction.ToString(), ((ParameterInfoWebConnectInfo)param).ToString(), param.ParameterPath });
                }
                dataGridView.Rows[rowIndex].Tag = param;
            }
        }

        #endregion

        /// <summary>
        /// Grid data errors, such as a cell value missing from its combo list, are swallowed
        /// instead of raised.
        /// </summary>
        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        /// <summary>
        /// Lays out the grid docked to fill the control, with alternating row shading and the same
        /// font for headers and cells.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingRowsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
            dataGridView = new SelmerelDataGridView();
            SuspendLayout();
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToResizeRows = false;
            alternatingRowsCellStyle.BackColor = Color.WhiteSmoke;
            dataGridView.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
            dataGridView.BackgroundColor = SystemColors.Window;
            dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridView.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.NullValue = null;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = Color.White;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridView.DefaultCellStyle = defaultCellStyle;
            dataGridView.DisplayDeleteCommand = true;
            dataGridView.DisplayNullValues = false;
            dataGridView.DisplayRowNumbers = false;
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.GridColor = Color.LightGray;
            dataGridView.Location = new Point(0, 0);
            dataGridView.MRUTag = null;
            dataGridView.Name = "dataGridView";
            dataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = SystemColors.Control;
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = Color.White;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            dataGridView.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            dataGridView.RowHeadersWidth = 38;
            dataGridView.Size = new Size(440, 358);
            dataGridView.TabIndex = 3;
            // 
            // ParametersEditorControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(dataGridView);
            Name = "ParametersEditorControl";
            Size = new Size(440, 358);
            ResumeLayout(false);
        }
    }
}
