/*
 * Builds the node shapes for a dataflow diagram view, either from an action template and a name or
 * from an existing flow document action, and gives each new shape the view passed to the
 * constructor.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class DataflowShapeFactory : FlowNodeShapeFactory
	{
		public DataflowShapeFactory(DiagramViewFlowBaseWpf view)
		: base(view)
		{
		}

		protected override TransferFlowUI.BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
		{
			TransferFlowUI.BaseNodeData shape;

			// Annotation templates get an annotation shape, and every other template gets a
			// dataflow node shape, whether or not it has mapping groups.
			if (taskTemplate.TemplateType == FlowActionTemplateType.Annotation)
				shape = new TransferFlowUI.AnnotationNodeData(taskTemplate, name, View);
			else if (taskTemplate.HasMappingGroups)
				shape = new TransferFlowUI.DataflowNodeData(taskTemplate, name, View);
			else
				shape = new TransferFlowUI.DataflowNodeData(taskTemplate, name, View);

			return shape;
		}

		protected override TransferFlowUI.BaseNodeData CreateShape(FlowDocumentItemAction action)
		{
			return new TransferFlowUI.DataflowNodeData(action, View);
		}
	}
}
