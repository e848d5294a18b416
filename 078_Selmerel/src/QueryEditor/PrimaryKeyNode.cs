/*
 * Node for a primary key, named by its constraint or by one key column.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class PrimaryKeyNode : KeyNode
{
    public string ConstraintName;

    public PrimaryKeyNode(string constraintName, TreeViewBaseWPF treeView) : base(constraintName,
        treeView)
    {
        ConstraintName = constraintName;
    }

    public override string PopupMenuName => "PrimaryKeyNodeMenu";

    /// <summary>
    /// Resolves a table through the tree only while a PrimaryKeyNode is selected, and the selected
    /// node may differ from this one; otherwise it returns null.
    /// </summary>
    public Table GetTable() => TreeView.SelectedNode is PrimaryKeyNode
        ? ((DbBrowserControlTreeWPF) TreeView).GetTableForNode(TreeView.SelectedNode)
        : null;
}
