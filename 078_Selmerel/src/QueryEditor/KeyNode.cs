/*
 * Base for key nodes that sets the primary key icon, which ForeignKeyNode replaces with its own.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class KeyNode : BaseNode
{
    public KeyNode(string text, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        ImageKey = Strings.PK;
    }
}
