/*
 * Bulk deployment of API flows chosen by the user. After verification, a flow reported as forged
 * stops the run and opens the verification window. Otherwise a fresh deployment copied from the
 * user's settings is deployed, and its insertion is monitored in the background.
 */
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class BulkApiFlowDeployment : BulkDeploymentBase
    {
        private readonly bool GenerateTestFlows;
        private readonly object ExceptionLock = new object();
        /// <summary>
        /// One monitor per instance, used to watch the inserted deployment.
        /// </summary>
        protected readonly DeploymentMonitor _monitor = new DeploymentMonitor();

        public BulkApiFlowDeployment(List<string> flowpaths, Deployment deployment, bool generateTestflow)
            : base(flowpaths)
        {
            DeploymentInfo = deployment;
            GenerateTestFlows = generateTestflow;
        }

        protected override void HandleVerificationResults()
        {
            // Only a forged flow is handled here; BulkDeploymentBase then skips StartDeployment.
            if (BulkVerifier.HasForgedFlow)
            {
                var message = string.Format(Strings.HasErrosOfVerification, BulkVerifier.ForgedFlowPath);

                AddTrace(message, TraceSeverity.Warning);

                var apiFlowVerificationWindowHelper =
                    new Transfer.ApiFlowVerificationWindowHelper(BulkVerifier.ForgedFlowPath, BulkVerifier.Verifer);

                apiFlowVerificationWindowHelper.SetVerficationWindow(false);

                AddTrace(string.Format(Strings.OpenVerificationTab,"file://View_verification_logs"));

                return;
            }
        }

        protected override void StartDeployment()
        {
            // Copies the user's name, options and config path onto a new deployment and attaches
            // this run's trace session id.
            var deploymentByUser = SetDeploymentInitialInfo(DeploymentInfo.Name);
            deploymentByUser.Options = DeploymentInfo.Options;
            deploymentByUser.TraceSessionId = TraceId;
            deploymentByUser.Name = DeploymentInfo.Name;
            deploymentByUser.UserConfigFilePath = DeploymentInfo.UserConfigFilePath;
            new DeploymentOrchestrator().DeployArtifact
                (deploymentByUser, FlowPaths.ToArray(), false);
            RefreshServerAndDataSourceBrowsers(deploymentByUser);
        }

        /// <summary>
        /// Declared async void, so StartDeployment returns before monitoring ends and no caller can
        /// observe failures; they are shown as an error toast instead.
        /// </summary>
        protected async void RefreshServerAndDataSourceBrowsers(Deployment deployment)
        {
            try
            {
                await _monitor.MonitorDeploymentInsertion(deployment);
            }
            catch (System.Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }
    }
}
