/*
 * Data for workflow logic nodes: no collapse button, never expanded, and the WorkflowOrNode
 * category.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
	public class WorkflowLogicNodeData : WorkflowNodeData
	{
		/// <summary>
		/// Runs after the WorkflowNodeData constructor, so WorkflowOrNode replaces the WorkflowNode
		/// category set there.
		/// </summary>
		public WorkflowLogicNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name, view, workflowMaps)
		{
			ShowCollapseButton = false;
			Category = "WorkflowOrNode";
		}
		public WorkflowLogicNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(action, view, workflowMaps)
		{
			ShowCollapseButton = false;
			Category = "WorkflowOrNode";
		}

		public override bool IsNodeExpanded => false;
	}
}
