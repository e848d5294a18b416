/*
 * Filter command that limits the resource tree to deployed resources. Like the base command, it
 * sets the view filter, rebuilds the tree and then marks the resources already assigned.
 */
using Selmerel.WindowsControls;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

public class ResourceTreeFilterLorlaviaDeployed : ResourceTreeFilterBase
{
	public ResourceTreeFilterLorlaviaDeployed(EditRoleResourceControlWPF editRoleResource) : base(editRoleResource)
	{
		Descriptor = Localization.Localizable.Commands.FilterCommandDeployedResource;
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.FilterDeployed);
	}

	protected override void Perform()
	{
		_EditRoleResource.ViewFilter = RoleResourceContants.ResourceTypes.DeployedResource;
		_EditRoleResource.BuildTree();
		_EditRoleResource.CheckAlreadyAssignedResource();
	}
}
