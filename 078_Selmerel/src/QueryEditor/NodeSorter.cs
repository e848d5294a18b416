/*
 * Comparer for tree children that orders columns by their Sequence, tables by name without regard
 * to case, and any other pair by node text without regard to case.
 */
using System.Collections;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class NodeSorter : IComparer
{
    public int Compare(object x, object y)
    {
        if (x is ColumnNode columnNode1 && y is ColumnNode columnNode2)
        {
            return Comparer.Default.Compare(columnNode1.Column.Sequence, columnNode2.Column.Sequence);
        }

        if (x is TableNode tableNode1 && y is TableNode tableNode2)
        {
            return Core.JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(tableNode1.TableInfo.Name,
                tableNode2.TableInfo.Name);
        }

        // Mixed pairs, such as a column and a folder, also fall through to the text comparison.
        return Core.JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(((TreeViewNodeViewModel) x).Text, ((TreeViewNodeViewModel) y).Text);
    }
}
