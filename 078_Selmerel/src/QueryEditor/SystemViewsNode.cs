/*
 * Folder of system views that adds each view directly under itself, with no grouping by schema.
 */
using Selmerel.BaseControls;
using Selmerel.Core;


namespace Selmerel.QueryEditor;

public class SystemViewsNode : TableObjectsNode
{
    public SystemViewsNode(TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.SystemViews, TableObjectTypes.SystemView, treeView)
    {
    }

    protected override void AddNode(TableInfo tableInfo)
    {
        Add(new SystemViewNode(tableInfo, TreeView));
    }
}
