/*
 * A command that toggles activation for the selected user. Perform runs the base action before
 * asking the user-management control to toggle. ModifyCommand swaps the image and tooltip
 * according to whether the user's API product for the current role is activated.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class ToggleActiveUserCommand : ClientUserCommandBase
{
    public ToggleActiveUserCommand()
    {
        Name          = "ToggleActiveUserCommand";
        Descriptor    = Localizable.Commands.ToggleActiveUserCommand;

        var image = IconManager.GetImage(Localizable.Images.ActivateUser);
        MenuImage    = image;
        ToolbarImage = image;
    }

    public override bool Enabled      => base.Enabled && PopupEnabled;
    /// <summary>
    /// A missing user-management control counts as enabled; otherwise a user must be selected.
    /// </summary>
    public override bool PopupEnabled => userManagementControl == null || userManagementControl.CurrentUser != null;

    protected override void Perform()
    {
        base.Perform();
        userManagementControl.ToggleActivation();
    }

    protected override void ModifyCommand()
    {
        var currentUser = userManagementControl.CurrentUser;
        if (currentUser == null)
            return;
        var currentRole = userManagementControl.CurrentRole;
        // Requires a current role whenever a user is selected; the returned product is
        // dereferenced without a check.
        var apiProduct = currentUser.GetAPIProduct(currentRole.Name);

        // An inactive product gets the deactivate image and tooltip, and an active one gets the
        // activate ones.
        if (apiProduct.IsActivated == false)
        {
            var image    = IconManager.GetImage(Localizable.Images.DeactivateUser);
            MenuImage    = image;
            ToolbarImage = image;
            TooltipText  = "De-Activate User";
        }
        else
        {
            var image    = IconManager.GetImage(Localizable.Images.ActivateUser);
            MenuImage    = image;
            ToolbarImage = image;
            TooltipText  = "Activate User";
        }
    }
}
