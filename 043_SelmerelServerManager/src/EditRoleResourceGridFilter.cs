/*
 * Decides which rows of the role-resource grid stay visible by running three tests on each
 * ResourceGridRow: a case-insensitive keyword match on the complete URL or the description, a
 * resource-type test on the URL prefix, and a permission test. ApplyFilter sets Visible only when
 * all three pass, and ClearSearch shows every row again. The filter values are read from the view
 * on each call, so the view must hold its current settings before ApplyFilter runs.
 */
using Selmerel.Core;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

public class EditRoleResourceGridFilter
{
	private readonly EditRoleResourceControlWPF _View;
    
	public EditRoleResourceGridFilter(EditRoleResourceControlWPF resourceControl)
	{
		_View = resourceControl;
	}

	public void ApplyFilter()
	{
		_View.GridRows.OfType<ResourceGridRow>().ToList().ForEach(row =>
		{
			// The && chain stops at the first failing test, so later tests are not evaluated for a
			// row that is already hidden.
			row.Visible = IsKeywordFound(row) && IsResourceFilter(row) && IsPermissionFilter(row);
		});
	}

	private bool IsPermissionFilter(ResourceGridRow row)
	{
		if (_View.PermissionFilter == "All")	
		{
			return true;
		}
		
		var permission = SecurableUriTemplate.GetPermission(row.URLComplete);
		return permission == _View.PermissionFilter;
	}

	private bool IsResourceFilter(ResourceGridRow row)
	{
		if (_View.ResourceTypeFilter == Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.All))
		{
			return true;
		}

		// For a type with no prefix mapping, Getkeyword returns the description of All, so
		// StartsWith compares the URL against that text.
		var keyword = Getkeyword();
		return row.URLComplete.StartsWith(keyword);
	}

	private string Getkeyword()
	{
		if (_View.ResourceTypeFilter == Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.Uri))
		{
			return "Url://";
		}

		if (_View.ResourceTypeFilter == Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.Commands))
		{
			return "Cmd://";
		}

		if (_View.ResourceTypeFilter == Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.DeployedResource))
		{
			return "REST://";	
		}
			
		if (_View.ResourceTypeFilter == Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.CatalogArtifacts))
		{
			return "Catalog://";
		}

		return Core.EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.All);
	}

	private bool IsKeywordFound(ResourceGridRow row)
	{
		if (string.IsNullOrEmpty(_View.KeywordSearchForGrid))
		{
			return true;
		}
		
		var url = row.URLComplete;
		var urlDescription = row.Description;

		// With a null or empty description, only the URL is matched against the keyword.
		if (string.IsNullOrEmpty(urlDescription))
		{
			return url.ToLower().Contains(_View.KeywordSearchForGrid.ToLower());
		}

		return url.ToLower().Contains(_View.KeywordSearchForGrid.ToLower()) || urlDescription.ToLower().Contains(_View.KeywordSearchForGrid.ToLower());
	}

	public void ClearSearch()
	{
		_View.GridRows.OfType<ResourceGridRow>().ToList().ForEach(row => row.Visible = true);
	}
}
