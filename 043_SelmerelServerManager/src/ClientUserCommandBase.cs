/*
 * Base for user management commands: Perform only calls ModifyCommand, which does nothing unless a
 * subclass overrides it.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager;

public class ClientUserCommandBase : CommandBaseWPF
{
    public ClientUserCommandBase()
    {
        Category = "ClientUserCommandBase";
    }

    public UserManagementControlWPF userManagementControl => ContextControl as UserManagementControlWPF;

    protected virtual void ModifyCommand()
    {
    }

    protected override void Perform()
    {
        ModifyCommand();
    }
}
