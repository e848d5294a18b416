/*
 * Abstract base that adds nothing to ServerCommandBase.
 */
namespace Selmerel.ServerManager
{
    public abstract class ServerIdeCommands : ServerCommandBase
    {
        protected ServerIdeCommands()
        {

        }
    }
}
