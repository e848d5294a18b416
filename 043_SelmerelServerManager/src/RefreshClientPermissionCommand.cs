/*
 * A command that reloads the client permission list. It is always available in the popup menu, and
 * running it only refreshes the list control's items.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class RefreshClientPermissionCommand: ClientPermissionCommandBase
{
    public RefreshClientPermissionCommand()
    {
        Name = "RefreshClientPermissionCommand";
        Descriptor = Localizable.Commands.RefreshClientPermissions;

        var image = IconManager.GetImage(Localizable.Images.Refresh16);
        MenuImage = image;
        ToolbarImage = image;
    }

    public override bool PopupEnabled => true;

    protected override void Perform()
    {
        clientPermissionListControl.RefreshItems();
    }
}
