/*
 * Highlights tree nodes whose text contains a search keyword, ignoring case, and walks every level
 * of children. For example, the keyword "ord" matches "GetOrders". A node that does not match is
 * still searched below, and no background is reset here.
 */
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	public static class TreeNodeExtensionMethods
	{
		public static void AddSearchColor(this ItemCollection treeNodes, string keyword)
		{
			if (string.IsNullOrEmpty(keyword)) return;

			ApplySearchColor(treeNodes, keyword);
		}

		private static void ApplySearchColor(ItemCollection collection, string keyword)
		{
			collection.OfType<TreeViewNode>().ForEach(node =>
			{
				if (node == null) return;

				if (node.Text.ToLower().Contains(keyword.ToLower()))
				{
					node.Background = (SolidColorBrush)Application.Current.Resources["SearchItemSelectedColor"];
				}

				ApplySearchColor(node.Items, keyword);
			});
		}
	}
}
