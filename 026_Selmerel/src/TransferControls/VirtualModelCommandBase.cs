/*
 * Shared base for virtual data model commands, supplying the connection prompt, cache-table script
 * generation and execution, and cache population runs. GetDbInfo shows a connection dialog and
 * remembers the last accepted connection in a static field, so later prompts start from it.
 * GenerateAndAddTableScript and GenerateAndRunTableScript take the schema from the first action's
 * cache info, build scripts for actions with active caching, and either save them to a user-chosen
 * SQL file or execute them. RunPopulateFlow starts one transfer job per population dataflow, while
 * CanGenerateCacheScript and VerifyCacheInfos gate and check cache info.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
    public abstract class VirtualModelCommandBase : DataModelBrowserCommandBase
    {
        protected const string PopulateCacheImage = "populate_cache";
        protected const string CreateCacheScriptImage = "create_cache_script";
        /// <summary>
        /// Last connection accepted in the dialog, shared by all command instances; it seeds the
        /// next dialog, and a cancelled dialog leaves it unchanged.
        /// </summary>
        private static DatabaseInfo _DefaultDbInfo;
        /// <summary>
        /// Uses base.Enabled rather than base.PopupEnabled, so subclasses that extend
        /// base.PopupEnabled also require a virtual data model to be open.
        /// </summary>
        public override bool PopupEnabled => base.Enabled && DataModelDocumentVirtual != null;
        /// <summary>
        /// Null when the view, its diagram document or its flow document is missing, or when the
        /// flow document is not a DataModelDocumentVirtual.
        /// </summary>
        public DataModelDocumentVirtual DataModelDocumentVirtual => DataModelView?.DataModelDiagramDocument?.FlowDocument as DataModelDocumentVirtual;

        protected override DatabaseInfo GetDbInfo()
        {
            // Offers every supported provider except MongoDB, asks for a database name and tests
            // the connection before the dialog may close.
            var form = new FormConnectionCollWPF()
            {
                CurrentInstance = new DataSource(_DefaultDbInfo ?? new DatabaseInfo()),
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                MruTag = DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                TestConnectionBeforeClosing = true,
                DataProviderTypeFilter = Common.GetFilterForSupportedProviders().Where(provider => provider != DataProviderType.MongoDB).ToList()
            };

            // Only an explicit true counts as acceptance; closing the window yields false or null,
            // and callers then abort.
            if (form.ShowDialog() == true)
            {
                _DefaultDbInfo = form.CurrentInstance.DatabaseInfo;
                return _DefaultDbInfo;
            }
            return null;
        }

        /// <summary>
        /// Writes the creation scripts to a temporary file, then asks for a destination SQL file
        /// and copies the temporary file there. Returns false for a cancelled connection or save
        /// dialog, an empty action list, or an invalid path; the temporary file is deleted only on
        /// the success path.
        /// </summary>
        protected bool GenerateAndAddTableScript(List<FlowDocumentItemAction> actions)
        {
            var flowDocumentName = Path.GetFileNameWithoutExtension(Document.Name);
            // The dialog's connection sets the dialect; the schema set below overrides its own.
            var dbInfo = GetDbInfo();
            
            if (dbInfo == null || actions == null || actions.Count < 1)
                return false; 

            // For a document named Orders.flow this gives Create_Orders_CacheDb; a null file name
            // gives Create__CacheDb.
            var tableName = "Create_" + (flowDocumentName ?? string.Empty) + "_CacheDb";
            var fileName = FilePath.Combine(TempFileManager.GetTempPath(), tableName);
            var sqlStream = CPFileStream.CreateWrite(fileName);
            var schemaName = GetSchemaNames(actions);
            // All tables use the first action's schema and later schemas are ignored; index 0
            // exists because at least one action was required above.
            dbInfo.Schema = dbInfo.TableSchema = schemaName[0];
            // Keeps only actions whose cache info is active, so inactive actions get no script.
            var tableNames = GetTableNames(actions, true);

            var createTableScripts = DataModelDocumentVirtual.GenerateScriptsForCacheTables(dbInfo, tableNames);

            foreach (var script in createTableScripts)
            {
                var scriptBytes = script.ToByteArray();
                sqlStream.Write(scriptBytes, 0, scriptBytes.Length);
            }
            sqlStream.Close();

            FileSelectionDialogWPF selectionDialog = new FileSelectionDialogWPF(FileType.Sql, FileUsage.Write, string.Empty)
            {
                IsDirectory = false,
                MultiSelect = false
            };

            if (selectionDialog.Show() != System.Windows.MessageBoxResult.OK)
                return false;

            // An invalid destination path returns false without copying.
            if (Common.IsFilePathValid(selectionDialog.FilePath))
            {
                FilePath.Copy(fileName, selectionDialog.FilePath, true);
            }
            else
            {
                return false;
            }
            FilePath.DeleteFile(fileName);
            return true;

        }

        /// <summary>
        /// Prepares the connection, schema and table names the same way as
        /// GenerateAndAddTableScript, then executes each script in order through the connection's
        /// provider. Returns false only for a cancelled connection or an empty action list, and
        /// true once every script has run.
        /// </summary>
        protected bool GenerateAndRunTableScript(List<FlowDocumentItemAction> actions)
        {
            var dbInfo = GetDbInfo();
            if (dbInfo == null || actions == null || actions.Count < 1)
                return false;
          
            var schemaName = GetSchemaNames(actions);
            dbInfo.Schema = dbInfo.TableSchema = schemaName[0];
            var tableNames = GetTableNames(actions, true);

            var dbProvider = dbInfo.GetProvider();

            var createTableScripts = DataModelDocumentVirtual.GenerateScriptsForCacheTables(dbInfo, tableNames);

            foreach (var script in createTableScripts)
            {
                dbProvider.ExecuteNonQuery(script, dbInfo);
            }

            return true;
        }

        /// <summary>
        /// Returns, in action order, the names of actions whose cache info is active; for example,
        /// actions A (active) and B (inactive) give [A].
        /// </summary>
        protected string[] GetTableNames(List<FlowDocumentItemAction> actions, bool WithEnabledCachingOnly = true)
        {
            var tableNames = new List<string>();
            foreach (var action in actions)
            {
                if (DataModelDocumentVirtual.GetCacheInfo(action.Name).IsActive)
                    tableNames.Add(action.Name);
            }

            return tableNames.ToArray();
        }

        /// <summary>
        /// Returns one cache-table schema per action, in action order, keeping inactive actions and
        /// duplicates, so it can be longer than the result of GetTableNames.
        /// </summary>
        protected string[] GetSchemaNames(List<FlowDocumentItemAction> actions)
        {
            var schemaNames = new List<string>();
            foreach (var action in actions)
            {
                var action1 = action;
                string schema = DataModelDocumentVirtual.GetCacheInfo(action1.Name).TableInfo.Schema;
                schemaNames.Add(schema);
            }

            return schemaNames.ToArray();
        }

        /// <summary>
        /// Prompts for the target connection and builds population dataflows for the named actions,
        /// passing the verify flag to the builder. It then starts each dataflow as a transfer job
        /// named "Repopulate " plus the flow name. A cancelled connection dialog returns without
        /// starting anything.
        /// </summary>
        protected void RunPopulateFlow(List<string> actionNames, bool verify = true)
        {
            var dbInfo = GetDbInfo();
            if (dbInfo == null)
                return;

            var names = actionNames.ToArray();
            var flows = DataModelDocumentVirtual.BuildCachePopulationDataflows(DataModelDocumentVirtual.Name, dbInfo, names, verify);

            // Each element is a pair and only its dataflow is used.
            foreach (var (_, flow) in flows)
            {
                var job = new Job(flow, DataModelDocumentVirtual.ArchivePath, null, true)
                {
                    Name = "Repopulate " + flow.Name
                };

                // The archive path starts as the model's archive path and switches to the current
                // project's UNC path when a project is open.
                if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null)
                {
                    job.ArchivePath = new FilePath(JaldaLinContext.Client.ProjectController.CurrentProjectPath, true).UncPath;
                }

                TransferStarter.Start(job, true);
            }
        }

        /// <summary>
        /// True only when the action's cache info is active, its table has a non-blank name and
        /// schema, and its layout has at least one field. A missing model, cache info, table info
        /// or layout makes the result false through null propagation, and the &amp;&amp; chain
        /// stops before IsActive is read.
        /// </summary>
        protected bool CanGenerateCacheScript(FlowDocumentItemAction action)
        {
            var entity = DataModelDocumentVirtual?.GetCacheInfo(action.Name);
            var cacheTableInfo = entity?.TableInfo;
            return !string.IsNullOrWhiteSpace(cacheTableInfo?.Name) &&
                   !string.IsNullOrWhiteSpace(cacheTableInfo?.Schema) &&
                   entity?.DbLayout?.Fields?.Count > 0 && entity.IsActive;
        }

        /// <summary>
        /// Runs the virtual model verifier over the given actions, passing null through unchanged,
        /// and returns normally when the error count is zero. Otherwise it throws a CPException
        /// whose inner exception holds every error message joined with newlines.
        /// </summary>
        protected void VerifyCacheInfos(IEnumerable<FlowDocumentItemAction> actions = null)
        {
            var verifier = new DataModelVirtualVerifier(new FlowDocumentContext(Document));
            verifier.VerifyCacheInfos(actions);

            if (verifier.Messages.ErrorCount <= 0) return;

            throw new CPException(Localization.Localizable.Messages.VirtualModelVerificationErrorsFound.Text,
                new CPException(
                    verifier.Messages.ErrorMessages.Select(item => item.Message).ToDelimitedString("\n")));
        }

        /// <summary>
        /// Resolves the VirtualModelBrowser dockable window's inner control, giving null when the
        /// returned control is not a ModelBrowserBaseControlWPF.
        /// </summary>
        protected override ModelBrowserBaseControlWPF GetBrowserControl()
        {
            return IdeManager.Instance.GetDockableWindowInnerControl("VirtualModelBrowser") as ModelBrowserBaseControlWPF;
        }
    }
}
