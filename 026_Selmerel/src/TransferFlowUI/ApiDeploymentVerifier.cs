/*
 * Runs the pre-deployment check for the API flows held by a DeploymentHandlerApi. It first checks
 * the namespaces that the version builder reports as erroneous, and only if they pass does a bulk
 * verifier inspect the flows. Progress and errors are written to the orchestrator's trace. A
 * flagged flow opens the verification window and ends the run with a VerificationException, which
 * VerifyApiFlows passes on to its caller, while cancellation and other exceptions end the run
 * without throwing.
 */
using System;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    public class ApiDeploymentVerifier
    {
        private ApiVersionVerifier _ApiVersionVerifier;

        /// <summary>
        /// Read through the handler on each access, so these two properties follow whatever the
        /// handler exposes at that moment.
        /// </summary>
        private AutoDeploymentOrchestrator _AutoDeploymentOrchestrator => _ApiDeploymentHandler.AutoDeploymentOrchestrator;

        private DeploymentVersionBuilder _DeploymentVersionBuilder => _ApiDeploymentHandler.DeploymentVersionBuilder;

        private BulkAPIFlowVerifier BulkVerifier;

        private readonly DeploymentHandlerApi _ApiDeploymentHandler;

        public ApiDeploymentVerifier(DeploymentHandlerApi apiDepHandler)
        {
            // Assigned first because the orchestrator property used on the next line reads through
            // this field.
            _ApiDeploymentHandler = apiDepHandler;
            _ApiVersionVerifier = new ApiVersionVerifier(_AutoDeploymentOrchestrator);
            BulkVerifier = new BulkAPIFlowVerifier(apiDepHandler.ApiFlowToDeploy, false);
        }

        public void VerifyApiFlows()
        {
            // Outside the try, so an exception while collecting the namespaces reaches the caller
            // without being traced.
            var missingNamespaces = _DeploymentVersionBuilder.GetErroneousNamespaces();
            try
            {
                bool isValidVersions = _ApiVersionVerifier.IsNamespacesValid(missingNamespaces);

                // An invalid namespace set ends the run quietly, and no flow is verified.
                if (!isValidVersions)
                    return;

                StartVerification();
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (VerificationException ex)
            {
                // Rethrown as a new exception that carries only the original message.
                throw new VerificationException(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure is only traced at Info severity, and the method then returns
                // normally.
                string errorMessage = string.Format(Localizable.Messages.DeploymentError.Text, ex.Message);
                _AutoDeploymentOrchestrator.AddTrace(errorMessage, TraceSeverity.Info);
            }
        }

        private void StartVerification()
        {
            _AutoDeploymentOrchestrator.AddTrace(Localizable.Strings.VerirfyFlowsForDeployment, TraceSeverity.Info);
            BulkVerifier.VerifyAPIFlows();
            // This throws when a flow is flagged, so finishing normally means no flow was flagged.
            HandleVerificationResults();
        }

        protected void HandleVerificationResults()
        {
            if (!BulkVerifier.HasForgedFlow)
                return;

            string message = string.Format(Localizable.Strings.HasErrosOfVerification, BulkVerifier.ForgedFlowPath);
            _AutoDeploymentOrchestrator.AddTrace(message, TraceSeverity.Verbose);
            var winHelper = new ApiFlowVerificationWindowHelper(BulkVerifier.ForgedFlowPath, BulkVerifier.Verifer);
            winHelper.SetVerficationWindow(false, true);
            _AutoDeploymentOrchestrator.AddTrace(string.Format(Localizable.Strings.OpenVerificationTab, "file://View_verification_logs"), TraceSeverity.Info);
            // Caught and rethrown by VerifyApiFlows, so the caller sees the verification failure.
            throw new VerificationException(message);
        }
    }
}
