/*
 * Workflow node data with both incoming and outgoing ports hidden. Each constructor hides them
 * after the base constructor has run.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
	public class WorkflowNonControlFlowNodeData : WorkflowNodeData
	{
		/// <summary>
		/// Category stays WorkflowNode, as set by the base constructor.
		/// </summary>
		public WorkflowNonControlFlowNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name, view, workflowMaps)
		{
			ShowOutgoingPorts = false;
			ShowIncomingPorts = false;
		}
		public WorkflowNonControlFlowNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(action, view, workflowMaps)
		{
			ShowOutgoingPorts = false;
			ShowIncomingPorts = false;
		}
	}
}
