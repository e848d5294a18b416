/*
 * Base tree node for shared items; the info-based constructor takes the display name from the item
 * info and keeps the info for subclasses.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.Dataprep;

public class AtlSharedItemNode : TreeViewNodeViewModel
{
    protected AtlSharedItemNode(string name, TreeViewBaseWPF treeView)
        : base(name, treeView) { }

    protected AtlSharedItemNode(ISharedItemInfo info, TreeViewBaseWPF treeView)
        : base(info.ItemName, treeView)
    {
        ItemInfo = info;
    }

    /// <summary>
    /// Stays null when the name-only constructor is used.
    /// </summary>
    protected ISharedItemInfo ItemInfo { get; set; }
}
