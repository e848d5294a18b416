/*
 * Flips the permission of the first selected grid row between YES and NO. The new URI is written
 * to the row's cell and tooltip, and the row's permission icon is replaced. The matching entry in
 * the view's _CurrentRoleResources gets the same URI, so the grid and the list stay in step.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class EditRoleResourceTogglePermission
{
	private readonly EditRoleResourceControlWPF _View;
	private readonly ImageManager ImgManager;

	public EditRoleResourceTogglePermission(EditRoleResourceControlWPF resourceControl)
	{
		_View = resourceControl;
		ImgManager = new ImageManager();
	}

	internal void ChangePermission()
	{
		var selectedRow = _View.SelectedRows.OfType<ResourceGridRow>().FirstOrDefault();

		if (selectedRow != null)
		{
			CheckCurrentPermission(selectedRow);
		}
	}

	private void CheckCurrentPermission(ResourceGridRow selectedRow)
	{
		var currentUri = RoleResourceHelper.GetCurrentUri(_View.currentDataGrid, selectedRow);			
		var permission = SecurableUriTemplate.GetPermission(currentUri);
		
		// A row whose URI carries no permission is left unchanged.
		if (!string.IsNullOrEmpty(permission))
		{
			var newUri = TogglePermission(currentUri, permission);
			ChangeUri(selectedRow, newUri);            
			ChangePermissionImage(selectedRow, newUri);
			ChangeAssignedResource(currentUri, newUri);
		}
	}

	private string TogglePermission(string currentUri, string paramValue)
	{
		// Any value other than YES, including NO, becomes YES.
		var permission = paramValue == "YES" ? "NO" : "YES";
		return SecurableUriTemplate.ChangePermission(currentUri, permission);
	}

	private void ChangePermissionImage(ResourceGridRow row, string uri)
	{
		var resourcePermission = SecurableUriTemplate.GetPermission(uri);
		var imageName = ImgManager.ResolveImage(resourcePermission);
		row.Permission = IconManager.GetImage(imageName);
	}

	private void ChangeUri(ResourceGridRow row, string newUri)
	{
		row.ToolTip = newUri;
		_View.currentDataGrid.SetCellValue(row, "URLComplete", newUri);
	}

	private void ChangeAssignedResource(string currentUri, string newUri)
	{
		// The match uses the URI from before the toggle and exact, case-sensitive equality; when
		// nothing matches, the list is left as it is.
		var index = _View._CurrentRoleResources.IndexOf(x => x.Uri == currentUri);
		if (index > -1)
		{
			_View._CurrentRoleResources[index].Uri = newUri;
		}
	}
}
