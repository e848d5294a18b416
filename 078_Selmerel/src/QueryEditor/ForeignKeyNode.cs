/*
 * Node for one foreign key, labelled with the key name and the referenced table's full name in
 * parentheses. It keeps the key object and supplies its own popup menu name.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class ForeignKeyNode : KeyNode
{
    public ForeignKey ForeignKey;

    public ForeignKeyNode(ForeignKey foreignKey, TreeViewBaseWPF treeView) :
        base(foreignKey.Name, treeView)
    {
        ImageKey = Localization.Localizable.Strings.FK;
        HeaderText = foreignKey.Name + " (" + foreignKey.ReferencedTable.FullName + ")";
        ForeignKey = foreignKey;
    }

    public override string PopupMenuName => "ForeignKeyNodeMenu";
}
