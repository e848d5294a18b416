/*
 * Base class for the resource-tree filter commands; on its own it shows all resource types.
 * Perform sets the view's type filter and rebuilds the tree. It then marks the resources already
 * assigned to the role, so the ticks are placed on the freshly built tree.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

public class ResourceTreeFilterBase : CommandBaseWPF
{
	protected EditRoleResourceControlWPF _EditRoleResource;

	public ResourceTreeFilterBase(EditRoleResourceControlWPF editRoleResource)
	{
		Name = Localization.Localizable.Strings.TreeResourceFilter;
		Category = "ResourceTree";
		Descriptor = Localization.Localizable.Commands.FilterCommandAllResources;
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.FilterIcon);
		_EditRoleResource = editRoleResource;
	}

	public override bool Enabled
	{
		get { return base.Enabled; }
	}

	protected override void Perform()
	{
		_EditRoleResource.ViewFilter = RoleResourceContants.ResourceTypes.All;
		_EditRoleResource.BuildTree();
		_EditRoleResource.CheckAlreadyAssignedResource();
	}
}
