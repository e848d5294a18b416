/*
 * Turns the flow document's actions and links into an AiAgentChain. Each AI action except test
 * cases becomes a node keyed by name, and each link is added to the link lists of both its
 * endpoints. The start and state nodes are then picked from nodes that have no incoming links.
 */
namespace Selmerel.Transfer.AiAgent;

using System;
using System.Linq;

internal class AiAgentChainBuilder(AiProcessContext context)
{
	private readonly AiProcessContext Context = context;

	private AiFlowDocument Document => Context.Document;

	public AiAgentChain BuildChain()
	{
		var chain = new AiAgentChain(Context);
		var links = Document.Links;

		// ToDictionary throws if two actions share a name.
		var nodes = Document.Actions
			.Where(item => item.ItemData is not AiFlowItemDataTestCases && item.ItemData is AiFlowItemData)
			.Select(action => new AiAgentNode(action, Context))
			.ToDictionary(item => item.Name, item => item);
		
		links.ForEach(obj =>
		{
			// A link that names an unknown or filtered-out action aborts the whole build.
			if (!nodes.TryGetValue(obj.Start, out var startNode))
			{
				throw new InvalidOperationException($"Node {obj.Start} not found.");
			}

			if (!nodes.TryGetValue(obj.End, out var endNode))
			{
				throw new InvalidOperationException($"Node {obj.End} not found.");
			}
			
			var myLink = new AiAgentLink
			{
				Start = startNode,
				End = endNode,
				Condition = obj.Condition,
				IncomingLink = obj.IncomingLink
			};

			startNode.OutgoingLinks.Add(myLink);
			endNode.IncomingLinks.Add(myLink);
		});

		var startItem = nodes.Values.FirstOrDefault(node => node.IncomingLinks.Count == 0 && node.ItemData is AiFlowItemDataStart);
		if (startItem is null)
		{
			throw new InvalidOperationException("Start node not found.");
		}

		chain.StartNode = startItem;
		// StateNode is optional and stays null when no such node exists.
		chain.StateNode = nodes.Values.FirstOrDefault(node => node.IncomingLinks.Count == 0 && node.ItemData is AiFlowItemDataState);
		chain.Nodes = nodes;
		return chain;
	}
}
