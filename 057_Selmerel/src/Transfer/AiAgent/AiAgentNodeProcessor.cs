/*
 * Base for node processors. Process runs the subclass's ProcessNode between the session listeners'
 * start and end notifications. Any exception becomes an UnhandledException event instead of being
 * rethrown, and StepCompleted is raised afterwards in every case.
 */
namespace Selmerel.Transfer.AiAgent;

using Selmerel.Core;
using System;
using System.Linq;
using System.Threading.Tasks;

internal abstract class AiAgentNodeProcessor : Processor, IAiAgentNodeProcessor
{
	protected AiAgentNode Node { get; }

	protected AiProcessContext Context { get; }

	public override TraceWriter TraceWriter => Context.Job.TraceWriter;

	protected AiAgentNodeProcessor(AiProcessContext context, AiAgentNode node)
	{
		Node = node;
		Context = context;
	}

	public virtual async Task Process(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
	{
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
			// This runs even after a failure, so the chain still learns that the step has ended.
			RaiseStepCompleted();
		}
	}

	protected async Task CallProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData)
	{
		// Listeners get the node name plus the names of all nodes the session has running. If
		// ProcessNode throws, the end notification is skipped.
		await session.Listeners.OnNodeRunStart(session, Node.Name, session.RunningNodes.Select(n => n.Value.Name).ToList());
		await ProcessNode(session, previousNode, additionalData);
		await session.Listeners.OnNodeRunEnd(session, Node.Name, session.RunningNodes.Select(n => n.Value.Name).ToList());
	}

	public event Func<AiAgentNode, EventArgs, Task> StepCompleted;

	protected virtual void RaiseStepCompleted()
	{
		StepCompleted?.Invoke(Node, EventArgs.Empty);
	}

	protected virtual bool CanIssueStepCompleted(AiAgentSession session)
	{
		return true;
	}

	protected abstract Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null);
}
