/*
 * Holds a table's columns, can reorder them by their Sequence value, and can build and append a
 * new column from a name and a data type.
 */
using System.Collections;

namespace Selmerel.Core;

[Serializable]
public class ColumnList : NamedObjectList<TableColumn>
{
    public ColumnList() : base(false)
    {
    }

    public void SortOnSequence()
    {
        // Sorts in ascending Sequence order; every item must implement IColumn, or the comparer's
        // cast throws.
        InnerList.Sort(new SequenceComparer());
    }

    public TableColumn Add(string name, DataType dataType)
    {
        var result = new TableColumn
        {
            Name = name,
            DataType = dataType
        };

        Add(result);
        return result;
    }

    private class SequenceComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            IColumn first = (IColumn)x;
            IColumn second = (IColumn)y;

            return first.Sequence.CompareTo(second.Sequence);
        }
    }

}
