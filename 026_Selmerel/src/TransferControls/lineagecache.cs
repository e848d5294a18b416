/*
 * A cache of lineage graphs keyed by path, held in a Dictionary. RetrieveGraph returns null for a
 * key that is not present, and StoreGraph replaces any graph already stored under the same key.
 */
using Selmerel.Transfer;
using System.Collections.Generic;


namespace Selmerel.TransferControls
{
    internal class LineageCache
    {
        public Dictionary<string, LineageGraph> Items
        {
            get { return _Items; }
        }

        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// A missing path gives null instead of an exception, so callers must check for null.
        /// </summary>
        public LineageGraph RetrieveGraph(string graphPath)
        {
            return Items.ContainsKey(graphPath) ? Items[graphPath] : null;
        }

        public void StoreGraph(string graphPath, LineageGraph graph)
        {
            Items[graphPath] = graph;
        }

        private readonly Dictionary<string, LineageGraph> _Items = new Dictionary<string, LineageGraph>();
    }
}
