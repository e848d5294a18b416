/*
 * File transfer command built on the schedule tasks base, differing from it only in the Name it
 * sets.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandForFileTransfer : ServerCommandScheduleTasksBase
	{
        public ServerCommandForFileTransfer()
        {
            Name = "ServerCommandForFileTransfer";
        }
    }
}
