/*
 * Contract for a diagram's contents. It covers listing objects and actions, adding and removing
 * them, stored and computed bounds, lookup by node name, and refresh, colour and modifiable-state
 * controls.
 */
using QuaneniaSoftware.Collections.Generic;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Windows;

namespace Selmerel.WindowsControls
{
    public interface IDiagramDocument
    {
        Rect Bounds { get; set; }
        IDiagramView DefaultView { get; set; }

        IEnumerable<IDiagramObject> GetObjects();

        IEnumerable<FlowDocumentItemAction> GetActions();

        bool Remove(IDiagramObject diagramObject);
        void Add(IDiagramObject diagramObject);

        Rect ComputeBounds();

        void Clear();
        void RefreshDiagram(bool needsLayoutRefresh = false);
        IDiagramObject FindNode(string nodeName);

        void SetModifiable(bool v);
        void InvalidateViews();
        void SetDiagramColor();
    }
}
