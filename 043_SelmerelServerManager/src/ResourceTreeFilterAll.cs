/*
 * Filter command for all resource types; it keeps the base behaviour and sets only its own icon.
 */
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ResourceTreeFilterAll : ResourceTreeFilterBase
{
	public ResourceTreeFilterAll(EditRoleResourceControlWPF editRoleResource) : base(editRoleResource)
	{
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.FilterAll);
	}
}
