using Selmerel.WindowsControls;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

/// <summary>
/// Limits the tree to the Lorlavia resource type; the rebuild and re-tick order follows the base
/// command.
/// </summary>
public class ResourceTreeFilterLorlaviaResource : ResourceTreeFilterBase
{
	public ResourceTreeFilterLorlaviaResource(EditRoleResourceControlWPF editRoleResource) : base(editRoleResource)
	{
		Descriptor = Localization.Localizable.Commands.FilterCommandServerResource;
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.FilterLorlavia);
	}

	protected override void Perform()
	{
		_EditRoleResource.ViewFilter = RoleResourceContants.ResourceTypes.Uri;
		_EditRoleResource.BuildTree();
		_EditRoleResource.CheckAlreadyAssignedResource();
	}
}
