/*
 * Saves and restores a diagram view's visual settings through FlowDiagramView records attached to
 * a FlowDocument. Those settings are document bounds, scale, scroll position, orthogonal links and
 * action messages. The single-view Save creates a fresh record and makes it the document's
 * VisualInfo. The array overloads instead match existing entries in the document's Views to views
 * by Name, then update or apply them in place. Subclasses override CreateDiagramInfo,
 * StoreProperties and RestoreProperties to carry extra fields.
 */
using System.Windows;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowDiagramPersister
{
    public virtual void Save(FlowDocument flowDocument, DiagramViewBaseWPF view)
    {
        var diagramInfo = CreateDiagramInfo();

        StoreProperties(view, diagramInfo);
        SetInfo(flowDocument, diagramInfo);
    }

    public virtual void Save(FlowDocument flowDocument, DiagramViewBaseWPF[] views)
    {
        // Only views that already have a record in the document are saved; a view with no matching
        // name is ignored, and no record is added for it.
        foreach (FlowDiagramView dataflowInfo in flowDocument.Views)
        {
            var view = GetView(views, dataflowInfo.Name);

            if (view != null)
            {
                StoreProperties(view, dataflowInfo);
            }
        }
    }

    /// <summary>
    /// A linear search that skips null entries and returns the first view whose Name matches, or
    /// null.
    /// </summary>
    private DiagramViewBaseWPF? GetView(DiagramViewBaseWPF[] views, string name)
    {
        foreach (DiagramViewBaseWPF view in views)
        {
            if (view != null && view.Name == name)
            {
                return view;
            }
        }

        return null;
    }

    public virtual FlowDiagramView CreateDiagramInfo()
    {
        return new FlowDiagramView();
    }

    public virtual void StoreProperties(DiagramViewBaseWPF view, FlowDiagramView dataflowInfo)
    {
        var bounds = view.DiagramDocument.ComputeBounds();
        // The bounds come from the diagram document's computed extent, and RestoreProperties
        // stores them without applying them back.
        dataflowInfo.DocumentBounds = ((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        dataflowInfo.DocumentScale = view.DocScale;
        dataflowInfo.DocumentPosition = (view.DocPosition.X, view.DocPosition.Y);
        // These casts assume the view is a DiagramViewFlowBaseWpf; any other view type throws
        // InvalidCastException.
        dataflowInfo.UseOrthogonalLinks = ((DiagramViewFlowBaseWpf)view).UseOrthogonalLinks;
        dataflowInfo.UseMessages = ((DiagramViewFlowBaseWpf)view).ShowActionMessages;
    }

    private void SetInfo(FlowDocument flowDocument, FlowDiagramView diagramPositionInfo)
    {
        if (flowDocument == null) return;

        flowDocument.VisualInfo = diagramPositionInfo;
    }

    public void Restore(FlowDocument workflow, DiagramViewFlowBaseWpf view)
    {
        var diagramInfo = GetInfo(workflow);

        // A document with no VisualInfo leaves the view untouched.
        if (diagramInfo == null) return;

        RestoreProperties(view, diagramInfo);
    }

    public void Restore(FlowDocument flow, DiagramViewBaseWPF[] views)
    {
        foreach (FlowDiagramView diagramInfo in flow.Views)
        {
            var view = GetView(views, diagramInfo.Name);

            if (view != null)
            {
                RestoreProperties((DiagramViewFlowBaseWpf)view, diagramInfo);
            }
        }
    }

    protected virtual void RestoreProperties(DiagramViewFlowBaseWpf view, FlowDiagramView diagramInfo)
    {
        view.DocScale = diagramInfo.DocumentScale;
        view.DocPosition = new Point(diagramInfo.DocumentPosition.Item1, diagramInfo.DocumentPosition.Item2);
        view.UseOrthogonalLinks = diagramInfo.UseOrthogonalLinks;
        view.ShowActionMessages = diagramInfo.UseMessages;
    }

    public FlowDiagramView GetInfo(FlowDocument workflow)
    {
        return workflow.VisualInfo;
    }
}
