/*
 * Tree node for a shared action that loads its children lazily from the project archive the first
 * time Fill is called. Fill builds a temporary ObjectNode from the item metadata. It then moves
 * that node's children under this one and empties the temporary node.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Dataprep;

public class SharedActionNode : AtlSharedItemNode, ISupportsFill
{
    public readonly string FilePath;
    /// <summary>
    /// Set in the finally block, so Fill runs its body only once, even when loading fails or finds
    /// nothing.
    /// </summary>
    bool filled;
    public readonly string RelativeFilePath;

    public SharedActionNode(ISharedItemInfo info, TreeViewBaseWPF treeView)
        : base(info, treeView)
    {
        Key = info.ItemName;
        ImageKey = info.ActionTemplateName;
        FilePath = info.FilePath;
        RelativeFilePath = info.RelativeFilePath;
        ToolTip = info.FilePath;
    }

    public void Fill()
    {
        if (filled)
        {
            return;
        }

        TreeItems.Clear();
        try
        {
            // The metadata is looked up by the relative path, not the full path.
            var item = (JaldaLinContext.ProjectController?.GetArchive()
                .AtlSharedItemsProvider.GetAtlItemMeta(RelativeFilePath))!;
            if (item == null!)
            {
                return;
            }

            var node = new ObjectNode(Key, item, TreeView);
            node.FillNode();

            TreeItems.Clear();
            var items = new List<TreeViewNodeViewModel>();
            foreach (var childNode in node.TreeItems)
            {
                // Each child is reparented before it is copied, so it points to this node rather
                // than the temporary one.
                childNode.ParentNode = this;
                items.Add(childNode);
            }

            // Clearing the temporary list leaves each child held only by this node.
            node.TreeItems.Clear();
            foreach (var treeItem in items)
            {
                TreeItems.Add(treeItem);
            }
        }
        catch
        {
        }
        finally
        {
            filled = true;
        }
    }

    public SourceType GetSourceType()
    {
        return ItemInfo.SourceType;
    }
}
