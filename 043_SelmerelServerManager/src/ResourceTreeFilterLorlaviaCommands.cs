using Selmerel.WindowsControls;
using RoleResourceContants = Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager;

/// <summary>
/// Limits the tree to the LorlaviaCommands type; the rebuild and re-tick order follows the base
/// command.
/// </summary>
public class ResourceTreeFilterLorlaviaCommands : ResourceTreeFilterBase
{
	public ResourceTreeFilterLorlaviaCommands(EditRoleResourceControlWPF editRoleResource) : base(editRoleResource)
	{
		Descriptor = Localization.Localizable.Commands.FilterCommandCmdResource;
		ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.FilterCommand);
	}

	protected override void Perform()
	{
		_EditRoleResource.ViewFilter = RoleResourceContants.ResourceTypes.Commands;
		_EditRoleResource.BuildTree();
		_EditRoleResource.CheckAlreadyAssignedResource();
	}
}
