/*
 * Base for commands on the client user list. Popup availability follows Enabled, and
 * ThrowIfSelectionNull lets subclasses stop with a localized message when no user is selected.
 */
using System;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

public class ClientUserListCommandBase : CommandBaseWPF
{
    public ClientUserListCommandBase()
    {
        Category = "ClientUserListCommandBase";
    }

    public ClientUserListControlWPF clientUserListControl => ContextControl as ClientUserListControlWPF;

    private bool IsSelectedUserNull => clientUserListControl.SelectedUser == null;

    public override bool PopupEnabled => Enabled;

    protected void ThrowIfSelectionNull()
    {
        if (IsSelectedUserNull)
        {
            throw new Exception(Messages.PleaseSelectAUser.Text);
        }
    }
}
