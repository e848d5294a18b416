/*
 * Data for workflow decision nodes. It uses the WorkflowDecisionNode category and never reports
 * itself as expanded.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Windows;
using Northwoods.GoXam.Tool;
using System.Data.Common;

namespace Selmerel.TransferFlowUI
{
	public class WorkflowDecisionNodeData : WorkflowNodeData
	{
		/// <summary>
		/// The base constructor first sets Category to WorkflowNode; this assignment runs after it
		/// and replaces it with WorkflowDecisionNode.
		/// </summary>
		public WorkflowDecisionNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name, view, workflowMaps)
		{
			Category = "WorkflowDecisionNode";
		}
		public WorkflowDecisionNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(action, view, workflowMaps)
		{
			Category = "WorkflowDecisionNode";
		}

		public override bool IsNodeExpanded => false;

	}
}
