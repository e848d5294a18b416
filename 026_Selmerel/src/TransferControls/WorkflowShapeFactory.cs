/*
 * Chooses which node data class represents a workflow action on the diagram, either from a
 * template when a new action is placed or from an existing document action. The checks run in
 * order, and the first match decides the class.
 */
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
	internal class WorkflowShapeFactory : FlowNodeShapeFactory
	{
		public WorkflowShapeFactory(DiagramViewFlowBaseWpf view)
			: base(view)
		{
		}

		protected override BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
		{
			BaseNodeData result;
			// Type checks on the template come before the TemplateType tests, so decision and
			// explicit-or templates get their own node class whatever their TemplateType.
			if (taskTemplate is WorkflowActionTemplateDecision)
			{
				result = new WorkflowDecisionNodeData(taskTemplate, name, View);
			}
			else if (taskTemplate is WorkflowActionTemplateExplicitOr)
			{
				result = new WorkflowLogicNodeData(taskTemplate, name, View);
			}
			else if (taskTemplate.TemplateType == FlowActionTemplateType.Annotation)
			{
				result = new AnnotationNodeData(taskTemplate, name, View);
			}
			else if (taskTemplate.TemplateType != FlowActionTemplateType.ControlFlow)
			{
				result = new WorkflowNonControlFlowNodeData(taskTemplate, name, View);
			}
			else
			{
				BaseNodeData baseNodeData = new WorkflowNodeData(taskTemplate, name, View);
				result = baseNodeData;
			}
			return result;
		}

		protected override BaseNodeData CreateShape(FlowDocumentItemAction task)
		{
			WorkflowNodeData workflowNodeData = null;
			IFlowActionTemplate actionTemplate = task.ActionTemplate;
			// This overload has no explicit-or or annotation branch, so such actions fall to the
			// TemplateType test and get one of the workflow node classes.
			if (actionTemplate is WorkflowActionTemplateDecision)
			{
				workflowNodeData = new WorkflowDecisionNodeData(task, View);
			}
			else if (actionTemplate.TemplateType != FlowActionTemplateType.ControlFlow)
			{
				workflowNodeData = new WorkflowNonControlFlowNodeData(task, View);
			}
			else
			{
				WorkflowNodeData workflowNodeData2 = new WorkflowNodeData(task, View);
				workflowNodeData = workflowNodeData2;
			}
			return workflowNodeData;
		}
	}
}
