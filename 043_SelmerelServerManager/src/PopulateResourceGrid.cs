/*
 * Writes values into one row of the view's grid through write-only properties. indexOfRow picks
 * the row and must be set first, because each setter looks up GridRows at that index. A setter
 * does nothing when the item at that index is not a ResourceGridRow. Url keeps the full URI in
 * URLComplete and the tooltip, and stores the form without parameters in Url.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.ServerManager;

public class PopulateResourceGrid
{
	private readonly ImageManager _ImgManager;
	public int indexOfRow { get; set; }
	private readonly EditRoleResourceControlWPF _View;

	public PopulateResourceGrid(EditRoleResourceControlWPF resourceControl)
	{
		_View = resourceControl;
		_ImgManager = new ImageManager();
	}

	public string Url
	{
		set
		{
			var row = _View.GridRows[indexOfRow] as ResourceGridRow;					
			if (row != null)
			{
				var url = SecurableUriTemplate.GetUrlWithoutParams(value);
				row.Url = url;
				row.ToolTip = value;
				row.URLComplete = value;
			}
		}
	}

	public string? Description
	{
		set
		{
			var row = _View.GridRows[indexOfRow] as ResourceGridRow;
			if (row != null)	
			{
				row.Description = value;			
			}
		}
	}

	public string MethodImage
	{
		set
		{
			var row = _View.GridRows[indexOfRow] as ResourceGridRow;
			if (row != null)	
			{
				row.Method = GetMethod(value);
			}
		}
	}

	public string PermissionImage
	{
		set
		{
			var row = _View.GridRows[indexOfRow] as ResourceGridRow;
			if (row != null)		
			{
				var image = IconManager.GetImage(_ImgManager.ResolveImage(value));	
				// The permission icon is shrunk to 5 by 5 before it is placed on the row.
				row.Permission = IconManager.ResizeImage(image, 5, 5);
			}			
		}
	}

	public ImageSource? GetMethod(string completeUri)
	{
		// A URI that fails IsValid, or that carries no method, gives no method icon.
		var hasMethod = RoleResourceHelper.IsValid(completeUri);
		if (!hasMethod)
		{
			return null;
		}
		
		var method = SecurableUriTemplate.GetMethod(completeUri);
		if (string.IsNullOrEmpty(method))
		{
			return null;
		}		
		
		return IconManager.GetImage(_ImgManager.ResolveImage(method));	
	}
}
