/*
 * Key folder that builds primary key nodes from columns flagged as primary key, ignoring any
 * constraint name. It shows foreign keys as VirtualForeignKeyNode entries labelled by their column
 * pair.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class VirtualKeysNode : KeysNode
{
    public VirtualKeysNode(Table table, TreeViewBaseWPF treeView) :
        base(table, treeView)
    {
    }

    public override void Fill(DatabaseInfo dbInfo)
    {
        TreeItems.Clear();

        foreach (var column in Table.Columns.Where(col => col.IsPrimaryKey))
        {
            Add(new PrimaryKeyNode(column.Name, TreeView));
        }

        foreach (ForeignKey foreignKey in Table.ForeignKeys)
        {
            Add(new VirtualForeignKeyNode(foreignKey, TreeView));
        }
    }
}
