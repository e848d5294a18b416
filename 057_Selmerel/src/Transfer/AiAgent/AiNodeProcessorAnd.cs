/*
 * Join node that records which predecessors have reached it and allows step completion only when
 * that count equals its number of incoming links.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

internal class AiNodeProcessorAnd : AiFlowControlNodeProcessor
{
    private readonly ConcurrentDictionary<string, string> _CompletedNodes = new ConcurrentDictionary<string, string>();

    public AiNodeProcessorAnd(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
    }

    protected override Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object? additionalData = null)
    {
        if (previousNode is not null)
        {
            // A predecessor arriving a second time starts a new round. For example, with links
            // from A and B, the sequence A, A leaves only {A}, and a following B makes the count
            // 2, which completes the step.
            if (!_CompletedNodes.TryAdd(previousNode.Name, previousNode.Name))
            {
                // in case we received a new message, clear the internal state
                _CompletedNodes.Clear();
                _CompletedNodes.TryAdd(previousNode.Name, previousNode.Name);
            }
        }

        return Task.CompletedTask;
    }

    protected override bool CanIssueStepCompleted(AiAgentSession session)
    {
        // The set is not cleared after completion, so the next round begins only when a repeated
        // arrival triggers the clear.
        return _CompletedNodes.Count == Node.IncomingLinks.Count;
    }
}
