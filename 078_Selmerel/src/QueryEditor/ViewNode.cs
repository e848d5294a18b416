/*
 * Table node for a view that loads through LoadView and lists only columns and indexes, with no
 * keys folder. A failed load keeps the existing children.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class ViewNode : TableNode
{
    public ViewNode(TableInfo tableInfo, TreeViewBaseWPF treeView) :
        base(tableInfo, treeView)
    {
    }

    public override string PopupMenuName => "ViewNodeMenu";

    public override void Fill(DatabaseInfo dbInfo)
    {
        LoadView(dbInfo, TableInfo);
        if (_Table == null) return;
        TreeItems.Clear();
        Add(new ColumnsNode(Table, TreeView));
        Add(new IndexesNode(Table, TreeView));
    }
}
