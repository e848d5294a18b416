/*
 * A menu command that asks the user-management control to invite the current user by email. It is
 * enabled only while a user is selected. Any exception from the invite is caught and shown in an
 * error box.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

internal class InviteUserThroughEmailCommand : ClientUserCommandBase
{
    public InviteUserThroughEmailCommand()
    {
        Name               = "InviteUserThroughEmailCommand";
        Descriptor         = Localizable.Commands.InviteUserThroughEmail;
        var image          = IconManager.GetImage(Localizable.Images.ExportToTable16);
        MenuImage          = image;
        ToolbarImage       = image;
        IsAsync            = false;
    }

    /// <summary>
    /// Both the base condition and a selected user are required.
    /// </summary>
    public override bool Enabled       => base.Enabled && PopupEnabled;
    public override bool PopupEnabled  => userManagementControl.CurrentUser != null;

    protected override void Perform()
    {
        try
        {
            userManagementControl.InviteUserThroughEmail();
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
