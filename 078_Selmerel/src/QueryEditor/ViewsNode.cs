/*
 * Folder of views that adds one ViewNode for each view directly under itself, with no grouping by
 * schema.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class ViewsNode : TableObjectsNode
{
    public ViewsNode(TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.Views, TableObjectTypes.View, treeView)
    {
        TableObjectTpes = TableObjectTypes.View;
    }

    protected override void AddNode(TableInfo tableInfo)
    {
        Add(new ViewNode(tableInfo, TreeView));
    }
}
