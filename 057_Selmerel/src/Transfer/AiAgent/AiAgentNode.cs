/*
 * Wraps one flow document action as a named node in the agent graph and holds its links in both
 * directions. Its processor is created from the item data only during initialization, and it
 * forwards the processor's unhandled exceptions to the node. Terminating the node terminates that
 * processor first.
 */
namespace Selmerel.Transfer.AiAgent;

using Selmerel.Core;

public class AiAgentNode : Processor, INamed
{
	public FlowDocumentItemAction Action { get; set; }

	private AiProcessContext Context { get; }

	/// <summary>
	/// The cast throws if the action's item data is not AiFlowItemData.
	/// </summary>
	public AiFlowItemData ItemData => (AiFlowItemData)Action.ItemData;

	public AiAgentLinkList IncomingLinks { get; set; } = [];

	public AiAgentLinkList OutgoingLinks { get; set; } = [];

	public AiAgentNode PreviousNode { get; set; }

	public IAiAgentNodeProcessor Processor { get; set; }

	public string PythonCode => (ItemData as IHasPythonCode)?.PythonCode;

	public AiAgentNode(FlowDocumentItemAction action, AiProcessContext context)
	{
		Action = action;
		Name = action.Name;
		Context = context;
	}

	public override TraceWriter TraceWriter => Context.Job.TraceWriter;

	protected override void OnInitialize()
	{
		base.OnInitialize();

		Processor = ItemData.CreateProcessor(Context, Name);
		
		Processor.UnhandledException += (_, args) => RaiseUnhandledException(args);

		Processor.Initialize();
	}
	
	public bool IsEndNode => ItemData is AiFlowItemDataEnd;

	public bool IsInputNode => ItemData is AiFlowItemDataUserInput;

	protected override void OnTerminate()
	{
		// Processor is null if the node was never initialized.
		Processor?.Terminate();

		base.OnTerminate();
	}
}
