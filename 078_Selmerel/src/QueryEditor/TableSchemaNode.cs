/*
 * Schema grouping node under the table folders, with its own popup menu name.
 */
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor;

public class TableSchemaNode : CompositeNode
{
    private const string TableSchemaNodeMenu = "DboCommandMenu";

    public TableSchemaNode(string schema, TreeViewBaseWPF treeView) : base(schema, treeView)
    {
    }

    public override string PopupMenuName => TableSchemaNodeMenu;
}
