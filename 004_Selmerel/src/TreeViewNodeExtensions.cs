/*
 * Collects every node whose DisplayName matches a name, ignoring case, and can descend recursively
 * through each node's Nodes; results come in depth-first pre-order, with a parent before its
 * matching children.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;

public static class TreeViewNodeExtensions
{
    public static List<TreeViewNode> Find(this IReadOnlyList<TreeViewNode> nodes, string name, bool searchAllChildren)
    {
        var list = new List<TreeViewNode>();
        foreach (var node in nodes)
        {
            if (node.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                list.Add(node);
            }

            if (searchAllChildren)
            {
                list.AddRange(Find(node.Nodes, name, true));
            }
        }
        return list;
    }
}
