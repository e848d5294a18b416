/*
 * Deploys a workflow file as a "RunWorkflow2" action whose item data points to that file and is
 * named after it. All other deployment behaviour comes unchanged from DeploymentHandlerDataflow.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;


namespace Selmerel.TransferFlowUI
{
    internal class DeploymentHandlerWorkflow : DeploymentHandlerDataflow
    {
        public DeploymentHandlerWorkflow(StringList path) : base(path)
        {
        }


        public override FlowDocumentItemAction AddArtifactAction(string flowPath)
        {
            var flowName = FilePath.GetFileNameWithoutExtension(flowPath);
            // The job path is wrapped as a shared resource path, and the name is the file name
            // without its extension.
            var itemData = new WorkflowItemDataStartWorkflowJob2 { JobFilePath = new SharedResourceFilePath(flowPath), Name = flowName };
            return new FlowDocumentItemAction("RunWorkflow2", flowName) { ItemData = itemData, NodeBounds = new NodeBoundsInfo(new NodeBounds()) };
        }
    }
}
