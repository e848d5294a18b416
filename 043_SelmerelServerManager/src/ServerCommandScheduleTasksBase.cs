/*
 * Gives every schedule-tasks command the same name, label and schedule icon, and marks it
 * asynchronous. A subclass may replace the name afterwards.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	public abstract class ServerCommandScheduleTasksBase : ServerExplorerCommandClusterCommandBase
	{
		public ServerCommandScheduleTasksBase()
		{
			Name = nameof(ServerCommandScheduleTasksBase);
			Descriptor = Localizable.Commands.ServerCommandScheduleTasksBase;

			var image = IconManager.GetImage(Localizable.Images.ScheduleTask);
			MenuImage = image;
			ToolbarImage = image;
			IsAsync = true;
		}
	}
}
