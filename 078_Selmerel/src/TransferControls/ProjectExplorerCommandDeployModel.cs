using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;

using Selmerel.Transfer;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Deploys a single data model file to the server and monitors the deployment in the trace
    /// window.
    /// </summary>
    internal class ProjectExplorerCommandDeployModel : ProjectExplorerCommandVirtulizationBase
    {
        private const string TransferProgressAndLog = "TransferProgressAndLog";

        public ProjectExplorerCommandDeployModel()
        {
            this.Descriptor = Localizable.Commands.DatamodelQuickDeploy;
            var icon = IconManager.GetImage(Localizable.Images.DataModelDeploy);

            this.MenuImage = icon;
            this.ToolbarImage = icon;
            this.IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                return true;
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Get file path and check if file valid
                var filePath = GetFilePath();
                // Throws when the file is not part of the open project.
                ValidateFilePath(filePath);

                // Check if user wants to save the document
                CheckAndSave(filePath);

                // Load FlowDocument - which should actually be a DataModel
                var document = LoadDocument(filePath);

                // quit if the document could not be loaded as a data model
                if (document == null)
                {
                    return;
                }

                // validate document
                if (!ValidateDocument(document)) return;

                // Build deployment from flow document and data server
                var deployment = await BuildDeployment(document);

                // Validate deployment properties
                ValidateDeployment(deployment, document);

                // Before deploying make sure that all preconditions are met
                ModelDeploymentSupport.CheckDeploymentPreconditions(deployment);

                // Add trace process for deployment activities (so user can view logs)
                this.AddTraceWindow(deployment);

                // and finally start the task to deploy model
                StartDeploymentTask(document, new List<VirtualDataModelInfo> { deployment });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void ValidateFilePath(string filePath)
        {
            if (IsPartOfProject(filePath))
            {
                throw new VirtualModelDeploymentException(Localizable.Strings
                    .        VirtualModelDeploymentIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying);
            }
        }

        private DataModelDocument LoadDocument(string filePath)
        {
            var document = FlowDocument.Load(filePath) as DataModelDocument;
            return document;
        }

        private bool ValidateDocument(DataModelDocument document)
        {
            var isDocumentValid = true;

            if (string.IsNullOrEmpty(document.DbInfo.Database))
            {
                isDocumentValid = false;
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectADatabaseConnection.Text);
            }

            return isDocumentValid;
        }

        /// <summary>
        /// Throws when the model needs cache database info and the deployment has none. An archive
        /// on a local path while the server disallows local files prompts the user; answering No
        /// throws and stops the deployment.
        /// </summary>
        protected void ValidateDeployment(VirtualDataModelInfo deployment, DataModelDocument document)
        {
            // if document requires cache DbInfo but it's not set, throw exception
            if (document.CacheDbInfoRequired && deployment.CacheDbInfo == null)
            {
                throw new VirtualModelDeploymentException(Localizable.Messages.PleaseProvideCacheDbInfoForVirtualModelDeployment.Text);
            }

            // if this is a local path and local files are disallowed by server, prompt user to make connection
            if (deployment.ArchiveFilePath.IsLocalPath && !Server.ClusterSettings.AllowLocalFiles)
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.DeploymentArchiveFolderMustBeAvailableToServer.Text) != System.Windows.MessageBoxResult.Yes)
                {
                    throw new VirtualModelDeploymentException(Localizable.Messages.DeploymentArchiveFolderMustBeAvailableToServer.Text);
                }
            }

            return;
        }

        protected void StartDeploymentTask(DataModelDocument document, List<VirtualDataModelInfo> deployments)
        {
            try
            {
                var deploymentTask = new DataModelDeploymentBackgroundTask(new DataModelDeploymentContext
                {
                    Deployments = deployments,
                    Document = document
                });

                // Completion re-activates the progress and log window instead of opening job
                // monitoring.
                deploymentTask.InvokeJobMonitoring = false;
                deploymentTask.Completed += ActivateDockableWindows;
                deploymentTask.StartTask();
            }
            catch (Exception err)
            {
                InfoBoxWPF.ShowError(err);
            }
        }

        /// <summary>
        /// Returns true when the path is blank, no project is open, or the file is not in the
        /// project, which makes the caller throw.
        /// </summary>
        private bool IsPartOfProject(string filePath)
        {
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null)
                {
                    return !JaldaLinContext.Client.ProjectController.FileExists(filePath);
                }
            }

            return true;
        }

        protected void ActivateDockableWindows(object sender, BackgroundTaskEventArgs e)
        {
            IdeManager.Instance.ActivateDockableWindow(TransferProgressAndLog, false);
        }

        protected void AddTraceWindow(VirtualDataModelInfo deployment)
        {
            // The cast throws if the docked window's inner control is not a job monitoring tab
            // control.
            var jobMonitorControl =
                (JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl(TransferProgressAndLog);
            var caption =
                $"{deployment.TraceSessionId} - Deploying {deployment.Name}";

            jobMonitorControl.AddTraceProcess(deployment.TraceSessionId, caption, string.Empty);
        }

        private string GetFilePath()
        {
            var relativePath = GetRelativePath(File);
            var filePath = (JaldaLinContext.Client.ProjectController as ProjectController)?.GetPhysicalPath(relativePath);
            return filePath;
        }

        /// <summary>
        /// Builds the deployments for the document and saves its archive file, returning only the
        /// first deployment, or null when none is produced.
        /// </summary>
        protected async Task<VirtualDataModelInfo> BuildDeployment(DataModelDocumentBase document)
        {
            var projectPath = GetCurrentProjectPath();

            var deployment = (await ModelDeploymentSupport
                .CreateDeploymentsAndSaveCarFile(System.IO.Path.GetFileNameWithoutExtension(document.Name),
                    document, projectPath)).FirstOrDefault();

            return deployment;
        }

        private string GetCurrentProjectPath()
        {
            return JaldaLinContext.Client.ProjectController?.CurrentProjectPath;
        }
    }
}
