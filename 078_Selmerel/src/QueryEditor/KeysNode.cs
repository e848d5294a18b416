/*
 * Folder node that lists a table's primary key and then its foreign keys.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class KeysNode : TableComponentNode
{
    public KeysNode(Table table, TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.Keys, table, treeView)
    {
        ImageKey = Strings.Folder;
    }

    public override void Fill(DatabaseInfo dbInfo)
    {
        TreeItems.Clear();

        // A named primary key constraint gives a single node. Without a name, each primary key
        // column gets its own node, so a key over OrderId and LineNo gives two nodes.
        if (!string.IsNullOrEmpty(Table.PrimaryKeyConstraintName))
        {
            Add(new PrimaryKeyNode(Table.PrimaryKeyConstraintName, TreeView));
        }
        else
        {
            foreach (TableColumn column in Table.PrimaryKeyColumns)
            {
                Add(new PrimaryKeyNode(column.Name, TreeView));
            }
        }

        foreach (ForeignKey foreignKey in Table.ForeignKeys)
        {
            Add(new ForeignKeyNode(foreignKey, TreeView));
        }
    }
}
