/*
 * Tree node for the role-resource tree, built recursively from a UriTreeNode, keeping only the
 * branches that match a search keyword. PopulateSubTree stores the source node and the keyword.
 * BuildPaths then creates a child for each sub-node and keeps it when its URI or any descendant
 * matches, and finally adds method nodes for the matching templates. The returned flag tells the
 * parent whether anything below matched. GetLeafNodes gathers the childless nodes used when a
 * branch is ticked or unticked.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

public class ResourceTreeNode : TreeViewNodeViewModel
{
	public ResourceTreeNode(TreeViewBaseWPF treeView) : base(treeView)
	{
	}

	public ResourceTreeNode(string text, ResourceNodeType nodetype, string? desc, TreeViewBaseWPF treeView) : base(text, desc, treeView)
	{
		NodeType = nodetype;
		ToolTip = desc;
	}

	private ResourceNodeType _NodeType;
	public ResourceNodeType NodeType
	{
		get
		{
			return _NodeType;
		}

		set
		{
			var oldValue = NodeType;
			_NodeType = value;
			OnPropertyChanged(oldValue, NodeType);
		}
	}

	public IReadOnlyList<ResourceTreeNode> Nodes
	{
		get
		{
			return TreeItems.OfType<ResourceTreeNode>().ToList();
		}
	}

	private UriTreeNode _TreeNode;
	private string _KeywordForSearch = string.Empty;

	public bool PopulateSubTree(UriTreeNode treeNode, string searchText)
	{
		_TreeNode = treeNode;
		_KeywordForSearch = searchText;
		// A null source node returns false without touching the children.
		return treeNode != null && BuildPaths();
	}

	private bool BuildPaths()
	{
		TreeItems.Clear();
		var keywordMatched = false;

		_TreeNode.Nodes.ForEach(node =>
		{
			var subTreeMatched = false;
			var resourceTreeNode = new ResourceTreeNode(
				Core.StringExtensionMethods.DecodeURL(node.Value.Text), ResourceNodeType.PathNode,
				CmdNode(node) ? node.Value.Description : string.Empty, TreeView);

			subTreeMatched |= resourceTreeNode.PopulateSubTree(node.Value, _KeywordForSearch);

			// An empty keyword is contained in every URI, so with no search every branch is kept.
			if (node.Value.Uri.Uri.ToLower().Contains(_KeywordForSearch.ToLower()) | subTreeMatched)
			{
				subTreeMatched = true;				
				TreeItems.Add(resourceTreeNode);
			}

			keywordMatched |= subTreeMatched;
		});

		return PopulateMethods(keywordMatched);
	}

	/// <summary>
	/// A node counts as a command node when none of its templates has methods; only such nodes show
	/// the source description.
	/// </summary>
	private static bool CmdNode(KeyValuePair<string, UriTreeNode> node)
	{
		return node.Value.Templates is null || node.Value.Templates.All(x => x.Methods is null || !x.Methods.Any());
	}

	private bool PopulateMethods(bool foundinany)
	{
		foreach (var template in _TreeNode.Templates)
		{
			if (!template.Uri.ToLower().Contains(_KeywordForSearch.ToLower()))
			{
				continue;
			}

			template.Methods.ForEach(method =>
			{
				var treeNode = new ResourceTreeNode(method.Method, ResourceNodeType.MethodNode, method.description, TreeView);
				TreeItems.Add(treeNode);
				// Adding any method node marks this node as matched, even when no child path
				// matched.
				foundinany = true;
			});
		}

		return foundinany;
	}

	public List<ResourceTreeNode> GetLeafNodes(List<ResourceTreeNode> list)
	{
		// A null list starts a new one; a childless node adds itself, and other nodes recurse into
		// their children.
		if (list == null)
			list = new List<ResourceTreeNode>();

		if (TreeItems.Count <= 0)
		{
			list.Add(this);
			return list;
		}

		TreeItems.OfType<ResourceTreeNode>()
			.ToList().ForEach(x =>
			{
				x.GetLeafNodes(list);
			});

		return list;
	}
}
