/*
 * View node for a system view that loads like ViewNode but has no popup menu.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class SystemViewNode : ViewNode
{
    public SystemViewNode(TableInfo tableInfo, TreeViewBaseWPF treeView) :
        base(tableInfo, treeView)
    {
    }

    public override string PopupMenuName => string.Empty;
}
