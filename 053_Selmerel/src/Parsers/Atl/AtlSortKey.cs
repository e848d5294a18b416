/*
 * Pairs a column with a sort direction, ascending unless one is given. The copy constructor takes
 * over both values from another key, and visiting passes only to the column.
 */
using Selmerel.Core;

namespace Selmerel.Parsers.Atl
{
    public class AtlSortKey : AtlBase
    {
        public AtlColumn Column { get; }
        public SortOrder SortOrder { get; }

        public AtlSortKey(AtlColumn column, SortOrder sortOrder = SortOrder.Ascending)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public AtlSortKey(AtlSortKey key)
        {
            Column = key.Column;
            SortOrder = key.SortOrder;
        }

        public override void Accept(AtlVisitor visitor)
        {
            Column.Accept(visitor);
        }
    }

}
