/*
 * Filter command that limits the resource tree to catalog artifacts. Like the base command, it
 * sets the view filter, rebuilds the tree and then marks the resources already assigned.
 */
using Selmerel.WindowsControls;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

public class ResourceTreeFilterCatalogArtifacts : ResourceTreeFilterBase
{
	public ResourceTreeFilterCatalogArtifacts(EditRoleResourceControlWPF editRoleResource) : base(editRoleResource)
	{
		Descriptor = Localization.Localizable.Commands.FilterCommandCatalogArtifacts;
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.CatalogArtifact);
	}

	protected override void Perform()
	{
		_EditRoleResource.ViewFilter = RoleResourceContants.ResourceTypes.CatalogArtifacts;
		_EditRoleResource.BuildTree();
		_EditRoleResource.CheckAlreadyAssignedResource();
	}
}
