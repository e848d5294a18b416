/*
 * Node for one index that keeps the index object and shows the index name with the index icon and
 * its own popup menu name.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor;

public class IndexNode : BaseNode
{
    public Index IndexObject;

    public IndexNode(Index index, TreeViewBaseWPF treeView) :
        base(index.Name, treeView)
    {
        IndexObject = index;
        ImageKey = Strings.Index;
    }

    public override string PopupMenuName => "IndexNodeMenu";
}
