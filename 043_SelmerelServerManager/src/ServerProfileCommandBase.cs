/*
 * Base class for server profile commands that gives each one the profile control it acts on,
 * through the settable ServerProfilesControl property.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.ServerManager
{
    public abstract class ServerProfileCommandBase : ServerCommandBase
    {
        public ServerProfilesControlWpf ServerProfilesControl { get; set; }
    }
}
