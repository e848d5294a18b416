/*
 * Decides whether a data flow document can run in pushdown mode before it is deployed to the API
 * scheduler. If it cannot, it runs the full data flow verification instead. The pushdown check
 * runs on a copy of the document. Only its pass or fail result is written back to the original, as
 * CanPushdown.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using System.Linq;
using System.Text.Json;


namespace Selmerel.Transfer
{
    /// <summary>
    /// Verifies most common issues that might appear during flow deployment to API scheduler from <see cref="ProcessFlowDeploymentWizard.Deploy">ProcessFlowDeploymentWizard</see>
    /// </summary>
    internal class ApiFlowPreDeploymentVerifier : DisposableBase
    {
        /// <summary>
        /// Resolves variables from the config file and runs the pushdown verifier; the check passes
        /// only when the verifier reports zero errors, and warnings do not count against it.
        /// </summary>
        private static bool VerifyInPushdown(RDataflowDocument doc, string configFile)
        {
            FlowDocumentProcessors.ResolveVariable(doc, configFile);
            PushdownVerifier pushdownVerifier = new PushdownVerifier(new FlowDocumentContext(doc, "ApiFlowPreDeploymentVerifier"));
            pushdownVerifier.Verify();

            return pushdownVerifier.Messages.ErrorCount == 0;
        }

        public static RtDataflowVerifier Verify(RDataflowDocument doc, string configFile)
        {
            // The copy means whatever variable resolution does to the document stays out of doc;
            // only the boolean outcome is stored on it.
            doc.CanPushdown = VerifyInPushdown(doc.CopyDocument(), configFile);

            // A null result tells the caller that pushdown is possible and no full verification
            // was run.
            if (doc.CanPushdown) return null;
            
            var flowVerifier = new RtDataflowVerifier(new FlowDocumentContext(doc, "ApiFlowPreDeploymentVerifier"));

            flowVerifier.VerifyFull();

            return flowVerifier;
        }
    }
}
