/*
 * Server explorer variant of the real-time jobs command; it only replaces the Name, which works
 * because this constructor runs after the base one sets it.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Sdk;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	public class ServerCommandDeployRealTimeForServerExplorer : ServerCommandDeployRealTimeJobsBase
	{
        public ServerCommandDeployRealTimeForServerExplorer()
        {
            Name = "ServerCommandDeployRealTimeJobForServerExplorer";
        }
    }
}
