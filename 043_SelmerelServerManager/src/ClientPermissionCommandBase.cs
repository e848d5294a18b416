/*
 * Base for client permission commands; its context control is read as a
 * ClientPermissionListControlWPF, or null if it is another type.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager;

public class ClientPermissionCommandBase : CommandBaseWPF
{
    public ClientPermissionCommandBase()
    {
        Category = "ClientPermissionCommandBase";
    }

    public ClientPermissionListControlWPF clientPermissionListControl => 
        ContextControl as ClientPermissionListControlWPF;
}
