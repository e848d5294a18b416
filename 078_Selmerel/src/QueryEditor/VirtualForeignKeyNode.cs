/*
 * Foreign key node labelled by its first column pair as "foreign column (primary column)",
 * replacing the name-based label that ForeignKeyNode set.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class VirtualForeignKeyNode : ForeignKeyNode
{
    public VirtualForeignKeyNode(ForeignKey foreignKey, TreeViewBaseWPF treeView) :
        base(foreignKey, treeView)
    {
        HeaderText = foreignKey?.Columns[0].ForeignColumn + " (" + foreignKey?.Columns[0].PrimaryColumn + ")";
        ForeignKey = foreignKey;
    }
}
