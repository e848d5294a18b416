/*
 * Holds the graph of agent nodes for one AI flow and decides which node runs next. A builder fills
 * StartNode, StateNode and Nodes after construction. The constructor only picks up the test-case
 * action, which is kept outside Nodes. OnInitialize initializes every node and forwards each
 * node's and processor's exceptions and step completions to the chain. OnStepComplete then relays
 * those completions to StepCompleted subscribers until the chain is terminating. Close and
 * terminate both terminate every node before the base logic runs.
 */
namespace Selmerel.Transfer.AiAgent;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;

public class AiAgentChain : Processor
{
	public Guid Id { get; set; }

	private readonly AiProcessContext Context;

	public AiFlowDocument Document => Context.Document;

	public AiAgentNode StartNode { get; set; }

	public AiAgentNode StateNode { get; set; }

	public AiAgentNode TestCaseNode { get; set; }

	public IReadOnlyDictionary<string, AiAgentNode> Nodes { get; set; } = new Dictionary<string, AiAgentNode>();

	public AiAgentChain(AiProcessContext context)
	{
		Context = context;

		// Only the first test-case action is used; if there is none, TestCaseNode stays null.
		var action = Document.Actions.FirstOrDefault(item => item.ItemData is AiFlowItemDataTestCases);

		if (action != null)
		{
			TestCaseNode = new AiAgentNode(action, Context);
		}
	}

	/// <summary>
	/// Breadth-first search from start (StartNode by default) for the nearest user-input node. If
	/// none is reachable, it falls back to the first input node in Nodes, or returns null.
	/// </summary>
	public AiAgentNode GetInputNodeForNewMessage(AiAgentNode? start = null)
	{
		start ??= StartNode;

		if (start is null)
		{
			return null;
		}

		if (IsInput(start))
		{
			return start;
		}

		// The visited set stops cycles in the graph from looping forever, and each node is queued
		// at most once.
		var visited = new HashSet<AiAgentNode> { start };
		var queue = new Queue<AiAgentNode>();

		foreach (var child in start.OutgoingLinks)
		{
			if (child.End != null && !visited.Contains(child.End))
			{
				queue.Enqueue(child.End);
				visited.Add(child.End);
			}
		}

		while (queue.Count > 0)
		{
			var current = queue.Dequeue();

			if (IsInput(current))
			{
				return current;
			}

			foreach (var child in current.OutgoingLinks)
			{
				if (child.End != null && !visited.Contains(child.End))
				{
					queue.Enqueue(child.End);
					visited.Add(child.End);
				}
			}
		}

		var inputNode = Nodes.Values.FirstOrDefault(IsInput);

		return inputNode;

		static bool IsInput(AiAgentNode node)
		{
			return node.ItemData is AiFlowItemDataUserInput;
		}
	}

	public IEnumerable<AiAgentNode> GetSuccessors(AiAgentNode node, AiAgentContext context)
	{
		// A state node always loops back to the start node.
		if (node.ItemData is AiFlowItemDataState)
			return [StartNode];

		// Without a successor-providing processor, every outgoing link is followed, whatever its
		// Condition.
		if (node.Processor is not IProvidesSuccessors processor)
			return node.OutgoingLinks.Select(item => item.End);

		var outgoingNodeNames = processor.GetSuccessors(context);

		// Every name the processor returns must be a key of Nodes, otherwise the dictionary lookup
		// throws.
		return outgoingNodeNames.Select(item => Nodes[item]);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		SetEventHandlers();

		foreach (var node in Nodes.Values)
		{
			node.Initialize();

			node.Processor.UnhandledException += (_, args) => RaiseUnhandledException(args);
			node.Processor.StepCompleted += async (_, _) => await OnStepComplete(node);

			node.Initialize();
		}
	}

	protected override void OnClose()
	{
		Nodes.Values.ForEach(item =>
		{
			item.Terminate();
		});

		base.OnClose();
	}

	protected override void OnTerminate()
	{
		Nodes.Values.ForEach(item =>
		{
			item.Terminate();
		});

		base.OnTerminate();
	}

	public event Func<AiAgentNode, EventArgs, Task> StepCompleted;

	public async Task OnStepComplete(AiAgentNode node)
	{
		// don't accept new completed notifications after termination
		if (StepCompleted == null || IsTerminating)
		{
			return;
		}

		await StepCompleted(node, EventArgs.Empty);
	}

	public DynamicDataObject BuildAgentState(UserInfo userInfo)
	{
		var stateBuilder = new AiAgentStateBuilder(Context, userInfo);
		var dataLayout = stateBuilder.BuildStateLayout();

		return new DynamicDataObject(dataLayout);
	}

	public void SetEventHandlers()
	{
		Nodes.Values.ForEach(node =>
		{
			node.UnhandledException += (_, args) => RaiseUnhandledException(args);
		});
	}
}
