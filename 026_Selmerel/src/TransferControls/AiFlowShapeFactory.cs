/*
 * Builds the diagram node for an AI flow, either from a toolbox template or from an item already
 * in a document. Each overload checks the most specific kinds first and falls back to a plain AI
 * node, and the result is handed back to the base factory.
 */
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Ai;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls;

internal class AiFlowShapeFactory : FlowNodeShapeFactory
{
    public AiFlowShapeFactory(DiagramViewFlowBaseWpf view)
        : base(view)
	{
	}

    /// <summary>
    /// The order of checks matters. Start and end templates are matched before the multiple-links
    /// interface, then annotations are matched by template type, and anything left becomes an
    /// AiNodeData.
    /// </summary>
    protected override BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
    {
        if (taskTemplate is AiFlowTemplateStart or AiFlowTemplateEnd)
        {
            return new AiStartEndNodeData(taskTemplate, name, View);
        }

        if (taskTemplate is IAiFlowTemplateWithMultipleLinks)
        {
            return new AiMultipleLinksNodeData(taskTemplate, name, View);
        }

        if (taskTemplate.TemplateType == FlowActionTemplateType.Annotation)
        {
            return new AnnotationNodeData(taskTemplate, name, View);
        }
        return new AiNodeData(taskTemplate, name, View);
    }

    /// <summary>
    /// Chooses the node by the item's data, not by its template, and has no annotation branch. An
    /// item that is neither start/end nor IHasMultipleLinks gets a plain AiNodeData.
    /// </summary>
    protected override BaseNodeData CreateShape(FlowDocumentItemAction task)
    {
        AiNodeData Shape = null;
        var itemData = task.ItemData;
        if (itemData is AiFlowItemDataStart or AiFlowItemDataEnd)
        {
            Shape = new AiStartEndNodeData(task, View);
        }

        else if (task.ItemData is IHasMultipleLinks)
        {
            Shape = new AiMultipleLinksNodeData(task, View);
        }
        else
        {
            Shape = new AiNodeData(task, View);
        }

        var template = task.ActionTemplate;
        return Shape;
    }
}
