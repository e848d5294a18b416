using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The selected nodes of a TreeViewBase, in the order they were selected.
	/// </summary>
	public class NodesCollection : CollectionBase
	{
		public TreeNode this[int index] => (TreeNode)List[index];

		public void Add(TreeNode node) => List.Add(node);

		public void Remove(TreeNode node) => List.Remove(node);

		public bool Contains(TreeNode node) => List.Contains(node);
	}

	/// <summary>
	/// The designer's WinForms tree: Ctrl+click multi-selection, a popup menu on right click, and
	/// the expanded nodes kept by path across rebuilds.
	/// </summary>
	public class TreeViewBase : TreeView
	{
		private readonly HashSet<string> _expandedPaths = new HashSet<string>();

		public bool MultiSelect { get; set; }

		/// <summary>
		/// Back colour of the nodes selected in a multi-select tree.
		/// </summary>
		public Color SelectionBackColor { get; set; } = SystemColors.Highlight;

		public bool ShowCheckBoxes
		{
			get => CheckBoxes;
			set => CheckBoxes = value;
		}

		public NodesCollection SelectedNodesCollection { get; } = new NodesCollection();

		/// <summary>
		/// Whether the last mouse click hit a node's label or image rather than its button or the
		/// empty area.
		/// </summary>
		protected bool IsClickOnNode { get; private set; }

		/// <summary>
		/// Selects node; with addToSelection in a multi-select tree the nodes already selected stay
		/// selected.
		/// </summary>
		public void SelectNode(TreeNode node, bool addToSelection, TreeViewAction action = TreeViewAction.Unknown)
		{
			if (node == null)
				return;
			if (!(addToSelection && MultiSelect))
				ClearSelection();
			if (!SelectedNodesCollection.Contains(node))
			{
				SelectedNodesCollection.Add(node);
				if (MultiSelect)
				{
					node.BackColor = SelectionBackColor;
					node.ForeColor = SystemColors.HighlightText;
				}
			}
			if (node.TreeView == this && SelectedNode != node)
				SelectedNode = node;
		}

		public void ClearSelection()
		{
			foreach (TreeNode node in SelectedNodesCollection)
			{
				node.BackColor = Color.Empty;
				node.ForeColor = Color.Empty;
			}
			SelectedNodesCollection.Clear();
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			var hit = HitTest(e.Location);
			IsClickOnNode = hit.Node != null && (hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.Image);
			if (!IsClickOnNode)
				return;

			if (e.Button == MouseButtons.Right)
			{
				if (!SelectedNodesCollection.Contains(e.Node))
					SelectNode(e.Node, false, TreeViewAction.ByMouse);
				if (MultiSelect && SelectedNodesCollection.Count > 1)
					ShowPopupMenu(SelectedNodesCollection);
				else
					ShowPopupMenu(e.Node);
				return;
			}

			if (MultiSelect && (ModifierKeys & Keys.Control) == Keys.Control && SelectedNodesCollection.Contains(e.Node))
			{
				SelectedNodesCollection.Remove(e.Node);
				e.Node.BackColor = Color.Empty;
				e.Node.ForeColor = Color.Empty;
			}
			else
			{
				SelectNode(e.Node, (ModifierKeys & Keys.Control) == Keys.Control, TreeViewAction.ByMouse);
			}
			HandleNodeClick(e.Node);
		}

		protected virtual void HandleNodeClick(TreeNode node)
		{
		}

		protected virtual void ShowPopupMenu(TreeNode node)
		{
		}

		protected virtual void ShowPopupMenu(NodesCollection nodes)
		{
		}

		/// <summary>
		/// Starts editing the label of the selected node.
		/// </summary>
		public void BeginEdit()
		{
			if (SelectedNode == null)
				return;
			LabelEdit = true;
			SelectedNode.BeginEdit();
		}

		/// <summary>
		/// The node at a full path (node texts joined by PathSeparator), or null.
		/// </summary>
		public TreeNode FindNode(string fullPath)
		{
			var nodes = Nodes;
			TreeNode found = null;
			foreach (var part in fullPath.Split(new[] { PathSeparator }, StringSplitOptions.None))
			{
				found = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == part);
				if (found == null)
					return null;
				nodes = found.Nodes;
			}
			return found;
		}

		protected void ClearTreeState()
		{
			_expandedPaths.Clear();
		}

		/// <summary>
		/// Records whether node (and, when recursive, its descendants) is expanded.
		/// </summary>
		protected void SaveTreeState(TreeNode node, bool recursive = true)
		{
			if (node == null)
				return;
			if (node.IsExpanded)
				_expandedPaths.Add(node.FullPath);
			else
				_expandedPaths.Remove(node.FullPath);
			if (!recursive)
				return;
			foreach (TreeNode child in node.Nodes)
				SaveTreeState(child, true);
		}

		/// <summary>
		/// Expands node and its descendants whose paths were saved as expanded.
		/// </summary>
		protected void LoadTreeState(TreeNode node)
		{
			if (node == null || !_expandedPaths.Contains(node.FullPath))
				return;
			node.Expand();
			foreach (TreeNode child in node.Nodes)
				LoadTreeState(child);
		}
	}
}
