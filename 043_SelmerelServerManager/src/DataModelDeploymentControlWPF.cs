/*
 * Lets the user edit virtual data model deployments by keeping a deployment list control and a
 * settings control pointed at one shared CurrentDeployment, which is set by selection, by creating
 * a new deployment or by importing one. Saving validates that deployment and asks the server for
 * its current status. It then builds a data model, either loaded from a Flow file inside the
 * deployment's archive or serialized to a temporary folder, and hands it to ModelDeploymentSupport
 * to write the archive and start the deployments. Most changes end with RefreshItems, which
 * reloads the server's deployments and pushes the same array into both child controls.
 * Documentation generation reuses the temporary-model helper and starts an embedded progress-bar
 * executable that reads a log file.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VirtualDataModelInfo = Selmerel.Core.VirtualDataModelInfo;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Control to show and edit Data Model Virtual Model deployments.
    /// </summary>
    public partial class DataModelDeploymentControlWPF
    {
        /// <summary>
        /// Shared state. Selection, AddNewDeployment and ImportDeployment replace it. Save, delete,
        /// documentation and CopyFiles read it, and RefreshItems passes it back to the list
        /// control.
        /// </summary>
        public VirtualDataModelInfo CurrentDeployment;

        /// <summary>
        /// Raised by SaveCurrentDeployment once its prompts pass and cleared in its finally block.
        /// While it is set, ValidateCurrentDeployment throws, so a second save started during the
        /// awaits is refused.
        /// </summary>
        private bool _savingCurrentDeployment;

        /// <summary>
        /// File name used both when serializing a temporary model and when setting that model's
        /// Name to the full temporary file path.
        /// </summary>
        private const string _TempDataModelName = "DataModelDocument.mdl";

        public DataModelDeploymentControlWPF()
        {
            InitializeComponent();

            // In the designer the constructor stops after InitializeComponent, so no toolbars are
            // built and no list events are wired.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            BuildToolbar();

            DeploymentListControl1.OnDeploymentSelectionChanged +=
                DeploymentListControl1_OnDeploymentSelectionChanged;
            DeploymentListControl1.OnDeploymentListUpdated += DeploymentListControl1_OnDeploymentListUpdated;


            DeploymentListControl1.SelmerelDataGridView1.PopupMenuRequested += PopupMenu_Requested;
        }

        private void DeploymentListControl1_OnDeploymentListUpdated()
        {
            // Posted to the dispatcher and not awaited, so the refresh runs later on the UI thread
            // and the event handler returns at once.
            Dispatcher.InvokeAsync(async () =>
            {
                await RefreshItems();
            });
        }

        private void PopupMenu_Requested(object sender, MouseButtonEventArgs e)
        {
            BuildPopupMenu();
        }

        private void BuildPopupMenu()
        {
            // A new popup menu is created and added to the bar manager's PopupMenus each time the
            // grid requests one.
            var popupMenu = PopupMenuBase.CreateInstance("DataModelDeployment", IdeManager.Instance);
            IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

            var toolbarBuilder = new ToolBarBuilderBase();

            toolbarBuilder.AddPopupMenuLink(popupMenu.CommandLinks, new SelmerelDataGridWpfCommandFind());
            toolbarBuilder.AddPopupMenuLink(popupMenu.CommandLinks, new SelmerelDataGridWpfCommandCopyAll());
            // The remove command gets this control as its ContextControl.
            toolbarBuilder.AddPopupMenuLink(popupMenu.CommandLinks, new DataModelDeploymentControlCommandRemoveDeploymentControl
            {
                ContextControl = this
            });

            toolbarBuilder.AddPopupMenuLink(
                popupMenu.CommandLinks, 
                new SelmerelDataGridWpfCommandExportToExcel(), 
                true);

            popupMenu.Show();
        }

        [Browsable( false )]   
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ClusterInfo ClusterInfo { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedDeploymentCount
        {
            get { return DeploymentListControl1.SelectedDeploymentCount; }
        }

        private void DeploymentListControl1_OnDeploymentSelectionChanged(VirtualDataModelInfo deployment)
        {
            // The settings control gets the same object reference, so edits made there change
            // CurrentDeployment directly.
            CurrentDeployment = deployment;
            DeploymentSettingsControl1.CurrentDeployment = CurrentDeployment;
        }

        private void BuildToolbar()
        {
            var buildToolBar = new DataModelDeploymentToolbarBuilderWPF(this);
            buildToolBar.BuildToolbar(SelmerelToolbarList);
            buildToolBar.BuildItemToolbar(SelmerelToolbarItem);
        }

        /// <summary>
        /// Adds a deployment to the collection of deployments.
        /// </summary>
        public async Task AddNewDeployment()
        {
            VirtualDataModelInfo deployment;
            try
            {
                // The new deployment is not saved here. RefreshItems only adds it to the displayed
                // list.
                deployment = ModelDeploymentSupport.CreateDeployment(null, null, null);
                await RefreshItems(deployment);
                // Queued at Background priority, so it runs after higher-priority work already
                // waiting on the dispatcher. Selection then happens once the refreshed list is in
                // place. Exceptions other than the two caught types reach the caller.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    CurrentDeployment = deployment;
                    DeploymentSettingsControl1.CurrentDeployment = deployment;
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (VirtualModelDeploymentException e1)
            {
                InfoBoxWPF.ShowError(e1);
            }
            catch (ServerException e2)
            {
                InfoBoxWPF.ShowError(e2);
            }
        }

        /// <summary>
        /// Saves the details of a deployment.
        /// </summary>
        public async Task SaveCurrentDeployment()
        {
            // With nothing selected, saving does nothing and shows no message.
            if (CurrentDeployment == null)
            {
                return;
            }

            try
            {
                ValidateCurrentDeployment();

                // Local archive paths need confirmation. Answering No returns before the saving
                // flag is raised, although the finally block still clears it.
                if (CurrentDeployment.ArchiveFilePath.IsLocalPath &&
                    InfoBoxWPF.ShowYesNo(Localizable.Messages.DeploymentArchiveFolderMustBeAvailableToServer.Text) ==
                    MessageBoxResult.No) 
                {
                    return;
                }

                _savingCurrentDeployment = true;
                string currentStatus = await GetCurrentStatus(CurrentDeployment);

                // The status is compared with InProgress's description text. GetCurrentStatus
                // returns NotDeployed.ToString() when no deployment on the server has a matching
                // name.
                if ( currentStatus == VirtualDbStatus.InProgress.GetDescription())
                {
                    throw new VirtualModelDeploymentException(Localizable.Messages.PleaseWaitTillTheDeplopymentCompletes.Text);
                }

                ModelDeploymentSupport.CheckDeploymentPreconditions(CurrentDeployment);

                await CreateCarFileAndDeploy();

                if (!InvokeRequired)
                {
                    // An async lambda passed to InvokeAsync produces an operation whose result is
                    // a Task. The first await gets that Task and the second waits for the refresh
                    // itself to finish.
                    await await Dispatcher.InvokeAsync(async () => { await RefreshItems(); });
                }
                else
                {
                    await RefreshItems();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including validation and status errors, becomes a plain message
                // box instead of propagating.
                InfoBoxWPF.ShowMessage(ex.Message);
            }
            finally
            {
                _savingCurrentDeployment = false;
            }
        }

        private async Task CreateCarFileAndDeploy()
        {
            var model = GetCurrentDataModel();
            // The archive file is written for the deployment's virtual model name. The returned
            // list holds the deployments to start.
            var deploymentList = await ModelDeploymentSupport.CreateDeploymentsAndSaveCarFile(CurrentDeployment.VirtualDataModelName, model, null);

            // Every returned deployment takes the current Name and Id. For example, two returned
            // entries would both carry the name and Id of the deployment being edited.
            deploymentList.ForEach(deployment => deployment.Name = CurrentDeployment.Name);
            deploymentList.ForEach(deployment => deployment.Id = CurrentDeployment.Id);

            ModelDeploymentSupport.StartDeployments(deploymentList, CurrentDeployment.VirtualDataModelName, model);
        }

        private DataModelDocument GetCurrentDataModel()
        {
            string dataModelPath = GetCurrentModelPath();

            // If the archive maps the model name to a Flow file, that file is loaded directly.
            // Otherwise the model comes from ModelDeploymentSupport.
            if (!string.IsNullOrWhiteSpace(dataModelPath) && dataModelPath.GetFileType() == FileType.Flow)
            {
                return (DataModelDocument)FlowDocument.Load(dataModelPath);
            }

            var dataModelDocument = ModelDeploymentSupport.GetDataModelDocument(CurrentDeployment);
            // The model is written to a unique temporary folder, and its Name becomes the full
            // path of that file, for example <temp>\Data Model\<guid>\DataModelDocument.mdl.
            var path = CreateTemporaryDataModel(dataModelDocument);
            dataModelDocument.Name = Path.Combine(path, _TempDataModelName);
            return dataModelDocument;
        }

        private string GetCurrentModelPath()
        {
            // The archive is disposed before returning. The lookup keys Mapping and Flow entries
            // by display name and returns the stored path, or null if the model name is absent.
            using (var archive = LorlaviaArchive.Create(CurrentDeployment.ArchiveFilePath.UncPath))
            {
                var modelList = archive.GetDisplayItemList(FileType.Mapping, FileType.Flow);

                if (modelList.ContainsKey(CurrentDeployment.VirtualDataModelName))
                {
                    return modelList[CurrentDeployment.VirtualDataModelName];
                }

                return null;
            }
        }

        private async Task<string> GetCurrentStatus(VirtualDataModelInfo currentDeployment)
        {
            var deployments = await ModelDeploymentSupport.GetDeployments();

            // Linear search by Name. The first match wins, and Id is not compared.
            foreach (var deployment in deployments)
            {
                if (deployment.Name == currentDeployment.Name)
                {
                    return deployment.Status;
                }
            }

            return VirtualDbStatus.NotDeployed.ToString();
        }

        /// <summary>
        /// Used for monitoring the execution of Virtual Model Deployments.
        /// </summary>
        public static void MonitorDeployment(long traceSessionId, string title, string toolTip)
        {
            // The cast assumes the dockable window registered under TransferProgressAndLog hosts a
            // JobMonitoringTabControl. The trace is added first and the window is then activated.
            var dockableControlList =
                (JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl(
                    Localizable.Strings.TransferProgressAndLog);

            dockableControlList.AddTraceProcess(traceSessionId, title, toolTip);
            IdeManager.Instance.ActivateDockableWindow(Localizable.Strings.TransferProgressAndLog, false);
        }

        public void SelectDeployment(VirtualDataModelInfo deployment)
        {
            DeploymentListControl1.SelectDeployment(deployment);
        }

        public bool CanDeleteCurrentDeployment()
        {
            return CurrentDeployment != null;
        }

        public static bool DeleteDeployments(VirtualDataModelInfo[] deployments)
        {
            // A null or empty array returns false without asking the user.
            if (deployments == null || deployments.Length == 0)
            {
                return false;
            }

            if (InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.AreYouSureYouWantToDeleteSelectedVirtualModelDeployments.Text)) == MessageBoxResult.Yes)
            {
                // Deletes the deployments in array order. It returns true once the user has
                // confirmed, whatever each individual delete does.
                foreach (var d in deployments)
                {
                    ModelDeploymentSupport.DeleteDeployment(d);
                }

                return true;
            }

            return false;
        }

        public void GenerateDocumentationFromDeployment(bool isTechnical)
        {
            try
            {
                string filePath = string.Empty;
                
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                
                if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    filePath = dialog.SelectedPath;
                }

                // Cancelling the dialog leaves the path empty, so the error is shown and the
                // method ends before any temporary file or process is created.
                if(string.IsNullOrEmpty(filePath))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.FilePathCannotBeNull.Text);
                    return;
                }

                // This log path is shared between the progress-bar process and
                // DocumentationGenerator.
                var progressLogPath = TempFileManager.GetTempFileName("PB", tempDirectory: null);

                // The progress-bar process starts before the deployment and model are checked.
                RunProgressBar(progressLogPath);

                if (CurrentDeployment == null)
                {
                    return;
                }

                DataModelDocument model;

                model = ModelDeploymentSupport.GetDataModelDocument(CurrentDeployment);

                if (model != null)
                {
                    // The generator is given the temporary folder, not the file. The folder is
                    // deleted only after Generate returns normally.
                    var path = CreateTemporaryDataModel(model);

                    var document = new DocumentationGenerator(path, progressLogPath);

                    document.Generate(filePath, isTechnical);

                    RemoveTemporaryDataModel(path);

                    ToastNotification.ShowSuccess("Documentation created successfully.");
                }
                else
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.DataModelDocumentCouldNotBeRetrieved.Text);
                }
            }
            catch (Exception ex)
            {
                // The progress form is told to quit before the error is shown, because the
                // progress-bar process was already started above.
                ProgressReporter.SendMessagetoProgressForm("Quit");
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void RemoveTemporaryDataModel(string folderName)
        {
            // The second argument, true, is passed to DeleteDirectory to remove the whole
            // temporary model folder.
            FilePath.DeleteDirectory(folderName, true);
        }

        private string CreateTemporaryDataModel(DataModelDocument dataModel)
        {
            string tempPath = TempFileManager.GetTempPath();
            // The shared "Data Model" parent is created once. Each call then adds its own GUID
            // subfolder, so repeated calls never overwrite each other's files.
            if (!FilePath.DirectoryExists(FilePath.Combine(tempPath, "Data Model")))
            {
                FilePath.CreateDirectory(FilePath.Combine(tempPath, "Data Model"));
            }

            string folderGuid = Guid.NewGuid().ToString();
            FilePath.CreateDirectory(FilePath.Combine(tempPath, "Data Model", folderGuid));
            var tempFilePath = Path.Combine(tempPath, "Data Model", folderGuid, _TempDataModelName);
            // XmlSerializer writes the model as XML to DataModelDocument.mdl inside the new
            // folder.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DataModelDocument));

            using (TextWriter writer = new StreamWriter(tempFilePath))
            {
                serializer.Serialize(writer, dataModel);
            }

            // Returns the folder path. Callers join it with the constant file name when they need
            // the file itself.
            return FilePath.Combine(tempPath, "Data Model", folderGuid);
        }

        private void RunProgressBar(string tempFile)
        {
            // Copies an embedded assembly resource byte-for-byte to a file. FileMode.Create
            // overwrites any existing file.
            void WriteResourceToFile(string resourceName, string fileName)
            {
                using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        resource.CopyTo(file);
                    }
                }
            }

            // A fixed name in the temp folder, so each run overwrites the previously extracted
            // executable.
            var path = FilePath.Combine(TempFileManager.GetTempPath(), "ProgressBar.exe");

            WriteResourceToFile("Selmerel.ServerManager.Resources.ProgressBar.exe", path);

            var process = new System.Diagnostics.ProcessStartInfo()
            {
                FileName = path,
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
                Arguments = tempFile,
            };

            // The process is started and not awaited. It receives the log file path as its only
            // argument.
            System.Diagnostics.Process.Start(process);
        }

        /// <summary>
        /// Deletes the currently selected deployment.
        /// </summary>
        public void DeleteCurrentDeployment()
        {
            if (CurrentDeployment == null)
            {
                return;
            }

            // Only an explicit Yes continues, and the message includes the deployment's name.
            if (InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.AreYouSureYouWantToDeleteVirtualModelDeploymentP0.Text ,CurrentDeployment.Name)) != MessageBoxResult.Yes)
            {
                return;
            }

            ModelDeploymentSupport.DeleteDeployment(CurrentDeployment);

            // The refresh is posted to the dispatcher, not awaited, so the list updates after this
            // method returns.
            Dispatcher.InvokeAsync(async () =>
            {
                await RefreshItems();
            });
        }

        /// <summary>
        /// Refreshes the list of deployments.
        /// </summary>
        public async Task RefreshItems(VirtualDataModelInfo unSavedModel = null)
        {
            try
            {
                // Raised before the fetch that follows.
                ModelDeploymentSupport.RefreshDeployments = true;
                
                var deployments = await ModelDeploymentSupport.GetDeployments();
                
                if (unSavedModel != null)
                {
                    // The unsaved entry is appended last. For example, three server deployments
                    // plus a new one gives a four-item array with the new one at index 3.
                    deployments = new List<VirtualDataModelInfo>(deployments) { unSavedModel }.ToArray();
                }

                // Both child controls receive the same array instance.
                DeploymentListControl1.Deployments = deployments;
                DeploymentSettingsControl1.Deployments = deployments;

                DeploymentListControl1.CurrentDeployment = CurrentDeployment;
                DeploymentListControl1.DataModelDeploymentControl = this;
            }
            catch (Exception ex)
            {
                // Errors are shown here and not rethrown, so awaiting callers carry on as if the
                // refresh had succeeded.
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void ShowDeploymentLog()
        {
            try
            {
                // Reads the list control's own CurrentDeployment, not this control's field. If it
                // is null, the exception is caught and shown.
                var deployment = DeploymentListControl1.CurrentDeployment;
                // The title is built from the trace id and name, for example "42 - Deployment log
                // for Sales", with an empty tooltip.
                DeploymentListControl1.MonitorDeployment(deployment.TraceSessionId,
                    $"{deployment.TraceSessionId} - Deployment log for {deployment.Name}", "");
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void ShowCacheStatus()
        {
            try
            {
                DeploymentListControl1.ShowEntityCache(DeploymentListControl1.CurrentDeployment);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void ExportDeployments(string path)
        {
            foreach (var deployment in DeploymentListControl1.SelectedDeployments)
            {
                // Each selected deployment is written to <path>\<Name>.<VirtualDeploy extension>.
                var filename = Path.Combine(path, $"{deployment.Name}.{FileType.VirtualDeploy}");
                ExportDeployment(deployment, filename);
            }
        }

        public void ExportDeployment(VirtualDataModelInfo deployment, string path)
        {
            try
            {
                var persistor = new VirtualDataModelInfoPersister();
                persistor.Save(deployment, path);

            }
            catch (CPException ex)
            {
                // CPException is rethrown as TransferException with the original as its inner
                // exception. Other exception types pass through unchanged.
                throw new TransferException(ex.Message, ex);
            }
        }

        public async Task ImportDeployments(string[] paths)
        {
            // Imports run one at a time in the given order. A TransferException stops the loop,
            // and the final refresh then does not run.
            foreach (var path in paths)
            {
                await ImportDeployment(path);
            }

            await RefreshItems();
        }

        public async Task ImportDeployment(string path)
        {
            try
            {
                var persistor = new VirtualDataModelInfoPersister();
                var deployment = persistor.Load(path) ;

                // reset id before save (cloning)
                deployment.Id = 0;

                // CurrentDeployment is replaced even when the checks below fail and nothing is
                // saved.
                CurrentDeployment = deployment;

                if (CopyFiles())
                {
                    await ServerAsync.SaveVirtualDataModelInfoAsync(CurrentDeployment);
                }
            }
            catch (CPException ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Despite its name, this method only checks settings and copies nothing. It shows a
        /// message and returns false at the first failed check, in the order cluster settings,
        /// deployment directory, archive path, name.
        /// </summary>
        private bool CopyFiles()
        {
            ClusterSettings clusterSettings = JaldaLinContext.Client.Servers.Current.LoadClusterSettings();

            if (clusterSettings == null)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.Clustersettingsnotfound.Text);
                return false;
            }

            if (string.IsNullOrWhiteSpace(clusterSettings.DeploymentDirectory?.UncPath))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text);
                return false;
            }
            if (string.IsNullOrEmpty(CurrentDeployment.ArchiveFilePath?.UncPath))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.ArchivePathisnotspecifiedPleasespecifyanarchivefile.Text + " (*.car) " + Localizable.Messages.fordeployment.Text);
                return false;
            }

            if (string.IsNullOrEmpty(CurrentDeployment.Name))
            {
                // Reuses the server-name message: "server" is replaced by "deployment" and {0} by
                // the empty name. TrimEnd then strips any trailing spaces, braces or '1'
                // characters, which removes a trailing " {1}".
                InfoBoxWPF.ShowMessage(
                    Localizable.Messages.P0IsNotAValidServerName_P1.Text.Replace("server",
                    "deployment").Replace("{0}", CurrentDeployment.Name).TrimEnd(" {1}".ToCharArray()));

                return false;
            }
            return true;            
        }

        internal void DeleteSelectedDeployments()
        {
            // The selection is copied to an array before deleting. A refresh is posted whether or
            // not the user confirmed.
            var selectedDeployments = DeploymentListControl1.SelectedDeployments.ToArray();
            DeleteDeployments(selectedDeployments);

            Dispatcher.InvokeAsync(async () =>
            {
                await RefreshItems();
            });
        }
    }
}
