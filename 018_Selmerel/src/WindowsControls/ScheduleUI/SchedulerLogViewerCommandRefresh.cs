/*
 * Calls the log viewer's ShowScheduleLog under the name RefreshSchedulerLog, which is the same
 * call the delete-all command makes after its confirmation.
 */
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerLogViewerCommandRefresh : SchedulerLogViewerCommandBase
	{
		public SchedulerLogViewerCommandRefresh()
		{
			Name = "RefreshSchedulerLog";
			Descriptor = Localizable.Commands.SchedulerLogViewerCommandRefresh;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}

		protected override void Perform()
		{
			ScheduleLogViewer.ShowScheduleLog();
		}
	}
}
