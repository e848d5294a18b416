/*
 * Commands for data model documents that turn the model into SQL schema scripts, either written to
 * a file or applied to the model's database connection. An abstract base class supplies shared
 * helpers: resolving the current document, choosing output files, building schema generators,
 * verifying the model off the UI thread and running sync scripts. Most concrete commands run in
 * the same order: save pending changes with CheckAndSave, check provider support (and, for
 * database targets, a selected database), verify the model, then build a ForwardEngineerContext
 * and pass it to DiagramViewDataModel.ForwardEngineer. The apply commands first build a diff and
 * show a change-details dialog that can cancel the run. A separate command opens the view options
 * manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.UserInterface;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base for forward engineering commands; its helpers read both DataModelDocument from the
    /// inherited base and CurrentDataModelDocument from the IDE's selected window.
    /// </summary>
    public abstract class DwCommandModelGeneratorBase : DataModelBrowserGeneralCommandBase
    {
        /// <summary>
        /// Title and tag passed to GetFileToWrite by GetSchemaGeneratorWithUserSpecifiedFile; being
        /// private, only that helper uses them.
        /// </summary>
        private const string ScriptOutputFile = "Script Output File";
        private const string ScriptOutputTag = "SchemaOutput";

        protected const string TargetDbInfoTag = "TargetDatabaseTag";
        /// <summary>
        /// Folder titles for export and load artifacts, available to derived commands.
        /// </summary>
        protected const string FactExportFolder = "Fact Exports";
        protected const string DimExportFolder = "Dimension Exports";
        protected const string DimLoadFolder = "Dimension Load";
        protected const string AggExportFolder = "Aggregate Export";
        protected const string AggLoadFolder = "Aggregate Load";

        /// <summary>
        /// Base enablement needs only a data model document; the concrete generator commands
        /// override this to also require at least one action.
        /// </summary>
        public override bool Enabled => DataModelDocument != null;

        protected Selmerel.Transfer.DataModelDocumentBase CurrentDataModelDocument
        {
            get
            {
                // If the selected window is not a DocumentWindowDataModelBaseWpf, or its instance
                // is not a DataModelDocumentBase, the result is null rather than an exception, so
                // callers use ?. on it.
                var instance = (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBaseWpf)?.CurrentInstance;

                return instance as Selmerel.Transfer.DataModelDocumentBase;
            }
        }

        /// <summary>
        /// Reports problems by throwing VirtualModelDeploymentException instead of returning false,
        /// so true is the only value it returns and callers must catch the exception.
        /// </summary>
        protected bool IsClusterSettingOK()
        {
            var clusterSetting = Server.LoadClusterSettings();

            if (clusterSetting == null)
            {
                throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.Clustersettingsnotfound.Text);
            }

            // The error is raised only when both UNC paths are null, empty or whitespace; a
            // deployment directory alone or a staging directory alone is enough to pass.
            if (string.IsNullOrWhiteSpace(clusterSetting.DeploymentDirectory?.UncPath))
            {
                if (string.IsNullOrWhiteSpace(clusterSetting.StagingDirectory?.UncPath))
                {
                    throw new VirtualModelDeploymentException(Selmerel.Localization.Localizable.Messages.ClusterDeploymentisnotspecifiedPleasespecifydirectoriesinClusterSettings.Text);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a delimited list of entity names, keeping an entity only if its name matches a
        /// selected action name; a null or empty selection disables the filter. Example: entities
        /// Customer and Order with selection ["Order"] give just Order, while an empty selection
        /// gives both.
        /// </summary>
        protected string GetFilteredEntityNames(Selmerel.Transfer.DataModelDocument dataModelDocument, string[] selectedActionNames)
        {
            return dataModelDocument.Entities
                .Where(e => selectedActionNames == null || selectedActionNames.Length == 0 || selectedActionNames.Contains(e.Name))
                .Select(e => e.Name)
                .ToDelimitedString();
        }

        /// <summary>
        /// Returns the name of every action in the data model, in the order the Actions collection
        /// yields them.
        /// </summary>
        protected string[] GetAllActionNames()
        {
            return DataModelDocument.Actions
                .Select(a => a.Name)
                .ToArray();
        }

        /// <summary>
        /// Asks the user for an output SQL file; a null or whitespace path counts as no choice and
        /// yields null, so callers must check for null.
        /// </summary>
        protected Selmerel.Transfer.DataModelSchemaGenerator GetSchemaGeneratorWithUserSpecifiedFile()
        {
            var fileToWrite = GetFileToWrite(ScriptOutputFile, FileType.SqlQuery, ScriptOutputTag);

            if (!string.IsNullOrWhiteSpace(fileToWrite))
            {
                return new Selmerel.Transfer.DataModelSchemaGenerator(DataModelDocument, fileToWrite);
            }

            return null;
        }

        /// <summary>
        /// Creates a new empty SQL query file inside the project's SQL query folder, registers it
        /// with the project and returns a generator that writes to it; without an open project it
        /// returns null before touching anything.
        /// </summary>
        protected Selmerel.Transfer.DataModelSchemaGenerator GetSchemaGeneratorForDefaultLocation(string namePrefix, string[] actionNames)
        {
            // Orchestrate artifact selection 
            var currentProjectPath = IdeManager.Instance.ProjectController?.CurrentProjectPath;

            if (string.IsNullOrEmpty(currentProjectPath))
            {
                // We don't know which project to look up, so exit
                return null;
            }

            // A null prefix becomes empty, so the name then starts with "_".
            var prefix = namePrefix ?? "";

            // actionNames must hold at least one name, since a single name is read from index 0.
            // Example: prefix "Create" with ["Sales"] gives "Create_Sales"; two or more actions
            // with selected document "Model.dm" give "Create_Model_".
            var nameTag = actionNames.Length > 1 ? FilePath.GetFileNameWithoutExtension(IdeManager.Instance.SelectedDocument.Text) + "_" : actionNames[0];

            prefix = $"{prefix}_{nameTag}";

            const DwaFolders folder = DwaFolders.SqlQueryFolder;
            var folderTitle = folder.GetDescription();

            // The folder is created first so AddFile below has a folder to place the new file in.
            if (!IdeManager.Instance.ProjectController.FolderExists(folderTitle))
            {
                IdeManager.Instance.ProjectController.AddFolder(folderTitle, currentProjectPath);
            }

            // The loop ends only once GetNewName yields a name whose file does not already exist
            // in the folder, so an existing script is never reused.
            string targetFileLocation;
            do
            {
                var relativeFileName = IdeManager.Instance.DocumentTemplates.GetNewName(prefix, FileType.SqlQuery);
                targetFileLocation = FilePath.Combine(FilePath.GetDirectoryName(currentProjectPath), folderTitle, relativeFileName);
            } while (FilePath.FileExists(targetFileLocation));

            //Create an empty file for it to be importable
            FilePath.Create(targetFileLocation).Close();

            //Add file to project artifacts
            IdeManager.Instance.ProjectController.AddFile(targetFileLocation, folderTitle);

            if (!string.IsNullOrWhiteSpace(targetFileLocation))
            {
                return new Selmerel.Transfer.DataModelSchemaGenerator(DataModelDocument, targetFileLocation);
            }

            return null;
        }

        /// <summary>
        /// Same flow as GetSchemaGeneratorWithUserSpecifiedFile, but uses the localized SQL script
        /// file string as both dialog title and tag; PerformCreateScripts and PerformDiffScripts
        /// use it.
        /// </summary>
        private Selmerel.Transfer.DataModelSchemaGenerator GetSchemaGeneratorForCustomLocation()
        {
            var localizable = Selmerel.Localization.Localizable.Strings.SQLScriptFile;
            var fileToWrite = GetFileToWrite(localizable, FileType.SqlQuery, localizable);

            if (!string.IsNullOrWhiteSpace(fileToWrite))
            {
                return new Selmerel.Transfer.DataModelSchemaGenerator(DataModelDocument, fileToWrite);
            }

            return null;
        }

        /// <summary>
        /// Generator built without an output path; ExecuteScripts uses it to generate scripts and
        /// execute them directly.
        /// </summary>
        private Selmerel.Transfer.DataModelSchemaGenerator GetSchemaGenerator()
        {
            return new Selmerel.Transfer.DataModelSchemaGenerator(DataModelDocument, false);
        }

        /// <summary>
        /// Outside a project the user picks a path and the flow is saved there, or nothing happens
        /// on cancel; inside a project it is saved to the temp folder and added to
        /// projectSubdirectory. Example: action "Sales" gives the temp file Sales_Load.sf.
        /// </summary>
        protected void WriteFlowAndAddToProject(Selmerel.Transfer.FlowDocument document, string actionName, string projectSubdirectory)
        {
            // Only a null project path selects the dialog branch, and that branch returns without
            // adding the file to any project.
            if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
            {
                // If we are not within a project, use a save dialog to know where to save the flow
                var filePath = GetFileToWrite(Selmerel.Localization.Localizable.Strings.SubflowFilePath, FileType.DataTransfer, Selmerel.Localization.Localizable.Strings.LoadSubflow);

                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    document.Save(filePath);
                }

                return;
            }

            // Write document to a file
            var tempPath = FilePath.Combine(TempFileManager.GetTempPath(), $"{actionName}_Load.sf");
            document.Save(tempPath);

            // Add to project
            IdeManager.Instance.ProjectController.AddFile(tempPath, projectSubdirectory);
        }

        /// <summary>
        /// Returns false silently when there is no document, and with an error box when the
        /// provider of CurrentDataModelDocument's connection does not support forward engineering.
        /// Subclasses that target a database extend it with a database check.
        /// </summary>
        protected virtual bool VerifyProjectOpenAndProviderSupported()
        {
            if (DataModelDocument == null)
            {
                return false;
            }

            if (!CurrentDataModelDocument.DbInfo.GetProvider().SupportsForwardEngineering)
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.TheSelectedDataProviderIsNotSupportedForForwardEngineer.Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a create script for the selected actions to a user-chosen file and reports its
        /// path. A missing DbInfo is raised as a TransferException and shown by the catch;
        /// cancelling the file dialog leaves generator null, so nothing is written and no message
        /// appears.
        /// </summary>
        protected void PerformCreateScripts(string prefix)
        {
            try
            {
                if (DataModelDocument.DbInfo == null)
                {
                    throw new TransferException(
                        Selmerel.Localization.Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                }

                // Get the generator
                var generator = GetSchemaGeneratorForCustomLocation();


                // Do nothing if we don't have a runner
                if (generator != null)
                {
                    // A null SelectedActionNames is passed on as a null list rather than an empty
                    // one.
                    generator.GenerateCreateToFile(SelectedActionNames?.ToList());
                }


                if (generator != null)
                {
                    InfoBoxWPF.Show(string.Format(Selmerel.Localization.Localizable.Strings.ScriptHasBeenAdded, generator.FilePath));
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Same steps as PerformCreateScripts but writes an AddDelta sync script; only CPException
        /// is caught here, so other exceptions reach the caller.
        /// </summary>
        protected void PerformDiffScripts(string prefix)
        {
            try
            {
                if (DataModelDocument.DbInfo == null)
                {
                    throw new TransferException(
                        Selmerel.Localization.Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                }

                var generator = GetSchemaGeneratorForCustomLocation();

                // Do nothing if we don't have a runner
                if (generator != null)
                {
                    generator.GenerateSyncToFile(SelectedActionNames?.ToList(), Selmerel.Transfer.ScriptType.AddDelta);
                }

                if (generator != null)
                {
                    InfoBoxWPF.Show(string.Format(Selmerel.Localization.Localizable.Strings.ScriptHasBeenAdded, generator.FilePath));
                }
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Applies AddDelta changes straight to the database through ExecuteScripts, without
        /// writing a script file.
        /// </summary>
        protected void PerformApplySchemaDiff()
        {
            ExecuteScripts(Selmerel.Transfer.ScriptType.AddDelta);
        }


        /// <summary>
        /// Verifies the selected window's VerifyObject on the "Main" view and returns false when
        /// that object is missing or verification reports errors. A null selected document yields
        /// false; a non-null one must be a data model window for the casts to succeed.
        /// </summary>
        protected async Task<bool> VerifyModel(Selmerel.Transfer.DataModelVerifictionMode verificationMode = Selmerel.Transfer.DataModelVerifictionMode.ReadAndWriteDeployment)
        {
            var document = (Selmerel.Transfer.DataModelDocumentBase)((DocumentWindowDataModelBaseWpf)IdeManager.Instance.SelectedDocument)?.VerifyObject;

            if (document == null)
            {
                return false; //should not occur
            }

            // Validate the mapping
            var verifier = new Selmerel.Transfer.DataModel2DocumentVerifier(new Selmerel.Transfer.Dataflow.FlowDocumentContext(document))
            {
                VerificationMode = verificationMode,
                View = "Main"
            };

            //Run the verify call on a thread to avoid blocking the UI
            await AsyncHelpers.Start(() => verifier.Verify());

            // Only errors fail verification; other message kinds do not block. The box shown here
            // is generic, and callers then call ShowVerifications for the details.
            if (verifier.Messages.ErrorCount > 0)
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.DataModelVerificationErrorsFound.Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs Verifier.RunVerify on the current document off the UI thread, titled with the
        /// document's name; by default the context flags combine job, subflow and data model
        /// checks. A CPException is shown over the main window.
        /// </summary>
        protected async Task ShowVerifications(Selmerel.Transfer.ContextType contextTypeForVerification = Selmerel.Transfer.ContextType.Job | Selmerel.Transfer.ContextType.Subflow | Selmerel.Transfer.ContextType.DataModel)
        {
            try
            {
                //Run the verify call on a thread to avoid blocking the UI
                await AsyncHelpers.Start(() => Verifier.RunVerify(CurrentDataModelDocument, string.Format(Selmerel.Localization.Localizable.Strings.VerificationResultForP0, CurrentDataModelDocument.Name), null, true, false, contextTypeForVerification));
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(Application.Current.MainWindow, ex);
            }
        }

        /// <summary>
        /// Builds a schema diff for the context with a SchemaDbDiffBuilder backed by a background
        /// task created for that same context.
        /// </summary>
        protected Selmerel.Transfer.DataModel.Schema.DbSchemaDiff BuildDiff(Selmerel.Transfer.DataModel.Schema.ForwardEngineerContext context)
        {
            var workingTask = new Selmerel.Transfer.ForwardEngineeringBackgroundTask(context);

            var diffBuilder = new Selmerel.Transfer.DataModel.Schema.SchemaDbDiffBuilder(context, workingTask);

            return diffBuilder.Build();
        }

        /// <summary>
        /// Executes all SQL scripts for the currently selected Action
        /// </summary>
        /// <param name="sType">Type of script to be generated</param>
        protected void ExecuteScripts(Selmerel.Transfer.ScriptType sType)
        {
            try
            {
                // A missing DbInfo stops the run through a TransferException, which the catch
                // below turns into an error box.
                if (DataModelDocument.DbInfo == null)
                {
                    throw new TransferException(
                        Selmerel.Localization.Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
                }

                var generator = GetSchemaGenerator();

                var scriptInfo = generator.GenerateSync(SelectedActionNames?.ToList(), sType);

                // No generated scripts means the database already matches for the selected
                // actions, so nothing is executed and the user is told so.
                if (!scriptInfo.Scripts.Any())
                {
                    InfoBoxWPF.ShowMessage(Selmerel.Localization.Localizable.Messages.NoChangesWereDetected.Text);
                    return;
                }

                generator.Execute(scriptInfo.Scripts,false,-1);

                // The success message is reached only if Execute returns without throwing; any
                // exception is shown by the catch instead.
                InfoBoxWPF.ShowMessage(Selmerel.Localization.Localizable.Messages.ScriptExecutionCompletedSuccessfully.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }


    /// <summary>
    /// Writes a create DDL script for the selected entities to a user-chosen file, with no
    /// comparison against the database; bound to Alt+Shift+F3 and run asynchronously.
    /// </summary>
    class DwCommandDataModelGenerateCreateScript : DwCommandModelGeneratorBase
    {
        public DwCommandDataModelGenerateCreateScript()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DatamodelCommandGenerateDDLScript;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F3);
            IsAsync = true;
        }

        public override bool PopupEnabled => Enabled;

        public override bool Enabled
        {
            get
            {
                // The property pattern is false when the document is null, Actions is null or it
                // holds no actions.
                return CurrentDataModelDocument?.Actions is { Count: > 0 };
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Pending changes must be saved first; if CheckAndSave returns false the command
                // stops before any check runs.
                if (!CheckAndSave(DataModelDocument.Name, Selmerel.Localization.Localizable.Messages.SaveChangesToTheDataModel.Text))
                {
                    return;
                }

                if (!VerifyProjectOpenAndProviderSupported())
                {
                    return;
                }

                // On failed verification the full results are shown and the command stops.
                if (!await VerifyModel())
                {
                    await ShowVerifications();
                    return;
                }

                var fileToWrite = GetFileToWrite(Selmerel.Localization.Localizable.Strings.GeneratedSchemaFile, FileType.SqlQuery, Selmerel.Localization.Localizable.Strings.GeneratedSchemaFile1);

                // A null or whitespace path means the user cancelled the file choice.
                if (string.IsNullOrWhiteSpace(fileToWrite))
                {
                    return;
                }

                // NoComparison builds a plain create script for the entities filtered by the
                // current selection.
                var context = new Selmerel.Transfer.DataModel.Schema.ForwardEngineerContext
                {
                    DataModel = DataModelDocument,
                    TargetDbInfo = DataModelDocument.DbInfo,
                    DataModelFilePath = new FilePath(DataModelDocument.Name),
                    EntityNames = GetFilteredEntityNames(DataModelDocument, SelectedActionNames),
                    ComparisonType = Selmerel.Transfer.DataModel.Schema.ForwardEngineeringComparisonType.NoComparison,
                    ForwardEngineerTargetOptions = new Selmerel.Transfer.ForwardEngineerTargetOptions
                    {
                        Action = Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction.WriteToScriptFile,
                        TargetConnectionName = DataModelDocument?.DbInfo?.Database,
                        OutputScriptFilePath = new FilePath(fileToWrite)
                    }
                };


                // ForwardEngineer receives the WriteToScriptFile action together with the chosen
                // output path.
                DiagramViewDataModel.ForwardEngineer(context);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    /// <summary>
    /// Applies create DDL for the selected entities to the connected database after showing change
    /// details; bound to Alt+Shift+F1.
    /// </summary>
    class DwCommandDataModelApplyCreateScript : DwCommandModelGeneratorBase
    {
        public DwCommandDataModelApplyCreateScript()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DatamodelCommandApplyDDLScript;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F1);
            IsAsync = true;
        }

        public override bool PopupEnabled => Enabled;

        public override bool Enabled
        {
            get
            {
                return CurrentDataModelDocument?.Actions is { Count: > 0 };
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                if (!CheckAndSave(DataModelDocument.Name, Selmerel.Localization.Localizable.Messages.SaveChangesToTheDataModel.Text))
                {
                    return;
                }

                if (!VerifyProjectOpenAndProviderSupported())
                {
                    return;
                }

                if (!await VerifyModel())
                {
                    await ShowVerifications();
                    return;
                }

                var context = new Selmerel.Transfer.DataModel.Schema.ForwardEngineerContext
                {
                    DataModel = DataModelDocument,
                    TargetDbInfo = DataModelDocument.DbInfo,
                    DataModelFilePath = new FilePath(DataModelDocument.Name),
                    EntityNames = GetFilteredEntityNames(DataModelDocument, SelectedActionNames),
                    ComparisonType = Selmerel.Transfer.DataModel.Schema.ForwardEngineeringComparisonType.NoComparison,
                    ForwardEngineerTargetOptions = new Selmerel.Transfer.ForwardEngineerTargetOptions
                    {
                        Action = Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction.ApplyToDatabase,
                        TargetConnectionName = DataModelDocument?.DbInfo?.Database,
                        OutputScriptFilePath = new FilePath(DataModelDocument?.Name)
                    }
                };

                // The diff is built only to fill the change-details dialog; unlike the diff
                // commands, an empty diff does not stop this command.
                var workingTask = new Selmerel.Transfer.ForwardEngineeringBackgroundTask(context);
                var diff = workingTask.BuildDiff();

                // IsAllEntitiesSelected is true with no selection or when the selection count
                // equals the action count.
                var dialog = new FormForwardEngineerChangeDetailsWpf(context)
                {
                    Diff = diff,
                    Document = DataModelDocument,
                    SelectedActionNames = SelectedActionNames,
                    IsAllEntitiesSelected = SelectedActionNames is null || SelectedActionNames.Length == DataModelDocument.Actions.Count
                };
                dialog.ShowDialog();

                // Only an explicit false result cancels; a dialog closed with no result set still
                // proceeds to ForwardEngineer.
                if (dialog.DialogResult.HasValue)
                {
                    if (!dialog.DialogResult.Value)
                    {
                        return;
                    }
                }

                DiagramViewDataModel.ForwardEngineer(context);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// A database target also needs a database name in the connection info, checked after the
        /// base provider check.
        /// </summary>
        protected override bool VerifyProjectOpenAndProviderSupported()
        {
            if (!base.VerifyProjectOpenAndProviderSupported())
            {
                return false;
            }

            if (string.IsNullOrEmpty(CurrentDataModelDocument.DbInfo.Database))
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.PleaseSelectADatabaseConnection.Text);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Opens the view options manager and shows any exception in an error box; bound to Alt+Shift+V
    /// and derived from DataModelGeneralCommandBase rather than the generator base.
    /// </summary>
    class DataModel2CommandViewOptionsManager : DataModelGeneralCommandBase
    {
        public DataModel2CommandViewOptionsManager()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DataModelCommandViewOptionsManager;
            MenuImage = ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.ViewOptionsManager);
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.V);
        }

        protected override void Perform()
        {
            try
            {
                DataFlowViewBase.ManageViewOptions();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    /// <summary>
    /// Writes a script of the differences between the data model and its database to a user-chosen
    /// file; bound to Alt+Shift+F4.
    /// </summary>
    class DwCommandDataModelGenerateDiff : DwCommandModelGeneratorBase
    {
        public DwCommandDataModelGenerateDiff()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DatamodelCommandGenerateDiff;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F4);
            IsAsync = true;
        }

        public override bool PopupEnabled => Enabled;

        public override bool Enabled
        {
            get
            {
                return CurrentDataModelDocument?.Actions is { Count: > 0 };
            }
        }

        protected override async Task PerformAsync()
        {
            // Here the provider and verification checks and the file choice come before
            // CheckAndSave, and the first two steps sit outside the try, so a CPException from
            // them is not caught by this method.
            if (!VerifyProjectOpenAndProviderSupported())
            {
                return;
            }

            if (!await VerifyModel())
            {
                await ShowVerifications();
                return;
            }

            try
            {
                var fileToWrite = GetFileToWrite(Selmerel.Localization.Localizable.Strings.GeneratedSchemaFile, FileType.SqlQuery, Selmerel.Localization.Localizable.Strings.GeneratedSchemaFile1);

                if (string.IsNullOrWhiteSpace(fileToWrite))
                {
                    return;
                }

                if(!CheckAndSave(DataModelDocument.Name, Selmerel.Localization.Localizable.Messages.SaveChangesToTheDataModel.Text))
                {
                    return;
                }

                var context = new Selmerel.Transfer.DataModel.Schema.ForwardEngineerContext
                {
                    DataModel = DataModelDocument,
                    TargetDbInfo = DataModelDocument.DbInfo,
                    DataModelFilePath = new FilePath(DataModelDocument.Name),
                    EntityNames = DataModelDocument.Entities.Select(e => e.Name).ToDelimitedString(),
                    ComparisonType = Selmerel.Transfer.DataModel.Schema.ForwardEngineeringComparisonType.DataModelToDatabase,
                    ForwardEngineerTargetOptions = new Selmerel.Transfer.ForwardEngineerTargetOptions
                    {
                        Action = Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction.WriteToScriptFile,
                        TargetConnectionName = DataModelDocument?.DbInfo?.Database,
                        OutputScriptFilePath = new FilePath(fileToWrite),
                        OutputType = Selmerel.Transfer.DataModel.Schema.ForwardEngineerOutputType.Script,
                    }
                };

                var workingTask = new Selmerel.Transfer.ForwardEngineeringBackgroundTask(context);
                var diff = workingTask.BuildDiff();

                // A diff with no tables means nothing differs, so the user is told and no script
                // is written.
                if (diff.Tables.Count == 0)
                {
                    InfoBoxWPF.ShowMessage(Selmerel.Localization.Localizable.Messages.NoChangesWereDetected.Text);
                    return;
                }

                DiagramViewDataModel.ForwardEngineer(context);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The comparison needs a named database in the connection info, checked after the base
        /// provider check.
        /// </summary>
        protected override bool VerifyProjectOpenAndProviderSupported()
        {
            if (!base.VerifyProjectOpenAndProviderSupported())
            {
                return false;
            }

            if (string.IsNullOrEmpty(CurrentDataModelDocument.DbInfo.Database))
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.PleaseSelectADatabaseConnection.Text);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Applies the differences between the model and the database for all entities after the user
    /// confirms them; bound to Alt+Shift+F2.
    /// </summary>
    class DwCommandDataModelApplySchemaDiff : DwCommandModelGeneratorBase
    {
        public DwCommandDataModelApplySchemaDiff()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DatamodelCommandApplySchemaDiff;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F2);
            IsAsync = true;
        }

        public override bool PopupEnabled => Enabled;

        public override bool Enabled
        {
            get
            {
                return CurrentDataModelDocument?.Actions is { Count: > 0 };
            }
        }

        protected override async Task PerformAsync()
        {
            if (!CheckAndSave(DataModelDocument.Name, Selmerel.Localization.Localizable.Messages.SaveChangesToTheDataModel.Text))
            {
                return;
            }

            if (!VerifyProjectOpenAndProviderSupported())
            {
                return;
            }

            if (!await VerifyModel())
            {
                await ShowVerifications();
                return;
            }

            // No output script path is set, since the context's action is ApplyToDatabase; the
            // context is built outside any try block.
            var context = new Selmerel.Transfer.DataModel.Schema.ForwardEngineerContext
            {
                DataModel = DataModelDocument,
                TargetDbInfo = DataModelDocument.DbInfo,
                DataModelFilePath = new FilePath(DataModelDocument.Name),
                EntityNames = DataModelDocument.Entities.Select(e => e.Name).ToDelimitedString(),
                ComparisonType = Selmerel.Transfer.DataModel.Schema.ForwardEngineeringComparisonType.DataModelToDatabase,
                ForwardEngineerTargetOptions = new Selmerel.Transfer.ForwardEngineerTargetOptions
                {
                    Action = Selmerel.Transfer.DataModel.Schema.ForwardEngineerAction.ApplyToDatabase,
                    TargetConnectionName = DataModelDocument?.DbInfo?.Database,
                    OutputType = Selmerel.Transfer.DataModel.Schema.ForwardEngineerOutputType.Script,
                }
            };

            var workingTask = new Selmerel.Transfer.ForwardEngineeringBackgroundTask(context);
            var diff = workingTask.BuildDiff();

            // Nothing to apply when the diff holds no tables, so the dialog is not shown.
            if (diff.Tables.Count == 0)
            {
                InfoBoxWPF.ShowMessage(Selmerel.Localization.Localizable.Messages.NoChangesWereDetected.Text);
                return;
            }

            // IsAllEntitiesSelected example: with 3 actions, selecting all 3 gives true and
            // selecting 2 gives false.
            var dialog = new FormForwardEngineerChangeDetailsWpf(context)
            {
                Diff = diff,
                Document = DataModelDocument,
                SelectedActionNames = SelectedActionNames,
                IsAllEntitiesSelected = SelectedActionNames is null || SelectedActionNames.Length == DataModelDocument.Actions.Count
            };
            dialog.ShowDialog();


            // As in the create command, only an explicit false result cancels the run.
            if (dialog.DialogResult.HasValue)
            {
                if (!dialog.DialogResult.Value)
                {
                    return;
                }
            }


            // Only the ForwardEngineer call is guarded; exceptions from building the diff or
            // showing the dialog reach the caller.
            try
            {
                DiagramViewDataModel.ForwardEngineer(context);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

        }

        /// <summary>
        /// Applying to a database requires a database name, checked after the base provider check.
        /// </summary>
        protected override bool VerifyProjectOpenAndProviderSupported()
        {
            if (!base.VerifyProjectOpenAndProviderSupported())
            {
                return false;
            }

            if (string.IsNullOrEmpty(CurrentDataModelDocument.DbInfo.Database))
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.PleaseSelectADatabaseConnection.Text);
                return false;
            }

            return true;
        }
    }
}
