/*
 * Saves and restores which TreeViewNode items are expanded, as a list of FullPath strings gathered
 * from a pre-order walk over every node and its Nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.BaseControls
{
    public static class TreeViewExtensions
    {
        public static List<string> GetExpansionState(this IReadOnlyList<TreeViewNode> nodes)
        {
            return nodes.Descendants()
                        .Where(n => n.IsExpanded)
                        .Select(n => n.FullPath)
                        .ToList();
        }

        public static void SetExpansionState(
            this IReadOnlyList<TreeViewNode> nodes,
            List<string> savedExpansionState)
        {
            // Only expands the matching nodes; nodes absent from the list keep their current
            // state.
            foreach (var node in nodes
                         .Descendants()
                         .Where(n => savedExpansionState.Contains(n.FullPath)))
            {
                node.Expand();
            }
        }

        /// <summary>
        /// Depth-first walk that yields each node before its children.
        /// </summary>
        public static IEnumerable<TreeViewNode> Descendants(this IReadOnlyList<TreeViewNode> c)
        {
            foreach (var node in c.OfType<TreeViewNode>())
            {
                yield return node;

                foreach (var child in node.Nodes.Descendants())
                {
                    yield return child;
                }
            }
        }
    }
}
