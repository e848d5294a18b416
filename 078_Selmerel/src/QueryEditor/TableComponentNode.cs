/*
 * Base for the column, key and index folders, holding the table whose parts they list.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class TableComponentNode : CompositeNode
{
    public Table Table;

    public TableComponentNode(string text, Table table, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        Table = table;
    }
}
