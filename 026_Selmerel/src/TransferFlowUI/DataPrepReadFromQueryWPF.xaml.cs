/*
 * Partial WPF panel for a dataprep read-from-query command. It shows a connection picker and a
 * query editor, keeps AtlQuery in step with the edited text, and builds the updated command from
 * the chosen connection name and that query. BuildReadControl loads state from a command info
 * while _ModifiedByRefresh is set, so the text changes it causes are not treated as user edits.
 * Validation checks the connection, the query text and the dataset, and BuildMeta asks the shared
 * source-meta provider for metadata that matches the query kind.
 */
using System;
using System.Linq;
using Selmerel.Core;
using System.Windows;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.Parsers.Atl;
using System.Windows.Controls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;

namespace Selmerel.TransferFlowUI
{
    public partial class DataPrepReadFromQueryWPF : DataPrepReadControlBaseWPF
    {
        private string CurrentConnectionName => ProjectSourceComboBox.CurrentValue;
        /// <summary>
        /// Static, so one value is shared by every instance of the panel. It is used as the
        /// fallback connection.
        /// </summary>
        private static string LruConnectionName { get; set; }
        protected virtual AtlQuery AtlQuery { get; set; }

        private void OnQueryTextChanged(object sender, EventArgs e)
        {
            // Text set during a rebuild or initialization is ignored here.
            if (_ModifiedByRefresh)
            {
                return;
            }

            var query = SqlEditorControl.Text;
            // An AQL query is parsed from the edited text and stays empty while the text does not
            // parse; any other or missing query becomes an SQL query carrying the text.
            AtlQuery = this.AtlQuery is AtlAqlQuery
                ? ParseAqlQuery(query)
                : new AtlSqlQuery
                {
                    SqlStatement = new AtlExpression(new AeIdentifier(query))
                    {
                        ComputedValue = query
                    }
                };

            // A unique name is derived from the query text against the command's named datasets,
            // passing "QuerySource". The panel then signals that the read source changed.
            UpdateDatasetName(query);
            OnReadSourceChanged();
        }

        private static AtlAqlQuery ParseAqlQuery(string query)
        {
            try
            {
                return new AtlAqlQuery(Selmerel.Parsers.Aql.LangProcessor.ParseQuery(query));
            }
            catch (Selmerel.Parser.LangException)
            {
                // A parse failure still yields an AtlAqlQuery, so later edits stay on the AQL
                // branch above.
                return new AtlAqlQuery();
            }
        }

        public override void BuildReadControl(AtlCommandInfo updatedCommandInfo)
        {
            CommandInfo = updatedCommandInfo;
            BuildReadControl();
        }

        private void BuildReadControl()
        {
            _ModifiedByRefresh = true;
            base.BuildReadControl(CommandInfo);

            SetRecentlyUsedConnection(CommandInfo);

            // Commands that are not AtlReadFromQuery leave AtlQuery null and the editor text
            // unchanged.
            AtlQuery = (CommandInfo.Command as AtlReadFromQuery)?.Query;

            if (AtlQuery != null)
            {
                string query = AtlQuery.GetSqlStatement(); 
                // Setting Text raises TextChanged, but the flag set above keeps OnQueryTextChanged
                // from rebuilding the query.
                SqlEditorControl.Text = query ?? string.Empty; 
            }

            // The destination dataset name is applied first. Validation may run next, and a name
            // containing a dot, such as "db.table", is then cleared.
            UpdateDatasetNameToDestination();
            ShouldValidateOnBuild();
            ClearDatasetNameIfInvalid();

            _ModifiedByRefresh = false;
        }

        private void SetRecentlyUsedConnection(AtlCommandInfo updatedCommandInfo)
        {
            var connection = updatedCommandInfo.Command as AtlReadWithConnection;
            // A non-connection command gives a null token, which differs from the shared name, so
            // the picker is set to an empty string. Only the shared connection name falls back to
            // the recently used one.
            if (connection?.Connection.Token != Localizable.Strings.SharedConnectionName)
            {
                ProjectSourceComboBox.CurrentValue = connection?.Connection.Token ?? string.Empty;
                return;
            }

            ResetConnectionSelection();
        }

        private void UpdateDatasetName(string tableName)
        {
            this.DatasetName = DataPrepNameHelpers.GetUniqueDatasetNameFromSqlQuery(tableName, CommandInfo.NamedDatasets, "QuerySource");
        }

        private void ClearDatasetNameIfInvalid()
        {
            if (DatasetName != null && DatasetName.Contains('.'))
            {
                ClearDatasetName();
            }
        }

        private void ClearDatasetName()
        {
            DatasetName = string.Empty;
        }

        private void ShouldValidateOnBuild()
        {
            // Validation runs eagerly only when no connection is picked but a recently used name
            // exists.
            if (string.IsNullOrEmpty(ProjectSourceComboBox.CurrentValue) && !string.IsNullOrEmpty(LruConnectionName))
            {
                ValidateAllFields();
            }
        }

        private void UpdateDatasetNameToDestination()
        {
            var destination = GetDestination();

            if (!string.IsNullOrEmpty(destination))
            {
                RemoveIfNamedDatasetsContainFirstDataset(destination);
                DatasetName = destination;
            }
        }

        private string? GetDestination()
        {
            return CommandInfo?.Command?.GetDestinationDataset()?.Token;
        }

        private void ResetConnectionSelection()
        {
            // The caller's flag value is saved and restored, so a call from within
            // BuildReadControl leaves the flag set.
            var wasModifiedByRefresh = _ModifiedByRefresh;
            _ModifiedByRefresh = true;
            ProjectSourceComboBox.CurrentValue = LruConnectionName ?? string.Empty;
            _ModifiedByRefresh = wasModifiedByRefresh;
        }

        public override AtlRead GetUpdatedReadCommand()
        {
            // AtlQuery may be null here if the command was not a query read and no text was
            // edited.
            return new AtlReadFromQuery(new AeIdentifier(CurrentConnectionName), AtlQuery);
        }

        public override void BuildMeta()
        {
            var query = AtlQuery?.GetSqlStatement();

            // With no SQL text, Meta is left as it was.
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            BuildQuery(query);
        }

        private void BuildQuery(string query)
        {
            var metaProvider = SharedItemsProvider.AtlSourceMetaProvider;
            try
            {
                // The query kind picks the provider call. A TransferException leaves Meta
                // unchanged.
                Meta = AtlQuery is AtlSqlQuery
                    ? metaProvider.GetSqlQueryMetaByRelativePath(this.CurrentConnectionName, query)
                    : metaProvider.GetAqlQueryMetaByRelativePath(this.CurrentConnectionName, query);
            }

            catch (TransferException)
            {
            }
        }

        private bool ValidateQuery()
        {
            if (string.IsNullOrWhiteSpace(SqlEditorControl.Text))
            {
                QueryErrorProvider.SetToolTipErrorText("Query cannot be empty");
                return false;
            }

            QueryErrorProvider.ClearError();
            return true;
        }

        private bool ValidateConnection()
        {
            if (string.IsNullOrEmpty(CurrentConnectionName))
            {
                ConnectionErrorProvider.SetToolTipErrorText("Connection must be selected");
                return false;
            }

            ConnectionErrorProvider.ClearError();
            return true;
        }

        private bool ValidateAllFields()
        {
            // All three validators run before they are combined, so each error provider updates
            // even when an earlier check fails.
            var isConnectionValid = ValidateConnection();
            var isQueryValid = ValidateQuery();
            var isDatasetValid = ValidateDataset();
            bool isValid = isConnectionValid && isQueryValid && isDatasetValid;
            return isValid;
        }

        /// <summary>
        /// Each read revalidates and refreshes the error tooltips.
        /// </summary>
        public override bool IsPanelValid => ValidateAllFields();

        public DataPrepReadFromQueryWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // Set during setup so any text change it raises is not treated as an edit.
            _ModifiedByRefresh = true;
            SetEventsToControls();
            ProjectSourceComboBox.SharedItemType = SharedItemType.Connection;
            AdjustDatasetPanelAlignmentandParent(ReadFromQueryGrid, 0, 3, 3, new Thickness(left: 5, top: 5, right: 0, bottom: 15));
            _ModifiedByRefresh = false;
        }

        protected override void RefreshView()
        {
            BuildReadControl();
        }

        private void SetEventsToControls()
        {
            SqlEditorControl.TextChanged += OnQueryTextChanged;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ReadGroupBox.Header = Localizable.Controls.ConnectionProperties;
        }
    }
}
