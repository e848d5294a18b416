/*
 * Contract for the set of selected diagram objects. It supports enumeration and membership edits,
 * and exposes the count, the first and primary items, and the underlying diagram component.
 */
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
    public interface IDiagramSelection : IEnumerable<IDiagramObject>
    {
        /// <summary>
        ///     Returns the primary selected item.
        /// </summary>
        IDiagramObject Primary { get; }

        void Clear();
        IEnumerable<IDiagramObject> GetObjects();
        void Select(IDiagramObject obj);
        bool Contains(IDiagramObject obj);
        void Remove(IDiagramObject obj);
        void Add(IDiagramObject obj);
        int Count { get; }
        IDiagramObject First { get; }
        object DiagramComponent { get; }
    }
}
