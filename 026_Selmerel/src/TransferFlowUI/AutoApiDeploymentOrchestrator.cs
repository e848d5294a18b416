/*
 * Deploys a set of committed flow files in the background without monitoring. DeploySilently sorts
 * the files by type and lets a type-specific handler expand each group into deployment artifact
 * paths. It gathers these into one list and hands it to an AutoDeploymentOrchestrator on a worker
 * thread. Dataflow, workflow, shared-action and sub-flow artifacts are also queued for deletion
 * after deployment; API and CAPI artifacts are not. Toasts and file deletion are marshalled back
 * to the UI dispatcher.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using JetBrains.Annotations;


namespace Selmerel.TransferFlowUI
{
    public class AutoApiDeploymentOrchestrator
    {
        /// <summary>
        /// Input files as given; they are only read, and filtered once per file type.
        /// </summary>
        private readonly StringList _CommitedArtifacts;
        private readonly StringList _FlowToDelete = new StringList();
        private readonly StringList _ProcessedApiFlowsToDeploy = new StringList();
        private readonly AutoDeploymentOrchestrator _DeploymentOrchestrator;

        public AutoApiDeploymentOrchestrator(StringList flowsToDeploy, AutoDeploymentOrchestrator orchestrator)
        {
            // An empty list is rejected with the same exception as a null one.
            if (flowsToDeploy == null || !flowsToDeploy.Any())
                throw new ArgumentNullException(nameof(flowsToDeploy));

            _CommitedArtifacts = flowsToDeploy;
            _DeploymentOrchestrator = orchestrator;
        }

        public async Task DeploySilently()
        {
            // Each call filters its own file type, so a file whose type matches none of the six is
            // never deployed.
            ProcessArtifacts(IsDataFlowFile!, artifacts => new DeploymentHandlerDataflow(artifacts));
            ProcessArtifacts(IsWorkFlowFile!, artifacts => new DeploymentHandlerWorkflow(artifacts));
            ProcessArtifacts(IsSharedActionFile!, artifacts => new DeploymentHandlerSharedAction(artifacts));
            ProcessArtifacts(IsSubFlowFile!, artifacts => new DeploymentHandlerSubFlow(artifacts));
            ProcessArtifacts(IsApiFile!, artifacts => new DeploymentHandlerApi(artifacts, _DeploymentOrchestrator), false);
            ProcessArtifacts(IsCapiFile!, artifacts => new DeploymentHandlerCapi(artifacts), false);

            await Deploy();
        }

        private void ProcessArtifacts(Func<string, bool> fileFilter, Func<StringList, DeploymentHandlerBase> processorFactory, bool deleteAfterProcessing = true)
        {
            var filteredArtifacts = new StringList(_CommitedArtifacts.Where(fileFilter));
            if (filteredArtifacts.Count <= 0) return;

            var airArtifacts = processorFactory(filteredArtifacts);
            var artifacts = airArtifacts.GetDeploymentArtifactPaths();
            // Handlers implementing IBuiltInApiFlow already yield API artifacts; any other
            // handler's output is passed through DeploymentHandlerApi to get them.
            var apiArtifacts = airArtifacts is IBuiltInApiFlow ? artifacts : new DeploymentHandlerApi(artifacts, _DeploymentOrchestrator).GetDeploymentArtifactPaths();

            _ProcessedApiFlowsToDeploy.AddRange(apiArtifacts);

            if (deleteAfterProcessing)
                _FlowToDelete.AddRange(apiArtifacts);
        }

        private async Task Deploy()
        {
            // With no artifacts gathered, no toast is shown and the orchestrator is not called.
            if (!_ProcessedApiFlowsToDeploy.Any())
                return;

            // Deployment runs on a thread-pool thread. If DeployArtifact throws, deletion and the
            // success toast are skipped and the exception surfaces from the awaited task.
            await Task.Run(() =>
            {
                RunOnUiThread(() => ToastNotification.ShowInfo("Started Background Deployment for " + _DeploymentOrchestrator.ProjectName));

                _DeploymentOrchestrator.DeployArtifact(_ProcessedApiFlowsToDeploy, monitorDeployment: false);

                DeleteTempFiles();

                RunOnUiThread(() => ToastNotification.ShowSuccess("Deployment Successful " + _DeploymentOrchestrator.ProjectName));
            });
        }

        private void RunOnUiThread(Action action)
        {
            // On the dispatcher thread the action runs inline; otherwise Invoke blocks the worker
            // until the UI thread has run it.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(action);
            }
        }

        private void DeleteTempFiles()
        {
            // With QA, debug or instrumentation mode on, the generated files are kept.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn) return;
            foreach (var path in _FlowToDelete)
            {
                DeleteFile(path);
                // Each queued path is removed together with the same path plus the PSql extension.
                DeleteFile(path + FileType.PSql.GetExtention());
            }
        }

        private void DeleteFile([CanBeNull] string filePath)
        {
            RunOnUiThread(() =>
            {
                // The file is removed through the project controller first; the copy on disk is
                // deleted only if it still exists afterwards.
                JaldaLinContext.Client.ProjectController.DeleteFile(filePath);
                if (FilePath.FileExists(filePath))
                    FilePath.DeleteFile(filePath);
            });
        }

        private static bool IsApiFile(string filePath) => FilePath.GetFileType(filePath) == FileType.API;
        private static bool IsSubFlowFile(string filePath) => FilePath.GetFileType(filePath) == FileType.Sf;
        private static bool IsDataFlowFile(string filePath) => FilePath.GetFileType(filePath) == FileType.Df;
        private static bool IsCapiFile(string filePath) => FilePath.GetFileType(filePath) == FileType.Capi;
        private static bool IsSharedActionFile(string filePath) => FilePath.GetFileType(filePath) == FileType.Sact;
        private static bool IsWorkFlowFile(string filePath) => FilePath.GetFileType(filePath) == FileType.Wf;
    }
}
