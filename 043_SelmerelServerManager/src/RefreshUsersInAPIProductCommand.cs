/*
 * A command that refreshes the user-management control's item. It is always available in the popup
 * menu and does nothing else when run.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class RefreshUsersInAPIProductCommand : ClientUserCommandBase
{
    public RefreshUsersInAPIProductCommand()
    {
        Name = "RefreshUsersInAPIProductCommand";
        Descriptor = Localizable.Commands.RefreshUsersInAPIProduct;

        var image = IconManager.GetImage(Localizable.Images.Refresh16);
        MenuImage = image;
        ToolbarImage = image;
    }

    public override bool PopupEnabled => true;

    protected override void Perform()
    {
        userManagementControl.RefreshItem();
    }
}
