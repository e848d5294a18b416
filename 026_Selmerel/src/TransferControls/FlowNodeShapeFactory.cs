/*
 * An abstract factory for diagram node shapes. Subclasses build the BaseNodeData, and both Create
 * overloads then run the shared Init, which attaches a renderer, the view's diagram document and
 * the template decoration. Init falls back to TreeRenderer.DefaultRenderer when the template
 * supplies none.
 */
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;


internal abstract class FlowNodeShapeFactory
{
    protected abstract BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name);
    protected abstract BaseNodeData CreateShape(FlowDocumentItemAction action);

    public FlowNodeShapeFactory(DiagramViewFlowBaseWpf view)
    {
        View = view;
    }

    public BaseNodeData Create(IFlowActionTemplate taskTemplate, string name, bool isSharedItem = false)
    {
        var shape = CreateShape(taskTemplate, name);

        Init(shape, taskTemplate, name, isSharedItem);

        return shape;
    }

    public BaseNodeData Create(FlowDocumentItemAction action, bool isSharedItem = false)
    {
        var taskTemplate = action.ActionTemplate;
        var shape = CreateShape(action);
            
        Init(shape, taskTemplate, action.Name, isSharedItem);

        return shape;
    }

    protected virtual void Init(BaseNodeData shape, IFlowActionTemplate taskTemplate, string name, bool isSharedItem = false)
    {
        if (!View.Dispatcher.CheckAccess())
        {
            // Init re-enters itself synchronously on the view's UI thread, so the calling thread
            // blocks until setup finishes.
            View.Dispatcher.Invoke(() => Init(shape, taskTemplate, name, isSharedItem));
            return;
        }

        var renderer = taskTemplate.GetRenderer(shape.Item.ItemData);
        if (renderer == null)
        {
            renderer = TreeRenderer.DefaultRenderer;
        }
        renderer.Context = new DiagramRendererContext { View = View };

        shape.TreeRenderer = renderer;
        
        shape.Document = View.DiagramDocument;
            
        // Decorate runs only after the renderer and document are assigned, and shape.Init runs
        // last.
        shape.Decorate(taskTemplate, shape.Item.TemplateType);

        shape.Init();
    }

    public DiagramViewFlowBaseWpf View { get; }
}
