/*
 * Tree node for a dataset, shown with the database image and keyed by its text; Populate adds one
 * layout child node for each name in the list.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.Dataprep;

public class AtlDatasetNode : AtlSharedItemNode
{
    public AtlDatasetNode(string text, TreeViewBaseWPF treeView)
        : base(text, treeView)
    {
        ImageKey = Localizable.Strings.Database;
        Key = text;
    }

    public void Populate(List<string> layouts)
    {
        // Children are appended to any already present, and the list must not be null.
        foreach (var layout in layouts)
        {
            Add(new LayoutNode(layout, TreeView));
        }
    }
}
