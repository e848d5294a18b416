/*
 * A tree node that filters its own child nodes by their text. The first time a non-empty filter is
 * set, the current children are copied into a snapshot. Each later change to the filter rebuilds
 * Nodes from that snapshot, keeping only the matches. It then adds or removes a localized suffix
 * on the node's Text to show whether a filter is active.
 */
using Selmerel.Core;
using System;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class FilteredCollectionNode : TreeNode
	{
		public NodeFilterType FilterType{ get; set; }

		private string _filterString;
		public string FilterString
		{
			get
			{
				return _filterString;
			}
			set
			{
				// The snapshot is taken only on the change from empty to non-empty, so children
				// hidden by an earlier filter stay in the full list; clearing the filter later
				// restores every snapshotted child.
				if (string.IsNullOrEmpty(_filterString) && !string.IsNullOrEmpty(value))
				{
					SaveFullList(Nodes);
				}

				_filterString = value;
				SetChildNodeVisibility(Nodes, value);
				SetText();
			}
		}

		TreeNode[] _fullList;

		void SaveFullList(TreeNodeCollection collection)
		{
			_fullList = new TreeNode[collection.Count];

			var i = 0;
			foreach (TreeNode node in collection)
			{
				_fullList[i] = node;
				i++;
			}
		}

		void SetText()
		{
			var suffix = Strings.Filtered;
			var suffixIndex = Text.IndexOf(suffix, JaldaLinContext.CaseSensitiveStringComparison);

			if (FilterType == NodeFilterType.None || string.IsNullOrEmpty(FilterString))
			{
				if (suffixIndex >= 0)
				{
					Text = Text.Substring(0, suffixIndex);
				}

				return;
			}

			if(suffixIndex < 0)
				Text += suffix;

		}

		void SetChildNodeVisibility(TreeNodeCollection collection, string value)
		{
			if (_fullList == null)
				return;

			// Children added to Nodes after the snapshot are not in _fullList, so they drop out
			// when the list is rebuilt here.
			Nodes.Clear();
			foreach (TreeNode childNode in _fullList)
			{
				if (IsNodeVisible(childNode.Text))
				{
					Nodes.Add(childNode);
				}
			}
		}

		bool IsNodeVisible(string nodeText)
		{
			if (string.IsNullOrEmpty(FilterString))
			{
				return true;
			}

			switch (FilterType)
			{
				case NodeFilterType.None:
					return true;
				case NodeFilterType.StartsWith:
					return nodeText.StartsWith(FilterString, JaldaLinContext
						.CaseInsensitiveStringComparison);
				case NodeFilterType.ContainsString:
					return nodeText.IndexOf(FilterString, JaldaLinContext
						.CaseInsensitiveStringComparison) >= 0;
				case NodeFilterType.FullMatch:
					return string.Compare(nodeText, FilterString, JaldaLinContext
						.CaseInsensitiveStringComparison) == 0;
			}

			// Any filter type not handled above shows every node.
			return true;
		}
	}
}
