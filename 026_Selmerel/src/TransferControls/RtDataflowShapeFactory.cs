/*
 * A shape factory for runtime dataflow diagrams. Annotation templates get annotation nodes. Every
 * other template, and every existing action, becomes an API node bound to the view.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferControls
{
    internal class RtDataflowShapeFactory : FlowNodeShapeFactory
    {
        public RtDataflowShapeFactory(DiagramViewFlowBaseWpf view) : base(view)
        {

        }

        protected override TransferFlowUI.BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
        {
            switch (taskTemplate.TemplateType)
            {
                case FlowActionTemplateType.Annotation:
                    return new TransferFlowUI.AnnotationNodeData(taskTemplate, name, View);
            }

            if (taskTemplate.HasMappingGroups)
            {
                return new TransferFlowUI.ApiNodeData(taskTemplate, name, View);
            }

            return new TransferFlowUI.ApiNodeData(taskTemplate, name, View);
        }

        protected override TransferFlowUI.BaseNodeData CreateShape(FlowDocumentItemAction action)
        {
            // Existing actions are always drawn as API nodes, whatever their template type.
            return new TransferFlowUI.ApiNodeData(action, View);
        }
    }
}
