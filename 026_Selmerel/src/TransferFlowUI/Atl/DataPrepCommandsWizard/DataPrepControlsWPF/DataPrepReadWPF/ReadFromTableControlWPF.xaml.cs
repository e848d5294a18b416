/*
 * Edits a read-from-table command. Choosing a shared connection reloads the table list from that
 * connection's database provider. Committing a table sets the table info and a unique dataset
 * name. While _ModifiedByRefresh is set, connection-change handling keeps the dataset name and
 * table selection, because the control itself is filling fields from an existing command rather
 * than responding to the user. LruConnectionName is static, so the last connection found is shared
 * by every instance and used when a command names the shared-connection placeholder.
 * GetUpdatedReadCommand and BuildMeta both read the current connection and table.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.WindowsControls;
using ComboBox = System.Windows.Controls.ComboBox;
using MetaObject = Selmerel.Core.MetaObject;
using Thickness = System.Windows.Thickness;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    [SuppressMessage("ReSharper", "RedundantBaseQualifier")]
    public partial class ReadFromTableControlWPF : DataPrepReadControlBaseWPF
    {
        /// <summary>
        /// Starts with an empty name so BuildMeta treats the control as having no table selected.
        /// </summary>
        TableInfo _currentTableInfo = new(String.Empty);

        private string CurrentConnectionName => ProjectSourceComboBox.CurrentValue;

        private static string LruConnectionName { get; set; }

        /// <summary>
        /// The setter accepts a table only if the combo lists it, compared case-insensitively, and
        /// then selects it. Otherwise the assignment is silently dropped: for example, if the list
        /// is still empty, the previous table info stays.
        /// </summary>
        private TableInfo CurrentTableInfo
        {
            get => _currentTableInfo;
            set
            {
                var index = GetTableIndex(value.SchemaTableName);
                if (index == -1) return;
                _currentTableInfo = value;
                UpdateCurrentTable(index);
            }
        }

        public ReadFromTableControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }
        private void CustomInitialization()
        {
            // The flag covers setup so that combo events raised during initialization do not clear
            // fields.
            _ModifiedByRefresh = true;
            SetEventsToControls();

            ProjectSourceComboBox.SharedItemType = SharedItemType.Source;

            AdjustDatasetPanelAlignmentandParent(ReadFromTableGrid, 0, 3, 3, new Thickness(0, 5, 0, 10));

            _ModifiedByRefresh = false;
        }

        public event EventHandler<bool> WasSuccessfulConnectionEstablished;

        private void SetEventsToControls()
        {
            // Changing the connection reloads tables, closing the drop-down commits a table pick,
            // and any selection change revalidates the table field.
            ProjectSourceComboBox.CurrentValueUpdated += UpdateTables;
            TableComboControl.DropDownClosed += TableComboControlOnSelectionChangeCommitted;
            TableComboControl.SelectionChanged += TableComboControl_SelectedIndexChanged;
        }

        private void TableComboControlOnSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (sender is null)
            {
                return;
            }

            var comboBox = (ComboBox)sender;

            if (string.IsNullOrEmpty(comboBox.Text))
            {
                return;
            }

            // For "dbo.Orders" the schema is "dbo", the name is "Orders", and the dataset name
            // derives from "Orders". With more than one dot only the first two parts are used:
            // "a.b.c" gives schema "a" and name "b".
            var source = comboBox.Text.Split(".");

            if (source.Length == 1 && string.IsNullOrEmpty(source.First()))
            {
                return;
            }

            // Text without a dot gives a single part, which is taken as the table name alone.
            CurrentTableInfo = source.Length > 1 ? new TableInfo(source[1], source[0]) : new TableInfo(source[0]);

            UpdateDatasetName(source.Length > 1 ? source[1] : source[0]);
            OnReadSourceChanged();
        }

        private void TableComboControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateTableSource();
        }

        private void UpdateTables(object sender, EventArgs e)
        {
            // Carries the connection outcome into the finally block, which reports it on every
            // path.
            var shouldInvoke = true;

            try
            {
                var sharedConnection = GetSharedConnection();

                // An unknown or non-connection item empties the table list and is reported as a
                // failed connection; the finally block still revalidates.
                if (sharedConnection?.ItemData is not DataflowItemDataSharedConnection itemData)
                {
                    TableComboControl.SelectedIndex = -1;
                    TableComboControl.Items.Clear();
                    shouldInvoke = false;
                    return;
                }

                var dbInfo = itemData.DbInfo;

                // Lists the tables through the connection's provider as schema-qualified names.
                // Those names are then sorted and added as the combo's string items, which
                // GetTableIndex relies on.
                var tableInfos = dbInfo.GetProvider().GetTables(dbInfo)
                    .Select(dbTable =>
                    {
                        return dbTable.SchemaTableName;
                    })
                    .ToArray()
                    .OfType<object>()
                    .ToArray();

                // The selection is reset before the items are cleared, so no stale index refers to
                // a removed entry.
                TableComboControl.SelectedIndex = -1;
                TableComboControl.Items.Clear();
                tableInfos.OrderBy(table => table).ForEach(d => TableComboControl.Items.Add(d));

                // Drops the previous table's metadata, because a new list invalidates it.
                ClearTableMeta();

                shouldInvoke = true;
            }
            catch (Exception)
            {
                // Any failure while reading tables leaves an empty list and reports the connection
                // as unsuccessful.
                TableComboControl.Items.Clear();
                shouldInvoke = false;
            }
            finally
            {
                // Runs after the early return as well, so listeners always learn the outcome.
                // Fields are reset only when the user, not a rebuild, changed the connection.
                WasSuccessfulConnectionEstablished?.Invoke(this, shouldInvoke);
                if (!_ModifiedByRefresh) ResetFieldsOnConnectionChange();

                OnReadSourceChanged();
            }
        }

        private FlowDocumentItemAction GetSharedConnection()
        {
            // LruConnectionName is updated only for names that resolve to an existing shared
            // connection; an unknown name returns null without touching it.
            bool DoesIsSharedActionExist() => SharedItemsProvider.SharedConnectionExistsByRelativePath(CurrentConnectionName);

            if (!DoesIsSharedActionExist())
            {
                return null;
            }

            LruConnectionName = CurrentConnectionName;
            return SharedItemsProvider.GetSharedConnectionActionByRelativePath(CurrentConnectionName);
        }

        /// <summary>
        /// Case-insensitive match against the string items; returns -1 when the table is absent.
        /// </summary>
        private int GetTableIndex(string tableName)
        {
            return TableComboControl.Items.OfType<string>().ToList()
                .IndexOf(item => item.ToLower().Equals(tableName.ToLower()));
        }

        private void UpdateCurrentTable(int index)
        {
            TableComboControl.SelectedIndex = index;
        }
        
        public override void BuildMeta()
        {
            // An empty connection leaves Meta unchanged. A connection with no table gets an empty
            // AtlMetaObject, and only a connection plus a table queries the metadata provider.
            var connectionIsEmpty = String.IsNullOrEmpty(CurrentConnectionName);
            var tableIsEmpty = String.IsNullOrEmpty(CurrentTableInfo.SchemaTableName);

            if (connectionIsEmpty)
            {
                return;
            }

            if (tableIsEmpty)
            {
                Meta = new AtlMetaObject();
                return;
            }

            Meta = SharedItemsProvider.AtlSourceMetaProvider
                .GetDbTableMetaByRelativePath(CurrentConnectionName, CurrentTableInfo);
        }

        /// <summary>
        /// A null table name becomes an empty identifier, while the schema is passed through
        /// unchanged.
        /// </summary>
        public override AtlRead GetUpdatedReadCommand() => new AtlReadFromTable(
            new AeIdentifier(CurrentConnectionName),
            new AtlTableInfo(
                new AeIdentifier(CurrentTableInfo.Name ?? string.Empty),
                new AeIdentifier(CurrentTableInfo.Schema)));

        public override void BuildReadControl(AtlCommandInfo updatedCommandInfo)
        {
            CommandInfo = updatedCommandInfo;
            BuildReadControl();
        }

        private void BuildReadControl()
        {
            // The order matters. The connection is restored before the table info is assigned,
            // because the setter accepts only tables already listed. Then a destination dataset
            // overrides the name, validation runs, and dotted names are cleared.
            _ModifiedByRefresh = true;
            base.BuildReadControl(CommandInfo);

            var table = (CommandInfo.Command as AtlReadFromTable)?.Table;
            SetRecentlyUsedConnection(CommandInfo);

            CurrentTableInfo = new TableInfo(table?.Name.Token, table?.Schema?.Token);

            UpdateDatasetNameToDestination();
            ShouldValidateOnBuild();
            ClearDatasetNameIfInvalid();

            _ModifiedByRefresh = false;
        }

        private void SetRecentlyUsedConnection(AtlCommandInfo updatedCommandInfo)
        {
            var readCommand = updatedCommandInfo.Command as AtlReadWithConnection;

            // The shared-connection placeholder falls back to the last used connection. Any other
            // token is used as is, and a missing command gives an empty selection.
            if (readCommand?.Connection.Token != Localizable.Strings.SharedConnectionName)
            {
                ProjectSourceComboBox.CurrentValue = readCommand?.Connection.Token ?? String.Empty;
                return;
            }
            
            ResetConnectionSelection();
        }
        
        private void ResetConnectionSelection()
        {
            _ModifiedByRefresh = true;
            ProjectSourceComboBox.CurrentValue = LruConnectionName ?? String.Empty; 
            _ModifiedByRefresh = false;
        }

        private void ShouldValidateOnBuild()
        {
            // Validation runs on build only when the combo is empty even though a recent
            // connection is known, so the missing selection is flagged right away.
            if (String.IsNullOrEmpty(ProjectSourceComboBox.CurrentValue) && !String.IsNullOrEmpty(LruConnectionName))
            {
               ValidateAllFields();
            }
        }

        private void ClearDatasetNameIfInvalid()
        {
            // A dataset name such as "dbo.Orders" still holds a schema-qualified table name, so it
            // is cleared.
            if (DatasetName is { } datasetName && datasetName.Contains('.'))
            {
                ClearDatasetName();
            }
        }

        private void UpdateDatasetName(string tableName)
        {
            DatasetName = GetUniqueDatasetName(tableName);
        }

        private void UpdateDatasetNameToDestination()
        {
            var destinationDataset = GetDestination();

            if (!String.IsNullOrEmpty(destinationDataset))
            {
                RemoveIfNamedDatasetsContainFirstDataset(destinationDataset);
                DatasetName = destinationDataset;
            }
        }

        private string GetDestination() => CommandInfo?.Command?.GetDestinationDataset()?.Token;

        private void ResetFieldsOnConnectionChange()
        {
            // The connection field is always revalidated. Clearing the fields is skipped during a
            // refresh so that values restored from the command survive.
            ValidateConnectionSource();

            if (_ModifiedByRefresh) return;

            ClearDatasetName();
            ClearTableSelection();
        }

        private void ClearTableSelection()
        {
            TableComboControl.SelectedIndex = -1;
        }

        private void ClearDatasetName()
        {
            DatasetName = string.Empty;
        }

        private bool ValidateDatasetName()
        {
            return ValidateDataset();
        }

        private bool ValidateTableSource()
        {
            var requiredTableError = Localizable.Messages.ErrorTableName.Text;
            return DataPrepValidations.ValidateComboBoxSelection(TableComboControl, TableErrorProvider, requiredTableError);
        }

        private bool ValidateConnectionSource()
        {
            var control = ProjectSourceComboBox.ProjectSourceComboBox;
            var requiredProjectConnectionError = Localizable.Messages.ErrorConnectionName.Text;

            return DataPrepValidations.ValidateComboBoxSelection(control, ConnectionErrorProvider, requiredProjectConnectionError);
        }

        private bool ValidateAllFields()
        {
            // All three checks run, with no short-circuit, so every error provider is updated even
            // when an earlier field fails.
            var connectionNameValidated = ValidateConnectionSource();
            var tableNameValidated = ValidateTableSource();
            var datasetNameValidated = ValidateDatasetName();

            return ( connectionNameValidated && tableNameValidated && datasetNameValidated );
        }

        private void ClearTableMeta()
        {
            Meta = new MetaObject();
        }

        /// <summary>
        /// Each read runs the validations again, which also refreshes the error displays.
        /// </summary>
        public override bool IsPanelValid => ValidateAllFields();

        protected override void RefreshView()
        {
            // Rebuilds from the stored CommandInfo, so the view returns to the command's values.
            BuildReadControl();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ReadGroupBox.Header = Localizable.Controls.ConnectionProperties;
        }
    }
}
