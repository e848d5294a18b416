/*
 * Base for automatic deployment after a Git commit. Trigger runs the derived
 * StartDeploymentProcess only when a Git controller and a current project folder exist. The
 * helpers read the files of the head commit, turn them into absolute paths and pick a deployment
 * name not yet used on the current server. They also build an AutoDeploymentOrchestrator whose
 * Deployment is kept in _Deployment as well. GetInstance always produces an AutoDeployerBulk.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Project = Selmerel.Versioning.Project;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Base class for deployment of flows
    /// </summary>
    public abstract class AutoDeployerBase : ISupportAutoDeployment
    {
        protected const string DefaultDeploymentName = "Deployment";
        /// <summary>
        /// Cache for GetConfigPath; once it is set, even to an empty string, no new search is made.
        /// </summary>
        private string ConfigFilPath { get; set; }
        protected Deployment _Deployment { get; set; }
        protected abstract Task StartDeploymentProcess();
        
        /// <summary>
        /// Both properties query Git again on every read; nothing is cached.
        /// </summary>
        public IEnumerable<GitCommittedFile> LastCommittedFiles => GetLastCommittedFiles();
        public IEnumerable<string> LastCommittedAbsoluteFilePaths => GetLastCommittedAbsoluteFilePaths();
        public string CurrentProjectFolder => ProjectController?.CurrentProjectPath;
        protected ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
        protected string ProjectName => Project.Current?.Name;

        protected IProjectController ProjectController => JaldaLinContext.ProjectController;

        protected static IGitController GitController => JaldaLinContext.GitController;


        #region static methods

        /// <summary>
        /// Get instance of Deployer class
        /// </summary>
        /// <returns></returns>
        public static AutoDeployerBase GetInstance()
        {
            // Returns a new AutoDeployerBulk on every call, so instance fields never carry over
            // between deployments.
            return new AutoDeployerBulk();
        }

        /// <summary>
        /// Get instance of Deployer class
        /// </summary>
        /// <returns></returns>
        public static AutoDeployerBase Instance => GetInstance();

        #endregion

        public async Task Trigger()
        {
            if (GitController == null || string.IsNullOrWhiteSpace(CurrentProjectFolder)) return;

            await StartDeploymentProcess();
        }

        private static IEnumerable<GitCommittedFile> GetLastCommittedFiles()
        {
            // The null Git controller has no commits, so an empty sequence is returned.
            if (GitController is GitNullController)
                return [];

            // Without a latest commit, the sha passed on is null.
            var headCommit = GitController.GetLatestCommit()?.CommitSha;

            return GitController.GetCommittedFiles(headCommit);
        }

        private static IEnumerable<string> GetLastCommittedAbsoluteFilePaths()
        {
            var commitedFiles = GetLastCommittedFiles()
                                .ToList();

            return commitedFiles
                .Select(f =>
                {
                    // First attempt: resolve via project controller using the file path appropriate for the controller
                    // This may return null if the controller does not resolve it
                    var resolved = JaldaLinContext.ProjectController?.GetFileLocation(f.FilePath);
                    // The project controller's answer wins whenever it is non-blank.
                    if (!string.IsNullOrWhiteSpace(resolved))
                        return resolved;

                    // Fallback: for git repositories, combine the repo working directory with the committed relative path
                    if (GitController is GitNullController)
                        return null;

                    var workingDir = GitController.GetWorkingDirectory();
                    if (string.IsNullOrWhiteSpace(workingDir) || string.IsNullOrWhiteSpace(f.FilePath))
                        return null;

                    // Git reports paths with forward slashes; on Windows "src/a.df" becomes
                    // "src\a.df" before it is joined to the working directory.
                    var normalized = f.FilePath.Replace('/', Path.DirectorySeparatorChar);
                    var combined = Path.Combine(workingDir, normalized);
                    // Paths that cannot be resolved come back as null, and GetCommitedFlows drops
                    // them.
                    return File.Exists(combined) ? combined : null;
                })
                .ToList();
        }

        protected string GetUniqueDeploymentName()
        {
            var deployments = Server.LoadDeployments();
            // A proposed name is accepted only if no deployment loaded from the server already
            // carries it.
            return DefaultDeploymentName
                .GetUniqueName(proposed => deployments.All(item => proposed != item.Name));
        }

        protected void ShowInfo(string msg)
        {
            ToastNotification.ShowInfo(msg);
        }

        protected void ShowError(string msg)
        {
            ToastNotification.ShowError(msg);
        }

        protected void ShowWarning(string msg)
        {
            ToastNotification.ShowWarning(msg);
        }

        protected void ShowSuccess(string msg)
        {
            ToastNotification.ShowSuccess(msg);
        }

        protected static void CheckDeploymentDirectory()
        {
            DeploymentOrchestrator.ThrowIfClusterDirectoryNotExist(JaldaLinContext.Client.Servers.Current.ClusterSettings);
        }


        protected string GetConfigPath()
        {
            // When no config file is found, an empty string is stored and returned.
            return ConfigFilPath ??= GetDefaultConfigPath()?.UncPath ?? string.Empty;
        }

        protected FilePath GetDefaultConfigPath()
        {
            // Takes the first file the project controller lists with the config extension; the
            // result is null if the controller or the search gives nothing.
            var configFilePath = JaldaLinContext.ProjectController?
                                    .FindFilesForExtension($".{FileType.PSqlcfg}")?
                                    .Select(s => s.Path)
                                    .FirstOrDefault();

            return configFilePath == null ? null : new FilePath(configFilePath);
        }

        protected StringList GetCommitedFlows()
        {
            var flows = LastCommittedAbsoluteFilePaths
                .Where(file => !string.IsNullOrWhiteSpace(file)).ToList();

            // Fails both when the commit had no files and when every committed file resolved to
            // null or blank.
            if (flows.Count == 0)
                throw new Exception(Strings.NoFilesToDeploy);

            return new StringList(flows);
        }

        protected AutoDeploymentOrchestrator GetDeploymentOrchestrator(string deploymentName)
        {
            var deploymentOrchestrator = new AutoDeploymentOrchestrator
            {
                ProjectName = ProjectName
            };
            // The same Deployment object is set on the orchestrator and kept in _Deployment, so
            // later changes made through either are seen by both.
            _Deployment = deploymentOrchestrator.Deployment = deploymentOrchestrator.SetDeploymentInitialInfo(deploymentName.Trim());
            // The config path is filled in only when SetDeploymentInitialInfo left it null.
            _Deployment.UserConfigFilePath ??= GetConfigPath();
            return deploymentOrchestrator;
        }
    }
}
