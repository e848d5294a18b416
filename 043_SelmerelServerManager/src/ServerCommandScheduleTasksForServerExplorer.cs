/*
 * Keeps the shared behaviour and only renames the command for the explorer.
 */
namespace Selmerel.ServerManager
{
	public class ServerCommandScheduleTasksForServerExplorer : ServerCommandScheduleTasksBase
	{
		public ServerCommandScheduleTasksForServerExplorer()
		{
			Name = "ScheduleTasksForServerExplorer";
		}
	}
}
