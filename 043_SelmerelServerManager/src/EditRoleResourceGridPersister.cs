/*
 * Keeps the role-resource grid and the view's _CurrentRoleResources list in step with ticks in the
 * resource tree. UpdateResourceGrid expands the ticked or unticked node to its leaves. Ticking
 * adds one row per leaf, with its URI set to permission YES. Unticking removes the matching row
 * and resource, comparing URIs without case and without their permission part. FillGrid builds
 * rows for resources already in the list, and each row is filled through the shared
 * PopulateResourceGrid helper.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class EditRoleResourceGridPersister
{
	private readonly PopulateResourceGrid _RowHelper;
	private readonly EditRoleResourceControlWPF _View;
	public EditRoleResourceGridPersister(EditRoleResourceControlWPF resourceControl)
	{
		_View = resourceControl;
		_RowHelper = new PopulateResourceGrid(resourceControl);
	}

	public void UpdateResourceGrid(TreeViewNodeViewModel node, bool ischecked)
	{
		var resourceTreeNode = (ResourceTreeNode) node;
		var leafNodes = resourceTreeNode.GetLeafNodes(null);
		
		if (ischecked)
		{
			AddRowInGrid(leafNodes);
		}
		else
		{
			// A node with no children is already its own leaf, so it appears twice; the second
			// RemoveRow for it finds no resource and returns.
			leafNodes.Add(resourceTreeNode);
			RemoveRowFromGrid(leafNodes);
		}
	}

	private void AddRowInGrid(List<ResourceTreeNode> leafNodes)
	{ 
		leafNodes.ForEach(AssignPermission);
	}

	private void AssignPermission(ResourceTreeNode leafNode)
	{
		var uri = RoleResourceHelper.GetUriForNode(leafNode);
		var completeUri = SecurableUriTemplate.ChangePermission(uri, "YES");			
		var source =
			RoleResourceFactory.CreateInstance().GetAllResource().FirstOrDefault(r => AreUriEqual(r.Uri, uri));
		AddRow(completeUri, leafNode.GetToolTipText(), source);
	}

	private void AddRow(string path, string? description, SecurableResource other)
	{
		// A resource with the same URI, ignoring case, ends the call, so the same resource is not
		// added twice.
		var roleFound = _View._CurrentRoleResources.FirstOrDefault(x => AreUriEqual(x.Uri, path));

		if (_View._CurrentRoleResources.Contains(roleFound))
		{
			return;
		}
		
		var rowIndex = _View.AddNewRow();
		
		// indexOfRow must be set before the other helper properties, because each setter writes to
		// the row at that index.
		_RowHelper.indexOfRow = rowIndex;
		_RowHelper.Url = path;
		_RowHelper.Description = description;
		_RowHelper.MethodImage = path;
		_RowHelper.PermissionImage = "YES";

		var securableResource = new SecurableResource(path, description, other?.ResourceType, other?.Name);
		_View._CurrentRoleResources.Add(securableResource);
	}

	private void RemoveRowFromGrid(List<ResourceTreeNode> leafNodes)
	{
		leafNodes.ForEach(n => RemoveRow(RoleResourceHelper.GetUriForNode(n)));
	}

	private void RemoveRow(string nodeUri)
	{
		var resource = _View._CurrentRoleResources.FirstOrDefault(resource => AreUriEqual(RemovePermission(resource.Uri), nodeUri));
		
		if (resource == null)
		{
			return;
		}
		
		var row = _View.GridRows.OfType<ResourceGridRow>().FirstOrDefault(node => AreUriEqual(RemovePermission(node.URLComplete) ,nodeUri));
		
		if (row != null)
		{
			_View.GridRows.Remove(row);	
		}
		
		_View._CurrentRoleResources.Remove(resource);
	}

	public void FillGrid()
	{
		_View._CurrentRoleResources.ForEach(resource =>
		{
			var permission = SecurableUriTemplate.GetPermission(resource.Uri);
			var rowIndex = _View.AddNewRow();

			_RowHelper.indexOfRow = rowIndex;
			_RowHelper.Url = resource.Uri;
			_RowHelper.Description = resource.Description;
			_RowHelper.MethodImage = resource.Uri;
			_RowHelper.PermissionImage = permission;
		});
	}

	private static string RemovePermission(string uri)
	{
		return SecurableUriTemplate.RemovePermissionFromUri(uri);
	}

	private static bool AreUriEqual(string uri1, string uri2)
	{
		return string.Equals(uri1?.ToLower(), uri2?.ToLower());
	}
}
