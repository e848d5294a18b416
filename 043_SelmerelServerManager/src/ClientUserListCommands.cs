/*
 * Commands for the client user list: one deletes the selected user after a yes/no confirmation and
 * one refreshes the list. Both show any exception in an error box instead of letting it leave
 * Perform.
 */
using System;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ClientUserListDeleteUserCommand : ClientUserListCommandBase
{
    public ClientUserListDeleteUserCommand()
    {
        Name = "ClientUserListDeleteUserCommand";
        Descriptor = Commands.DeleteClientUser;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.DeleteUser);
    }

    public override bool Enabled => base.Enabled && PopupEnabled;

    /// <summary>
    /// True unless a list control is present with no selected user; when the context holds no list
    /// control, the pattern fails and the command stays available.
    /// </summary>
    public override bool PopupEnabled => !(clientUserListControl is { SelectedUser: null });

    protected override void Perform()
    {
        try
        {
            // The selection is checked again before the prompt; a missing selection throws, and
            // the catch below shows the message.
            ThrowIfSelectionNull();

            if (InfoBoxWPF.ShowYesNo(string.Format(Messages.AreYouSureYouWantToDeleteTheUserP0.Text,
                    clientUserListControl.SelectedUser.UserName)) == System.Windows.MessageBoxResult.Yes)
            {
                clientUserListControl.DeleteCurrentUser();
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}

public class ClientUserListRefreshCommand : ClientUserListCommandBase
{
    public ClientUserListRefreshCommand()
    {
        Name = "ClientUserListRefreshCommand";
        Descriptor = Commands.UserListControlCommandRefreshList;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Refresh16);
    }

    public override bool PopupEnabled =>true;

    protected override void Perform()
    {
        try
        {
            clientUserListControl.RefreshList();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
