/*
 * Edits, in a data grid, the parameter list of the current data-flow item, which must implement
 * IHasParameterInfoList. FillGrid turns each ParameterInfoBase into an ObservableParameter row
 * that keeps its info object in Tag. Every row property change, list change or committed cell edit
 * runs UpdateKeys, which clears the item's Parameters and rebuilds it from the rows. The shared
 * _ModifiedByRefresh flag stops that rebuild while the grid is being rebuilt or while UpdateKeys
 * itself writes back to rows. Connection-type values (database, web, FTP) are not typed into the
 * cell but chosen in a modal dialog opened by selecting the Default Value cell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DataType = Selmerel.Core.DataType;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public partial class ParametersEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Header text of the clear-button column; BuildGrid passes an empty header there instead,
        /// and the click handler finds that column by its blank header.
        /// </summary>
        public string _ClearParameterPath = "ClearParameterPath";

        /// <summary>
        /// Localized header texts; DataGridView_CellEnter picks the edit rule for a cell by
        /// comparing its column header with _ParameterPath and _DefaultValue.
        /// </summary>
        public string _DataType = Strings.DataType;

        public string _DefaultValue = Strings.DefaultValue;

        public string _Edit = Strings.Edit1;

        public string _ParameterPath = Strings.ParameterPath;

        public string _ParamName = Strings.Name1;

        public string _VarType = Strings.VariableType;

        /// <summary>
        /// Text represeting the database info type.
        /// </summary>
        internal const string DatabaseInfoString = "Database Info";

        /// <summary>
        /// Text represeting the web connection info type.
        /// </summary>
        internal const string WebConnectInfoString = "Web Info";

        /// <summary>
        /// Text represeting the Ftp connection info type.
        /// </summary>
        internal const string FtpConnectInfoString = "Ftp Info";

        /// <summary>
        /// Rows shown in the grid and the only source UpdateKeys rebuilds the item's Parameters
        /// from; FillGrid replaces it with a new collection.
        /// </summary>
        private ObservableCollection<ObservableParameter> parameterList;
        /// <summary>
        /// Re-entrancy guards: CommitEdit and CancelEdit can raise CellEditEnding again, and these
        /// flags make the nested call return at once.
        /// </summary>
        private bool isCommitting;
        private bool isCancelling;

        public ParametersEditorControlWPF()
        {
            InitializeComponent();

            // The SelectedCellsChanged handler opens the connection editors and the clear action;
            // the PreparingCellForEdit handler blocks edits in cells that must not be typed into.
            dataGridView.SelectedCellsChanged += dataGridView_CellClick;
            dataGridView.PreparingCellForEdit += DataGridView_CellEnter;
            dataGridView.CellEditEnding += DataGridView_CellEditEnding;
            dataGridView.RowEditEnding += DataGridViewOnRowEditEnding;
            // Cell-level selection is needed so that selecting a single Default Value or Clear
            // cell raises SelectedCellsChanged for that cell.
            dataGridView.SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.CellOrRowHeader;
        }

        private void DataGridViewOnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var item = e.Row.DataContext as ObservableParameter;

            // Cancelling the row commit keeps a row with no name in edit mode, so it never becomes
            // a committed row of the list.
            if (item != null && (string.IsNullOrEmpty(item.Name)))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Compares the five user-visible properties by value; Tag is not part of the comparison.
        /// Against a freshly constructed ObservableParameter, all of whose properties are null,
        /// this is true only for a row where nothing has been set.
        /// </summary>
        private bool AreEqual(ObservableParameter left, ObservableParameter right)
        {
            if (left == right) return true;
            if (left == null || right == null) return false;

            // Use null-safe, structural comparison for each property
            return string.Equals(left.Name, right.Name)
                   && string.Equals(left.DataType, right.DataType)
                   && string.Equals(left.VariableType, right.VariableType)
                   && object.Equals(left.DefaultValue, right.DefaultValue)
                   && string.Equals(left.ParameterPath, right.ParameterPath);
        }


        private void DataGridView_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Returns at once when this call was raised by the CancelEdit or CommitEdit calls made
            // below.
            if (isCancelling || isCommitting)
                return;

            var item = e.Row.DataContext as ObservableParameter;

            if (item != null)
            {
                // A row with no name, or one left entirely blank, is not committed: its edit is
                // cancelled and focus goes back to the grid.
                if (string.IsNullOrEmpty(item.Name) || AreEqual(item, new ObservableParameter()))
                {
                    isCancelling = true;
                    e.Cancel = true;
                    dataGridView.CancelEdit();
                    isCancelling = false;
                    dataGridView.Focus();
                    return;
                }
            }

            // The item is rebuilt after the row commit, so the item holds the value that was just
            // typed.
            CommitRow();

            // The commit above has pushed the edited value into the row, so the rebuild sees it.
            UpdateKeys();
        }

        /// <summary>
        /// Commits the whole row, not only the cell, so every bound property of the row is written
        /// before UpdateKeys reads it.
        /// </summary>
        private void CommitRow()
        {
            if (isCommitting)
                return;

            isCommitting = true;
            // This commit can raise CellEditEnding again; isCommitting makes that nested call
            // return without committing a second time.
            dataGridView.CommitEdit(DataGridEditingUnit.Row, true);
            isCommitting = false;
        }

        /// <summary>
        /// When set, BuildGrid uses this document for the parameter-path metadata instead of the
        /// designer context's document.
        /// </summary>
        public FlowDocument Document { get; set; }

        /// <summary>
        /// The cast throws if Action does not implement IHasParameterInfoList.
        /// </summary>
        private IHasParameterInfoList CurrentInstance => (IHasParameterInfoList)Action;

        /// <summary>
        /// Runs before a cell enters edit mode and sends the Parameter Path and Default Value
        /// columns to their own rules; other columns are edited freely.
        /// </summary>
        private void DataGridView_CellEnter(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            if (e.Column == null) return;

            if (e.Column.Header.ToString() == _ParameterPath)
            {
                ParameterPathCellEnter(sender, e);
            }

            if (e.Column.Header.ToString() == _DefaultValue)
            {
                DefaultValueCellEnter(sender, e);
            }
        }

        /// <summary>
        /// A parameter path can only be typed for an Output parameter; for an empty or any other
        /// direction the edit is cancelled.
        /// </summary>
        private void ParameterPathCellEnter(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            var currentVarType = (e.Row.Item as ObservableParameter).VariableType;

            // Enum.Parse reads the stored text as a ParameterDirection name, such as "Output", and
            // throws if the text is not a name of that enum.
            if (string.IsNullOrWhiteSpace(currentVarType)
                || (ParameterDirection)Enum.Parse(typeof(ParameterDirection), currentVarType) !=
                ParameterDirection.Output)
            {
                dataGridView.CancelEdit();
            }
        }

        /// <summary>
        /// Connection-type rows get their default value from a dialog, so typing into that cell is
        /// cancelled; any other data type, or an empty one, may be edited.
        /// </summary>
        private void DefaultValueCellEnter(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            var currentDataType = (e.Row.Item as ObservableParameter).DataType;

            if (!string.IsNullOrEmpty(currentDataType))
            {
                if (currentDataType == DatabaseInfoString || currentDataType == WebConnectInfoString ||
                    currentDataType == FtpConnectInfoString)
                {
                    dataGridView.CancelEdit();
                }
            }
        }

        /// <summary>
        /// Rebuilds CurrentInstance.Parameters from parameterList in row order. It reuses each
        /// row's Tag when the Tag already has the right ParameterInfo type and creates a new one
        /// otherwise. It normalizes the row in place: empty type, null direction, an illegal Output
        /// direction and a non-Output path are all reset. Rows without a name are normalized but
        /// not added.
        /// </summary>
        private void UpdateKeys()
        {
            // Skipped during a grid refresh or a nested call.
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.Parameters.Clear();

            // Set after Clear: the writes to row properties below raise PropertyChanged, which
            // would call UpdateKeys again without this guard.
            _ModifiedByRefresh = true;

            foreach (var row in parameterList)
            {
                // Stays String for empty and connection types; for other types it is read from the
                // type's description below.
                var dataType = DataType.String;
                var dataTypeStr = row.DataType?.ToString();
                var nameStr = row.Name?.ToString();

                // A row without a Tag, for example a newly added one, starts as a single-value
                // parameter.
                var paramInfo = row.Tag as ParameterInfoBase ?? new ParameterInfoSingleValue();

                // Example: an empty type on a web connection row sets dataTypeStr to "Web Info",
                // so the row keeps its ParameterInfoWebConnectInfo and its value further down.
                if (string.IsNullOrEmpty(dataTypeStr))
                {
                    // An empty data type is written back as String. The local dataType already
                    // defaults to DataType.String. A web connection row outside a workflow shows
                    // no type and keeps its connection.
                    if (paramInfo is ParameterInfoWebConnectInfo)
                        dataTypeStr = WebConnectInfoString;
                    else
                        row.DataType = DataType.String.ToString();
                }
                else if (dataTypeStr != DatabaseInfoString && dataTypeStr != WebConnectInfoString
                                                           && dataTypeStr != FtpConnectInfoString)
                {
                    // Looks up the DataType enum value whose description matches the combo box
                    // text, for example "Integer".
                    dataType = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), dataTypeStr);
                }

                // select the right type of parameter info
                if (string.IsNullOrEmpty(dataTypeStr)
                    || !(dataTypeStr == DatabaseInfoString || dataTypeStr == WebConnectInfoString ||
                         dataTypeStr == FtpConnectInfoString))
                {
                    // Non-connection types always need a ParameterInfoSingleValue; an existing one
                    // is reused so its current value is kept.
                    if (!(paramInfo is ParameterInfoSingleValue))
                    {
                        paramInfo = new ParameterInfoSingleValue();
                        row.Tag = paramInfo;
                    }
                }
                else
                {
                    // A connection type whose Tag holds another info class gets a new instance of
                    // the matching class. For example, switching a row from "Integer" to "Ftp
                    // Info" replaces its ParameterInfoSingleValue with a new
                    // ParameterInfoFtpConnectInfo.
                    if (paramInfo.GetType() != GetParameterInfoType(dataTypeStr))
                    {
                        paramInfo = GetParameterInfoInstance(dataTypeStr);
                        row.Tag = paramInfo;
                    }
                }

                paramInfo.Name = row.Name?.ToString();
                if (paramInfo is ParameterInfoSingleValue singleValueParam)
                {
                    singleValueParam.DataType = dataType;
                }

                // A new row with no direction chosen is treated as Input.
                if (row.VariableType == null)
                    row.VariableType = ParameterDirection.Input.ToString();
                // Only single-value parameters may be Output; a connection parameter set to Output
                // shows a validation message and is put back to Input.
                if (!(paramInfo is ParameterInfoSingleValue))
                {
                    if (row?.VariableType?.ToString() == ParameterDirection.Output.ToString())
                    {
                        InfoBoxWPF.ShowValidation(Messages.OutputDirectionIsAllowedOnlyForASingleValueVariable1.Text);
                        row.VariableType = ParameterDirection.Input.ToString();
                    }
                }

                // Assign values to paramInfo
                paramInfo.Direction = (ParameterDirection)EnumProcessor.GetValueForDescription(
                    typeof(ParameterDirection),
                    row.VariableType.ToString());

                // Stays null when the default value cell is empty, so the parameter's current
                // value is set to null.
                object defaultValue = null;

                try
                {
                    // Connection types are skipped here: their value was set on the Tag by the
                    // editor dialog, and converting the display text would overwrite it.
                    if (dataTypeStr != DatabaseInfoString && dataTypeStr != WebConnectInfoString &&
                        dataTypeStr != FtpConnectInfoString)
                    {
                        if (row.DefaultValue != null)
                        {
                            // Example: DataType Integer with default "42" converts the text to an
                            // integer value; "abc" would throw and be handled below.
                            if (row.DefaultValue.ToString().Length != 0)
                                defaultValue = Selmerel.RulesEngine.Common.Convert(row.DefaultValue, dataType);
                        }

                        paramInfo.SetCurrentValue(defaultValue);
                    }
                }
                catch (Exception)
                {
                    // On a failed conversion the cell is cleared and SetCurrentValue is skipped,
                    // so the info object keeps whatever current value it already had.
                    row.DefaultValue = null;
                }

                // Only Output parameters keep a parameter path; for any other direction the path
                // is dropped on both the info object and the row.
                paramInfo.ParameterPath = row.VariableType?.ToString() == ParameterDirection.Output.ToString()
                    ? row.ParameterPath?.ToString()
                    : null;

                if (paramInfo.ParameterPath == null)
                {
                    row.ParameterPath = null;
                }

                // A row without a name was already typed and normalized above but is left out of
                // the rebuilt list.
                if (!string.IsNullOrEmpty(nameStr))
                {
                    CurrentInstance.Parameters.Add(paramInfo);
                }
            }

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Maps a data-type display text to the ParameterInfo class it needs; anything other than
        /// the three connection texts means a single value. It must agree with
        /// GetParameterInfoInstance.
        /// </summary>
        private Type GetParameterInfoType(string dataTypeStr)
        {
            switch (dataTypeStr)
            {
                case DatabaseInfoString:
                    return typeof(ParameterInfoDbInfo);
                case WebConnectInfoString:
                    return typeof(ParameterInfoWebConnectInfo);
                case FtpConnectInfoString:
                    return typeof(ParameterInfoFtpConnectInfo);
                default:
                    return typeof(ParameterInfoSingleValue);
            }
        }

        /// <summary>
        /// Creates a new ParameterInfo of the class chosen by the same mapping as
        /// GetParameterInfoType.
        /// </summary>
        private ParameterInfoBase GetParameterInfoInstance(string dataTypeStr)
        {
            switch (dataTypeStr)
            {
                case DatabaseInfoString:
                    return new ParameterInfoDbInfo();
                case WebConnectInfoString:
                    return new ParameterInfoWebConnectInfo();
                case FtpConnectInfoString:
                    return new ParameterInfoFtpConnectInfo();
                default:
                    return new ParameterInfoSingleValue();
            }
        }

        /// <summary>
        /// Reacts to the first newly selected cell. Selecting a Default Value cell opens the
        /// connection dialog for connection rows. Selecting a Parameter Path cell rebuilds the
        /// list. Selecting a cell under a blank header, the Clear button column, clears the row.
        /// </summary>
        private void dataGridView_CellClick(object sender, SelectedCellsChangedEventArgs e)
        {
            // Return if currently in grid-refresh mode
            if (_ModifiedByRefresh)
                return;

            // Nothing to do when the change only removed cells from the selection.
            if (e.AddedCells.Count == 0) return;

            DataGridCellInfo currentCell = e.AddedCells[0];
            ObservableParameter row = currentCell.Item as ObservableParameter;
            DataGridColumn cellClickedColumn = currentCell.Column;
            var columnIndex = cellClickedColumn.DisplayIndex;

            if (row == null) return;
            if (cellClickedColumn == null) return;

            if (currentCell is { })
            {
                DataGridCellInfo cellToDeselect = currentCell;
                if (cellClickedColumn.Header != null)
                {
                    var columnName = cellClickedColumn.Header.ToString();
                    // Columns are matched by their header text, so a changed header string changes
                    // which action runs.
                    if (columnName == Strings.DefaultValue)
                    {
                        HandleDataTypeColumnClick(row, cellToDeselect);
                    }
                    else if (columnName == Strings.ParameterPath)
                    {
                        HandleParameterPathColumnClick(row, cellToDeselect);
                    }
                    else if (string.IsNullOrWhiteSpace(cellClickedColumn.Header.ToString()))
                    {
                        if (row != null)
                        {
                            // The clear action runs only while the grid or one of its children
                            // holds mouse capture, i.e. on a mouse click, not when the selection
                            // moves there by keyboard.
                            if (dataGridView.IsMouseCaptureWithin)
                            {
                                HandleClearButtonClick(row);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both assignments raise PropertyChanged, and each one runs UpdateKeys through the row
        /// handler.
        /// </summary>
        private void HandleClearButtonClick(ObservableParameter row)
        {
            row.ParameterPath = null;
            row.DefaultValue = null;
        }

        /// <summary>
        /// Handles a selection in the Default Value column despite its name. For connection rows it
        /// opens the matching editor, seeded with the stored value only when the cell is not null,
        /// and deselects the cell so that selecting it again raises the event again. Other data
        /// types do nothing here.
        /// </summary>
        private void HandleDataTypeColumnClick(ObservableParameter row, DataGridCellInfo cellToDeselect)
        {
            var dataType = row.DataType;
            var hasDefaultValue = row.DefaultValue != null;
            var originalCellContent = string.Empty;
            var paramInfo = row.Tag;

            if (dataType == DatabaseInfoString)
            {
                if (hasDefaultValue)
                {
                    // The XML form comes from the Tag's CurrentValueStr, not from the cell text,
                    // which holds ToString() of the object.
                    originalCellContent = (paramInfo as ParameterInfoDbInfo)?.CurrentValueStr;
                }

                ShowDbInfoEditor(originalCellContent, row);
                dataGridView.SelectedCells.Remove(cellToDeselect);
            }

            else if (dataType == FtpConnectInfoString)
            {
                if (hasDefaultValue)
                {
                    originalCellContent = (paramInfo as ParameterInfoFtpConnectInfo)?.CurrentValueStr;
                }

                ShowFtpConnectInfoEditor(originalCellContent, row);
                dataGridView.SelectedCells.Remove(cellToDeselect);
            }

            else if (dataType == WebConnectInfoString)
            {
                if (hasDefaultValue)
                {
                    originalCellContent = (paramInfo as ParameterInfoWebConnectInfo)?.CurrentValueStr;
                }

                ShowWebConnectInfoEditor(originalCellContent, row);
                dataGridView.SelectedCells.Remove(cellToDeselect);
            }
        }


        /// <summary>
        /// Selecting a parameter path cell only resynchronizes the parameter list; the cell
        /// argument is not used.
        /// </summary>
        private void HandleParameterPathColumnClick(ObservableParameter row, DataGridCellInfo cellToDeselect)
        {
            UpdateKeys();
        }

        /// <summary>
        /// Opens the FTP connection dialog, starting from the stored XML if it parses and from a
        /// new FtpConnectInfo otherwise. A cancelled dialog changes nothing. On OK the row's
        /// display text and its Tag are updated, and then the parameter list is rebuilt once.
        /// </summary>
        private void ShowFtpConnectInfoEditor(string webInfo, ObservableParameter row)
        {
            var ftpInfo = new FtpConnectInfo();

            if (!string.IsNullOrEmpty(webInfo))
            {
                try
                {
                    ftpInfo = (FtpConnectInfo)XmlConverter.XmlToClassObject(webInfo, typeof(FtpConnectInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }

            var ftpEditor = new FormFtpConnectionWPF { CurrentInstance = ftpInfo };

            if (!ftpEditor.ShowDialog().GetValueOrDefault())
                return;

            ftpInfo = ftpEditor.CurrentInstance;

            // Guards the display-text change so UpdateKeys does not run before the Tag holds the
            // new value; the explicit call below does the rebuild.
            _ModifiedByRefresh = true;
            row.DefaultValue = ftpInfo.ToString();
            // Reuses the row's FTP info object if it has one, otherwise attaches a new one.
            row.Tag = row.Tag as ParameterInfoFtpConnectInfo ?? new ParameterInfoFtpConnectInfo();
            (row.Tag as ParameterInfoFtpConnectInfo).SetCurrentValue(ftpInfo);
            _ModifiedByRefresh = false;
            UpdateKeys();
        }

        /// <summary>
        /// Same flow as the FTP editor, for web connection info with the web connection dialog.
        /// </summary>
        private void ShowWebConnectInfoEditor(string webInfo, ObservableParameter row)
        {
            var webConnectInfo = new WebConnectInfo();

            if (!string.IsNullOrEmpty(webInfo))
            {
                try
                {
                    webConnectInfo = (WebConnectInfo)XmlConverter.XmlToClassObject(webInfo, typeof(WebConnectInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }

            var wfe = new FormWebConnectionWPF { CurrentInstance = webConnectInfo };

            if (!wfe.ShowDialog().GetValueOrDefault())
                return;

            webConnectInfo = wfe.CurrentInstance;

            // Same guard as in the FTP editor: the rebuild runs only after the Tag holds the new
            // connection.
            _ModifiedByRefresh = true;
            row.DefaultValue = webConnectInfo.ToString();
            row.Tag = row.Tag as ParameterInfoWebConnectInfo ?? new ParameterInfoWebConnectInfo();
            (row.Tag as ParameterInfoWebConnectInfo).SetCurrentValue(webConnectInfo);
            _ModifiedByRefresh = false;
            UpdateKeys();
        }

        /// <summary>
        /// Opens the connection collection dialog with supported providers and recent connections,
        /// asking for a database name. The starting data source is the stored XML if it parses,
        /// else the default "Connection" database info, else an empty DataSource. On OK the chosen
        /// DatabaseInfo is stored on the row and its Tag.
        /// </summary>
        private void ShowDbInfoEditor(string dbInfo, ObservableParameter row)
        {
            var connCollEditor = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = Selmerel.Core.Common.GetFilterForSupportedProviders(),
                MruTag = DefaultManager.ConnectionMru
            };

            connCollEditor.LoadRecentItems();
            connCollEditor.AskForDatabaseName = true;
            connCollEditor.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DataSource dataSource = null;
            var dbObj = default(DatabaseInfo);

            if (!string.IsNullOrEmpty(dbInfo))
            {
                try
                {
                    dbObj = (DatabaseInfo)XmlConverter.XmlToClassObject(dbInfo, typeof(DatabaseInfo));
                }
                catch (CPXmlConversionException)
                {
                }
            }

            if (dbObj is null)
            {
                var dbInfo1 = DefaultManager.GetDefaultDbInfo("Connection");
                if (dbInfo1 is { })
                {
                    dataSource = new DataSource(dbInfo1);
                }
            }
            else
            {
                dataSource = new DataSource(dbObj);
            }

            if (dataSource is null)
            {
                dataSource = new DataSource();
            }

            connCollEditor.CurrentInstance = dataSource;

            var result = connCollEditor.ShowDialog();

            if (!result.GetValueOrDefault())
                return;

            dbObj = connCollEditor.CurrentInstance.DatabaseInfo;

            // As in the other editors, the guard delays UpdateKeys until the Tag holds the new
            // DatabaseInfo.
            _ModifiedByRefresh = true;
            row.DefaultValue = dbObj.ToString();
            row.Tag = row.Tag as ParameterInfoDbInfo ?? new ParameterInfoDbInfo();
            (row.Tag as ParameterInfoDbInfo).SetCurrentValue(dbObj);
            _ModifiedByRefresh = false;
            UpdateKeys();
        }

        /// <summary>
        /// Column references set by BuildGrid; ClearParameterPathColumn, ParameterPathColumn and
        /// VarTypeColumn stay unset for a DataflowItemDataConstantList.
        /// </summary>
        public DataGridTemplateColumn ClearParameterPathColumn { get; set; }

        public DataGridTextColumn DefaultValueColumn { get; set; }

        public DataGridTemplateColumn ParameterPathColumn { get; set; }

        public DataGridComboBoxColumn VarTypeColumn { get; set; }

        public DataGridColumn DataTypeColumn { get; set; }

        public DataGridTextColumn ParamNameColumn { get; set; }

        /// <summary>
        /// Builds the Data Type combo items: five DataType names through the filter, then the
        /// connection texts. "Web Info" is offered only inside a workflow; "Database Info" and "Ftp
        /// Info" are always offered.
        /// </summary>
        private List<string> GetTypes()
        {
            List<string> list = new List<string>();
            list.AddRange(EnumProcessor.GetNamesWithFilter(typeof(DataType), DataType.Boolean | DataType.Real | DataType.Any | DataType.Integer | DataType.String));
            if (DesignerContext != null && DesignerContext.DocumentContext.IsWorkflow)
            {
                list.Add(WebConnectInfoString);
            }
            list.Add(DatabaseInfoString);
            list.Add(FtpConnectInfoString);
            return list;
        }

        /// <summary>
        /// Recreates every column from scratch on each refresh. A DataflowItemDataConstantList gets
        /// only Name, Data Type and Default Value; other items also get Variable Type, Parameter
        /// Path and the Clear button column.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();

            // Construct column 'Name'
            ParamNameColumn = dataGridView.AddTextColumn(_ParamName, "Name", false, DataType.String,
                UpdateSourceTrigger.PropertyChanged);

            // Construct column 'DataType'
            DataTypeColumn = dataGridView.AddComboBoxColumnWithStaticTemplate(
                new ColumnHeaderWithTag(_DataType), GetTypes(), "DataType", false);

            // Construct column 'VarType'
            if (!(CurrentInstance is DataflowItemDataConstantList))
            {
                VarTypeColumn = dataGridView.AddComboBoxColumnWithStaticTemplate(
                    new ColumnHeaderWithTag(_VarType), GetVarTypes(), "VariableType", false);
            }

            // Construct column 'DefaultValue'
            DefaultValueColumn = dataGridView.AddTextColumn(_DefaultValue, "DefaultValue", false, DataType.String,
                UpdateSourceTrigger.LostFocus);
            // The editing text box accepts Enter as a new line and shows up to three lines, with
            // the rows kept at least 24 high.
            var style = new Style(typeof(System.Windows.Controls.TextBox));
            style.Setters.Add(new Setter(System.Windows.Controls.TextBox.AcceptsReturnProperty, true));
            style.Setters.Add(new Setter(System.Windows.Controls.TextBox.MaxLinesProperty, 3));
            DefaultValueColumn.EditingElementStyle = style;
            dataGridView.MinRowHeight = 24;

            // The interpreter's context feeds the parameter path tree column; when a designer
            // context exists, it declares the metadata object built from the document so that its
            // members can be picked as paths.
            var interpreter = new NetInterpreter(false);

            if (DesignerContext != null)
            {
                var metaObject = new OutputParameterMetaBuilder(Document ?? DesignerContext.DocumentContext.Document).BuildMeta();
                interpreter.Declare(metaObject.Name, metaObject, true);
            }

            if (!(CurrentInstance is DataflowItemDataConstantList))
            {
                ParameterPathColumn = dataGridView.AddTreeViewColumn(_ParameterPath, "ParameterPath", interpreter.Context);
                ClearParameterPathColumn = dataGridView.AddButtonColumn("", Strings.Clear);
            }

            // Adjust read-only flag for formatting columns
            AdjustReadonlyForColumns();
        }

        /// <summary>
        /// Variable Type choices are all ParameterDirection descriptions except System, which
        /// cannot be chosen by the user.
        /// </summary>
        private List<string> GetVarTypes()
        {
            var varTypes = new List<string>();
            varTypes.AddRange(EnumProcessor.GetDescriptions(typeof(ParameterDirection)));
            varTypes.Remove(EnumProcessor.GetDescription(typeof(ParameterDirection), ParameterDirection.System));
            return varTypes;
        }

        /// <summary>
        ///     Override to manage column permissions for formatting columns
        /// </summary>
        protected virtual void AdjustReadonlyForColumns()
        {
        }

        /// <summary>
        /// The grid is rebuilt with _ModifiedByRefresh set, so events raised while columns and rows
        /// are replaced do not reach UpdateKeys.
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
        /// Turns each parameter into a row, with its ParameterInfo kept in Tag. A single value
        /// shows its DataType name and its current value string; a connection shows its type text
        /// and ToString() of the info object. Parameters of any other class get no row, so the next
        /// UpdateKeys leaves them out of the rebuilt list.
        /// </summary>
        private void FillGrid()
        {
            if (CurrentInstance == null) return;

            parameterList = new ObservableCollection<ObservableParameter>();

            foreach (var pInfo in CurrentInstance.Parameters)
            {
                var dataType = string.Empty;
                ObservableParameter row;

                if (pInfo is ParameterInfoSingleValue paramInfo)
                {
                    dataType = paramInfo.DataType.ToString();
                    row = new ObservableParameter
                    {
                        Name = paramInfo.Name,
                        DataType = dataType,
                        VariableType = paramInfo.Direction.ToString(),
                        DefaultValue = paramInfo.CurrentValueStr,
                        ParameterPath = paramInfo.ParameterPath,
                        Tag = pInfo
                    };
                }
                else if (pInfo is ParameterInfoDbInfo)
                {
                    dataType = DatabaseInfoString;

                    row = new ObservableParameter
                    {
                        Name = pInfo.Name,
                        DataType = dataType,
                        VariableType = pInfo.Direction.ToString(),
                        DefaultValue = pInfo.ToString(),
                        ParameterPath = pInfo.ParameterPath,
                        Tag = pInfo
                    };
                }
                else if (pInfo is ParameterInfoFtpConnectInfo)
                {
                    dataType = FtpConnectInfoString;

                    row = new ObservableParameter
                    {
                        Name = pInfo.Name,
                        DataType = dataType,
                        VariableType = pInfo.Direction.ToString(),
                        DefaultValue = pInfo.ToString(),
                        ParameterPath = pInfo.ParameterPath,
                        Tag = pInfo
                    };
                }
                else if (pInfo is ParameterInfoWebConnectInfo)
                {
                    // Outside a workflow, a web connection row gets an empty data type; the next
                    // rebuild keeps its web connection.
                    if (DesignerContext != null && DesignerContext.DocumentContext.IsWorkflow)
                    {
                        dataType = WebConnectInfoString;
                    }

                    row = new ObservableParameter
                    {
                        Name = pInfo.Name,
                        DataType = dataType,
                        VariableType = pInfo.Direction.ToString(),
                        DefaultValue = pInfo.ToString(),
                        ParameterPath = pInfo.ParameterPath,
                        Tag = pInfo
                    };
                }
                else
                {
                    continue;
                }

                // Any property change on a row rebuilds the whole parameter list.
                row.PropertyChanged += (_, _) => UpdateKeys();
                parameterList.Add(row);
            }

            dataGridView.ItemsSource = parameterList;
            // Subscribed after filling, so adding the initial rows does not rebuild; later adds,
            // deletes and moves do.
            parameterList.CollectionChanged += (_, _) => UpdateKeys();
        }

        /// <summary>
        /// True when at least one row is selected; the move methods themselves act only when
        /// exactly one row is selected.
        /// </summary>
        public bool CanMove()
        {
            //How many rows selected
            var selectedRows = dataGridView.SelectedItems.Count;
            if (selectedRows == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the single selected row down one place; with zero or several selected rows nothing
        /// happens, and errors are shown as a toast.
        /// </summary>
        public void MoveFieldDown()
        {
            try
            {
                //How many rows selected
                var selectedRows = dataGridView.SelectedItems.Count;
                if (selectedRows == 1)
                {
                    MoveSelectedRowDown();
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private void MoveSelectedRowDown()
        {
            var selectedIndex = dataGridView.SelectedIndex;
            // Example: with Items.Count 4, index 1 moves (2 < 3) but index 2 does not (3 < 3 is
            // false), so the last two indexes of Items are never moved down.
            if (selectedIndex + 1 < dataGridView.Items.Count - 1)
            {
                var selectedRow = dataGridView.SelectedItem;
                UpdateDataGridRaw(selectedIndex, selectedRow, 1);
            }
        }

        public void MoveFieldUp()
        {
            try
            {
                //How many rows selected
                var selectedRows = dataGridView.SelectedItems.Count;

                if (selectedRows == 1)
                {
                    MoveSelectedRowUp();
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        /// <summary>
        /// Index 0 cannot move up; any other selected index moves to index − 1.
        /// </summary>
        private void MoveSelectedRowUp()
        {
            var selectedIndex = dataGridView.SelectedIndex;
            if (selectedIndex > 0)
            {
                var selectedRow = dataGridView.SelectedItem;
                UpdateDataGridRaw(selectedIndex, selectedRow, -1);
            }
        }

        /// <summary>
        /// Moves the row by updation places (+1 or −1) in parameterList. RemoveAt and Insert each
        /// raise CollectionChanged, so the parameter list is rebuilt twice and ends up in the new
        /// order; the moved row is then selected again.
        /// </summary>
        private void UpdateDataGridRaw(int selectedIndex, object selectedRow, int updation)
        {
            parameterList.RemoveAt(selectedIndex);
            parameterList.Insert(selectedIndex + updation, selectedRow as ObservableParameter);
            dataGridView.SelectedIndex = selectedIndex + updation;
        }
    }

    /// <summary>
    /// Bindable grid row. Each setter raises PropertyChanged only when the value really changes,
    /// which limits the UpdateKeys calls made through FillGrid's handler.
    /// </summary>
    class ObservableParameter : INotifyPropertyChanged
    {
        private string name;
        private string dataType;
        private string variableType;
        private object defaultValue;
        private string parameterPath;

        /// <summary>
        /// Holds the ParameterInfoBase this row edits; UpdateKeys replaces it when the chosen data
        /// type needs another info class.
        /// </summary>
        internal object Tag;

        public string Name
        {
            get => name;
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string DataType
        {
            get => dataType;
            set
            {
                if (value != dataType)
                {
                    dataType = value;
                    // Switching to a connection type clears the typed default value to an empty
                    // string, because such values come only from the editor dialogs. That change
                    // raises its own DefaultValue notification before the DataType notification.
                    if (value == ParametersEditorControlWPF.DatabaseInfoString ||
                        value == ParametersEditorControlWPF.WebConnectInfoString ||
                        value == ParametersEditorControlWPF.FtpConnectInfoString)
                    {
                        DefaultValue = string.Empty;
                    }

                    OnPropertyChanged(nameof(DataType));
                }
            }
        }

        public string VariableType
        {
            get => variableType;
            set
            {
                if (value != variableType)
                {
                    variableType = value;

                    OnPropertyChanged(nameof(VariableType));
                }
            }
        }

        public object DefaultValue
        {
            get => defaultValue;
            set
            {
                // Compared with object.Equals because the value is an object, which can be text or
                // a converted value.
                if (!Equals(value, defaultValue))
                {
                    defaultValue = value;
                    OnPropertyChanged(nameof(DefaultValue));
                }
            }
        }


        public string ParameterPath
        {
            get => parameterPath;
            set
            {
                if (value != parameterPath)
                {
                    parameterPath = value;
                    OnPropertyChanged(nameof(ParameterPath));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
