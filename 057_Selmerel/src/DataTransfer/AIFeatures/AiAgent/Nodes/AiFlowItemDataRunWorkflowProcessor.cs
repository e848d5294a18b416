/*
 * Runs a workflow node through the shared AiRunFlowProcessor logic, supplying the wrapped
 * start-workflow job of its item.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

internal class AiFlowItemDataRunWorkflowProcessor : AiRunFlowProcessor
{
    public AiFlowItemDataRunWorkflowProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
        
    }

    /// <summary>
    /// The cast throws if the node's item data is not an AiFlowItemDataRunWorkflow.
    /// </summary>
    protected override WorkflowItemDataStartJobBase ItemData => ((AiFlowItemDataRunWorkflow)Node.ItemData).WorkflowItemDataStartWorkflowJob;
}
