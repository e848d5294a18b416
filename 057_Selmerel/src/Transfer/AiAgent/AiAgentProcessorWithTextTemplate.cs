/*
 * A node processor that first resolves the node's text template against the session, then passes
 * the result to ProcessPrompt. ProcessPrompt does nothing unless a subclass overrides it.
 */
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

internal abstract class AiAgentProcessorWithTextTemplate : AiAgentNodeProcessor
{
	protected AiAgentProcessorWithTextTemplate(AiProcessContext context, AiAgentNode node) : base(context, node)
	{
	}

	protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
	{
		var resolved = await BuildText(session);

		await ProcessPrompt(session, resolved);
	}

	private async Task<AiTemplate> BuildText(AiAgentSession session)
	{
		// Resolution is handed to AiTemplateTextBuilder for this node.
		var builder = new AiTemplateTextBuilder(Node);

		var resolved = await builder.ResolveTemplate(session);

		return resolved;
	}

	protected virtual Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
	{
		return Task.CompletedTask;
	}
}
