/*
 * Saves and restores which tree nodes are expanded, keyed by each node's FullPath. It uses a
 * depth-first walk that yields each node before its descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	public static class TreeViewExtensions
	{
		public static List<string> GetExpansionState(this TreeNodeCollection nodes)
		{
			return nodes.Descendants().Where(n => n.IsExpanded).Select(n => n.FullPath).ToList();
		}

		public static void SetExpansionState(this TreeNodeCollection nodes, List<string> savedExpansionState)
		{
			// Nodes whose paths are absent are left as they are, not collapsed, and if several
			// nodes share a path they are all expanded.
			foreach (var node in nodes.Descendants().Where(n => savedExpansionState.Contains(n.FullPath)))
			{
				node.Expand();
			}
		}

		public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection c)
		{
			foreach (var node in c.OfType<TreeNode>())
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
