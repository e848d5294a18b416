/*
 * Builds a deployment archive, uploads it with an optional config file to the current server's
 * cluster, and saves the deployment record. Progress and errors go to the deployment's trace
 * session. DeployArtifact works on selected files, while DeploymentOrchestratorProject builds the
 * whole current project. Both follow the same order: assign a trace session, trace the start,
 * build the archive, upload, save. Any exception is turned into an error trace rather than
 * rethrown. A finally step always deletes the local archive file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferFlowUI

{
    public class DeploymentOrchestrator : DeploymentBase
    {
        public void DeployArtifact(Deployment deployment, string[] flows, bool monitorDeployment = false, bool verify = false)
        {
            try
            {
                // The record is always sent as active, whatever the caller set.
                deployment.IsActive = true;

                // The first flow path becomes the session document; it is null when the array is
                // empty.
                SetDeploymentLogInfo(deployment, flows.FirstOrDefault());

                if (monitorDeployment)
                {
                    MonitorDeployment(deployment.TraceSessionId, $"{deployment.TraceSessionId} - Deploying {deployment.Name}", string.Empty);
                }

                AddTrace(new TraceItem(Messages.BuildingProjectArchiveFileForDeployment.Text) { TraceSessionId = deployment.TraceSessionId });

                // Reaching the save below requires the build and both uploads to have succeeded.
                BuildCarFile(deployment, flows, verify);

                Server.SaveDeployment(deployment);
            }
            catch (Exception ex)
            {
                HandleDeploymentError(deployment, ex);
            }
            finally
            {
                // Runs even after a failure, removing any archive whose path was already recorded.
                OnAfterDeployment(deployment);
            }
        }

        public void SetDeploymentLogInfo(Deployment deployment, string documentPath)
        {
            // A positive trace session id is kept; zero or a negative id gets a new session for
            // the given document.
            deployment.TraceSessionId = deployment.TraceSessionId > 0 ? deployment.TraceSessionId : GetSessionId(deployment, documentPath);
            deployment.Status = DeploymentStatus.InProgress.GetDescription();
        }

        protected void OnAfterDeployment(Deployment deployment)
        {
            /* Delete .car file from local system */
            FilePath.DeleteFileIfExists(deployment.UserArchiveFilePath);
        }

        protected void UploadDeploymentFiles(Deployment deployment, string carFilePath)
        {
            UploadArchiveFile(deployment, carFilePath);
            // The archive is uploaded before the config file, so a config failure leaves the
            // archive already on the cluster.
            UploadConfigFile(deployment); 
        }

        /// <summary>
        /// Virtual so derived orchestrators can change how failures are reported. Here the failure
        /// only becomes an error trace with the exception attached.
        /// </summary>
        protected virtual void HandleDeploymentError(Deployment deployment, Exception ex)
        {
            var traceMessage = string.Format(Messages.DeploymentError.Text, ex.Message);
            AddTrace(new TraceItem
            {
                Message = traceMessage,
                ErrorInfo = new ErrorInfo(ex),
                Severity = TraceSeverity.Error,
                TraceSessionId = deployment.TraceSessionId
            });
        }

        private void BuildCarFile(Deployment deployment, string[] documentPaths, bool verify)
        {
            string projectPath = JaldaLinContext.ProjectController.CurrentProjectPath;
            string carFilePath = GetCarFilePath(projectPath);

            // Each build message is relayed to the deployment's trace session as it arrives.
            var result = LorlaviaArchive.BuildSelectedFiles(projectPath, carFilePath, documentPaths, verify, (sender, args) =>
            {
                AddTrace(new TraceItem(args.Message, args.Severity) { TraceSessionId = deployment.TraceSessionId });
            });

            if (result.MessageType == MessageType.Error)
            {
                throw new DeploymentOrchestratorException(result.Message);
            }

            // In this path the cluster settings are checked after the archive is built; the
            // project path checks them first.
            ThrowIfClusterDirectoryNotExist(Server.ClusterSettings);
            UploadDeploymentFiles(deployment, carFilePath);
        }

        private void UploadArchiveFile(Deployment deployment, string carFilePath)
        {
            // The local path is recorded before the upload, so OnAfterDeployment still deletes the
            // archive if the upload throws.
            deployment.UserArchiveFilePath = carFilePath;
            var archieveSettings = new FileUploadSettings(carFilePath, deployment.Name, FileType.DEPLOYMENT_ARCHIVE);
            // The async upload runs on the thread pool and this thread blocks on Result. A failure
            // surfaces as an AggregateException caught by the deploy method.
            deployment.ClusterArchiveFilePath = Task.Run(() => JaldaLinContext.Client.Servers.CurrentAsync.UploadFileOnCluster(archieveSettings)).Result;
        }

        private void UploadConfigFile(Deployment deployment)
        {
            // No config file is uploaded when the path is null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(deployment.UserConfigFilePath))
            {
                return;
            }
            // Only the config upload passes the deployment's encryption flag.
            var cfgSettings = new FileUploadSettings(deployment.UserConfigFilePath, deployment.Name, FileType.Cfg, deployment.EncryptFiles);

            deployment.ClusterConfigFilePath = Task.Run(() => JaldaLinContext.Client.Servers.CurrentAsync.UploadFileOnCluster(cfgSettings)).Result;
        }

        public static string GetCarFilePath(string projPath)
        {
            string folderName = Path.GetDirectoryName(projPath);
            // The archive sits in the project's folder, named after the project file with the
            // archive file type.
            string fileName = FilePath.GetUniqueFileName(folderName, FilePath.GetFileNameWithoutExtension(projPath), FileType.DEPLOYMENT_ARCHIVE);
            return FilePath.Combine(folderName, fileName);
        }

        public static void ThrowIfClusterDirectoryNotExist(ClusterSettings settings)
        {
            // Throws when settings are null or the deployment directory has no UNC path.
            if (settings == null || string.IsNullOrEmpty(settings.DeploymentDirectory.UncPath))
            {
                throw new Exception(Messages.ClusterDeploymentAndStagingisnotspecifiedPleasespecifydeploymentAndStagingdirectoryinClusterSettings.Text);
            }
        }
    }

    public class DeploymentOrchestratorException : Exception
    {
        public DeploymentOrchestratorException(string message) : base(message) { }
        public DeploymentOrchestratorException(string message, Exception exception) : base(message, exception) { }
    }

    /// <summary>
    /// Deploys the whole current project instead of a list of files. The project path is captured
    /// once at construction, so later project switches do not affect this instance.
    /// </summary>
    public class DeploymentOrchestratorProject : DeploymentOrchestrator
    {
        private readonly string _ProjectPath;
        public DeploymentOrchestratorProject() : base()
        {
            _ProjectPath = JaldaLinContext.ProjectController.CurrentProjectPath;
        }

        public void DeployProject(Deployment deployment, bool verifyBuild)
        {
            try
            {
                SetDeploymentLogInfo(deployment, _ProjectPath);

                // Unlike DeployArtifact, this path always opens a monitor tab.
                MonitorDeployment(deployment.TraceSessionId, $"{deployment.TraceSessionId} - Deploying {deployment.Name}", string.Empty);

                AddTrace(new TraceItem(Messages.BuildingProjectArchiveFileForDeployment.Text) { TraceSessionId = deployment.TraceSessionId });

                BuildCarFile(deployment, verifyBuild);

                Server.SaveDeployment(deployment);
            }
            catch (Exception ex)
            {
                HandleDeploymentError(deployment, ex);
            }
            finally
            {
                OnAfterDeployment(deployment);
            }
        }

        private void BuildCarFile(Deployment deployment, bool verifyBuild)
        {
            // Checked first here, so no archive is built when the cluster deployment directory is
            // missing.
            ThrowIfClusterDirectoryNotExist(Server.ClusterSettings);

            string carFilePath = GetCarFilePath(_ProjectPath);

            var result = LorlaviaArchive.Build(_ProjectPath, carFilePath, null, verifyBuild, (sender, args) =>
            {
                AddTrace(new TraceItem(args.Message, args.Severity) { TraceSessionId = deployment.TraceSessionId });
            });

            if (result.MessageType == MessageType.Error)
            {
                throw new DeploymentOrchestratorException(result.Message);
            }

            UploadDeploymentFiles(deployment, carFilePath);
        }
    }
}
