/*
 * Deploys a data-model document. DeployModel runs its checks in order (document saved, project
 * open and holding the file, database selected), then gets the already deployed virtual models
 * from the database, starts the deployment with the current project path and a new trace token,
 * and reuses the first deployed archive path that is local. It registers a trace process in the
 * transfer progress window and, when no debugger is attached, activates that window on completion.
 * Failed checks throw and are shown as errors, except the database check, which shows its own
 * error and returns.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelDeployBase: DataModel2CommandBase
    {
        public DataModelDeployBase()
        {
            this.Name = "DataModelDeploymentBase";
            this.Descriptor = Localizable.Commands.DataModelCommandDeployBase;
            var image = IconManager.GetImage(Localizable.Images.DataModelDeploy);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected string CurrentProjectPath
        {
            get
            {
                // Null when the IDE instance or its project controller is missing.
                return IdeManager.Instance?.ProjectController?.CurrentProjectPath;
            }
        }

        /// <summary>
        /// async void: callers cannot await it, so every failure, including those after the await,
        /// is reported inside the catch.
        /// </summary>
        protected async void DeployModel(DataModelDocumentBase dataModelDocument)
        {
            try
            {
                // The saved check runs first, so an unsaved document is rejected before the
                // project and database checks.
                VerifyDocumentSaved(dataModelDocument);
                VerifyProjectIsOpenAndFileExists(dataModelDocument);
                if (!VerifyProjectOpenAndDatabaseConnectionCreated())
                    return;

                var deployedModels = await DataModelDeployHelpers.GetDatabase(dataModelDocument.DbInfo)
                    .GetDeployedVirtualModels(dataModelDocument);

                // Each deployment gets a fresh token that is passed to Deploy.
                var traceToken = Guid.NewGuid();

                var deployment = dataModelDocument.Deploy(Providers.Archiver, CurrentProjectPath, traceToken);
                // Keeps the first deployed archive path flagged as local; with an empty list or no
                // local path the value is null.
                deployment.ArchiveFilePath = deployedModels.FirstOrDefault(dep => dep.ArchiveFilePath.IsLocalPath)?.ArchiveFilePath;

                // The trace process is registered before the completion handler is attached.
                AddTraceWindow(deployment);

                using var proxyResolutionScope = JaldaLinContext.Client.BeginProxyResolutionScope();

                // The handler that activates the progress and log window is attached only when no
                // debugger is attached.
                if (Debugger.IsAttached == false)
                    deployment.DeploymentCompleted += ((sender, args) =>
                        IdeManager.Instance.ActivateDockableWindow(Localizable.Strings.TransferProgressAndLog, false));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void AddTraceWindow(VirtualDataModelInfo deployment)
        {
            var traceWindow = (JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl(Localizable.Strings.TransferProgressAndLog);
            // For a model named Sales the header reads "<session id> - Deploying Sales".
            var header = $"{deployment.TraceSessionId} - Deploying {deployment.Name}";
            traceWindow.AddTraceProcess(deployment.TraceSessionId, header, String.Empty);
        }

        private void VerifyDocumentSaved(DataModelDocumentBase dataModelDocument)
        {
            // A dirty document throws CPException, which stops the deployment in DeployModel's
            // catch.
            if (dataModelDocument.CheckIfDirty())
            {
                throw new CPException(Localizable.Messages.PleaseSaveVirtualModelBeforeDeploying.Text);
            }
        }

        /// <summary>
        /// Throws when no project is open or the open project does not contain the document.
        /// </summary>
        private void VerifyProjectIsOpenAndFileExists(DataModelDocumentBase dataModelDocumentBase)
        {
            // Requires an open project path and that the project controller reports the document's
            // Name as an existing file.
            if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath == null
                || !JaldaLinContext.Client.ProjectController.FileExists(dataModelDocumentBase.Name))
            {
                throw new VirtualModelDeploymentException(Localizable.Strings.VirtualModelDeploymentIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying);
            }
        }

        private bool VerifyProjectOpenAndDatabaseConnectionCreated()
        {
            // Reads DbInfo from the command's Document through a hard cast, not from the
            // parameter; a null or empty database name shows an error and returns false, so
            // DeployModel stops without throwing.
            if (String.IsNullOrEmpty(((DataModelDocument)Document).DbInfo.Database))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectADatabaseConnection.Text);
                return false;
            }

            return true;
        }
    }
}
