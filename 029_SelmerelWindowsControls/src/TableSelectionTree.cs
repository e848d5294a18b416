using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// A tree node that can be created already checked.
	/// </summary>
	public class TableTreeNode : TreeNode
	{
		public TableTreeNode(string name, bool included=false) : base(name)
		{
			if (included)
			{
				Checked = true;
			}
		}
	}

	public class TableSelectionTree : TreeViewBase
	{
		public bool IsFilterApplied { get; set; }
		public bool AppendSchema { get; set; }
		private List<TreeNode> SelectedNodes;
		private IContainer components;

		public TableSelectionTree()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			CheckBoxes = true;
			MultiSelect = true;
			SelectedNodes = new List<TreeNode>();
		}

		/// <summary>
		/// Clears the selection, normalises node texts, then selects and checks each node whose
		/// TableInfo has the same Name and Schema as an entry in selectedTables. Entries with no
		/// such node are ignored.
		/// </summary>
		public void RefreshSelection(TableInfoList selectedTables)
		{
			ClearSelection();

			foreach (TreeNode n in Nodes)
			{
				var tableInfo = n.Tag as TableInfo;

				if (tableInfo != null)
				{
					if (!Common.IsValidName(tableInfo.Name))
					{
						// Rewritten as Schema.Name whatever AppendSchema is.
						n.Text = tableInfo.Schema + "." + Common.MakeValidName(tableInfo.Name);
					}
				}
				else if(!Common.IsValidName(n.Text))
				{
					n.Text = Common.MakeValidName(n.Text);
				}
			}

			foreach (TableInfo t in selectedTables)
			{
				var node = Nodes.Cast<TreeNode>()
					.FirstOrDefault(r => (r.Tag as TableInfo)?.Name == t.Name && (r.Tag as TableInfo)?.Schema == t.Schema);
				if(node != null)
				{
					SelectNode(node, true);
					node.Checked = true;
				}
			}
		}

		/// <summary>
		/// Adds every table node to the selection.
		/// </summary>
		public void SelectAll()
		{
			foreach (TreeNode node in Nodes)
				SelectNode(node, true);
		}

		/// <summary>
		/// Replaces all nodes with one per table, checked when checkedTables contains that table.
		/// </summary>
		public void BuildTree(TableInfoList selectedTables, TableInfoList checkedTables)
		{
			Nodes.Clear();

			foreach (TableInfo tableInfo in selectedTables)
			{
				bool checkedTable = checkedTables.Contains(tableInfo);
				var tableAsNode = new TableTreeNode(AppendSchema? tableInfo.Schema +"."+ tableInfo.Name : tableInfo.Name, checkedTable)
				{
					Tag = tableInfo
				};
				Nodes.Add(tableAsNode);
			}
		}

		/// <summary>
		/// Adds only nodes whose text is not in the tree yet, so it is safe to call again after a
		/// filter.
		/// </summary>
		public void BuildTree(List<ActionViewInfo> actionInfos)
		{
			foreach (var actionInfo in actionInfos)
			{
				//check if the node already exists
				if (FindNodeOnBaseTree(actionInfo.Name, FilterType.Equals).Count() == 0)
				{
					var tableAsNode = new TreeNode(actionInfo.Name)
					{
						Tag = actionInfo
					};

					//select the node if it was already selected
					if (SelectedNodes
						.Where(a => a.Text == tableAsNode.Text)
						.FirstOrDefault() != null)
					{
						SelectNode(tableAsNode, true);
						tableAsNode.Checked = true;
					}

					//add the new node
					Nodes.Add(tableAsNode);
				}
			}
		}

		/// <summary>
		/// When an earlier filter removed nodes, the tree is rebuilt from the full list first, so a
		/// wider keyword can bring them back.
		/// </summary>
		public void FilterTree(string keyword, TableInfoList selectedTables, TableInfoList checkedTables)
		{
			//Build the tree only if filter was applied
			if (IsFilterApplied)
			{
				BuildTree(selectedTables,checkedTables);
			}

			// Get the set of the targeted nodes. Nodes that are going to be removed
			var targetedNodes = FindNodeOnBaseTree(keyword,FilterType.DoesNotContain);
			RemoveNodes(targetedNodes.ToArray());
		}

		public void FilterTree(string keyword, List<ActionViewInfo> actionInfos)
		{
			//Build the tree only if filter was applied
			if (IsFilterApplied)
			{
				BuildTree(actionInfos);
			}

			// Get the set of the targeted nodes. Nodes that are going to be removed
			var targetedNodes = FindNodeOnBaseTree(keyword, FilterType.DoesNotContain);
			//Remove the targeted nodes
			RemoveNodes(targetedNodes.ToArray());

			//save checked nodes state
			SelectedNodes = targetedNodes.Where(a => a.Checked).ToList();
		}

		private IEnumerable<TreeNode> FindNodeOnBaseTree(string keyword, FilterType filter)
		{
			TreeNode[] nodes = Nodes.Cast<TreeNode>().ToArray();
			// Filter all nodes that does not satisfy the matchString
			switch (filter)
			{
				case FilterType.Equals:
					nodes = Nodes.Cast<TreeNode>().Where(r => r.Text == keyword).ToArray();
					break;

				case FilterType.Contains:
					nodes = Nodes.Cast<TreeNode>().Where(r => r.Text.ToLower().Contains(keyword.ToLower())).ToArray();
					break;

				case FilterType.DoesNotContain:
					//Get child nodes that do not contain the keyword, and parent nodes if neither they nor any of their children contain it
					List<TreeNode> tree_Nodes = new List<TreeNode>();
					foreach (var node in nodes)
					{
						bool parentNodeWasAdded = false; // Track if any child node fulfils the criteria

						foreach (TreeNode child_node in node.Nodes)
						{
							if(child_node.Text.ToLower().Contains(keyword.ToLower()) == true)
							{
								//Keep the child node
								parentNodeWasAdded = true;
							}
							else
							{
								tree_Nodes.Add(child_node);
							}
						}

						//Add parent node only if it does not contain the keyword and there were no child nodes that fulfilled the criteria.
						if(!node.Text.ToLower().Contains(keyword.ToLower()) && !parentNodeWasAdded)
						{
							tree_Nodes.Add(node);
						}
					}
					nodes = tree_Nodes.ToArray();
				break;
			}
			return nodes;
		}

		private void RemoveNodes(TreeNode[] nodesToBeRemoved)
		{
			foreach(var node in nodesToBeRemoved)
			{
				Nodes.Remove(node);
			}

			//Report that filter has been applied
			IsFilterApplied = nodesToBeRemoved.Length != 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
