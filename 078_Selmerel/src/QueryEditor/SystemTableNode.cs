/*
 * Table node for a system table that loads like TableNode but has no popup menu.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class SystemTableNode : TableNode
{
    public SystemTableNode(TableInfo tableInfo, TreeViewBaseWPF treeView) : base(tableInfo, treeView)
    {
    }

    public override string PopupMenuName => string.Empty;
}
