/*
 * Toggles the whole resource tree between expanded and collapsed. The tree counts as expanded only
 * when every node in AllNodes is expanded, and the toolbar is refreshed after each change.
 */
namespace Selmerel.ServerManager;

public class ExpandResourceTree
{
	private readonly EditRoleResourceControlWPF _View;
	
	public ExpandResourceTree(EditRoleResourceControlWPF resourceControl)
	{
		_View = resourceControl;
	}
		
	public bool IsTreeExpanded()
	{
		return _View.AllNodes.OfType<ResourceTreeNode>().Count(x => x.IsExpanded) == _View.AllNodes.Count;
	}

	internal void ExpandTree()
	{
		var expanded = IsTreeExpanded();
		_View.ExpandCollapse(!expanded);
		_View.RefreshTreeToolbar();
	}
}
