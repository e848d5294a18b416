/*
 * Defines a diagram document that wraps and observes a flow document. It finds nodes, links and
 * map links from their flow items, and it offers undo and redo, alignment and centering. It also
 * carries flags that suspend flow-document updates or mark a paste in progress.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferControls;

public interface IDiagramFlowDocument : IDiagramDocument, IContainsFlowDocument, IDocumentObserver, IDisposable
{
    /// <summary>
    /// The default implementation filters GetObjects down to IFlowNode and is re-evaluated on every
    /// enumeration.
    /// </summary>
    public IEnumerable<IFlowNode> Tasks => GetObjects().OfType<IFlowNode>();
    event EventHandler<EventArgs> FlowDocumentReplaced;

    bool IsObserving { get; set; }
    bool OrthogonallinksDefault { get; set; }
    bool ShowMessagesDefault { get; set; }
    bool SuspendFlowDocumentUpdates { get; set; }
    bool Pasting { get; set; }

    void CenterDiagram(IDiagramNode node);
    IFlowNode FindFlowNode(string actionName);
    IFlowNode FindFlowNode(FlowDocumentItemAction action);
    IFlowLink FindLink(FlowDocumentItemLink link);
    IMapLink FindMapLink(FlowDocumentItemMap map);
    void RaiseActionChanged(FlowDocumentItemAction action);
    FlowDocumentTransaction RaiseBoundsChanged(List<IFlowNode> changedNodeList, string name = null);
    void Redo();
    void StoreNodeBoundsForAllNodes(List<IFlowNode> flowNodes);
    void Undo();
    void Align(IFlowNode[] selectedNodes, NodeSide side);
}
