/*
 * Base class for lineage commands. It puts them in the Lineage category, exposes the current
 * diagram view and its document as lineage types, and finds an open lineage document window.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls;

internal abstract class LineageCommandBase : DiagramCommandBase
{
    public LineageCommandBase () => Category = "Lineage";

    protected bool Check { get; set; }

    protected object GetOpenLineageWindow ()
    {
        // Returns the first lineage window among the dock manager's document windows, or null when
        // none is open.
        foreach (IDocumentWindowContentControl control in Selmerel.IDE.IdeManager.Instance.DockManagerDocumentWindows)
        {
            if (control is DocumentWindowLineageWpf)
            {
                return control as DocumentWindowLineageWpf;
            }
        }

        return null;
    }

    public DiagramViewLineageWpf LineageView
    {
        get { return DiagramView as DiagramViewLineageWpf; }

        // Assigning does not store the value; it only calls the OnLineageViewSet hook, and the
        // getter keeps reading DiagramView.
        set { OnLineageViewSet(); }
    }

    /// <summary>
    /// Null when there is no lineage view or when its document is not a DiagramDocumentLineage.
    /// </summary>
    public DiagramDocumentLineage LineageDocument => LineageView?.DiagramDocument as DiagramDocumentLineage;

    public override bool Enabled
    {
        get
        {
            return base.Enabled && LineageView != null;
        }
    }

    protected virtual void OnLineageViewSet () { }
}
