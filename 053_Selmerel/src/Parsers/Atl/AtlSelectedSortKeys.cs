/*
 * Holds an ordered list of sort keys and passes a visitor to each key in list order.
 */
using System.Collections.Generic;

namespace Selmerel.Parsers.Atl
{
    public class AtlSelectedSortKeys : AtlBase
    {
        public List<AtlSortKey> Nodes { get; } = new List<AtlSortKey>();

        public override void Accept(AtlVisitor visitor)
        {
            Nodes.ForEach(sortKey => sortKey.Accept(visitor));
        }
    }
}
