/*
 * Runs flow-control nodes that do no real work. If the session can already issue step completion,
 * the node returns at once. Otherwise it runs its processing, hands any exception to
 * RaiseUnhandledException instead of throwing it, and then checks again whether to raise step
 * completion.
 */
using Selmerel.Core.AI;
using Selmerel.Transfer.Server.Interaction;

using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Base class for flow control node processors that don't represent real execution steps.
/// </summary>
internal abstract class AiFlowControlNodeProcessor(
    AiProcessContext context,
    AiAgentNode node) : AiAgentNodeProcessor(context, node)
{
    public override async Task Process(AiAgentSession session, AiAgentNode? previousNode, object? additionalData = null)
    {
        // When this already holds, nothing runs and no completion event is raised from here.
        if (CanIssueStepCompleted(session))
        {
            return;
        }

        try
        {
            await CallProcessNode(session, previousNode, additionalData);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            // This is checked again in finally, so completion can be raised after a normal run and
            // after a caught exception.
            if (CanIssueStepCompleted(session))
            {
                RaiseStepCompleted();
            }
        }

    }

    /// <summary>
    /// This does nothing by default, so a node with no work completes at once.
    /// </summary>
    protected override Task ProcessNode(AiAgentSession session, AiAgentNode? previousNode,
        object? additionalData = null)
    {
        return Task.CompletedTask;
    }
}
