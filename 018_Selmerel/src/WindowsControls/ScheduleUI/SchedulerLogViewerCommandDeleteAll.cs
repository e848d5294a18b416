/*
 * After a Yes answer to the delete-log prompt, calls the log viewer's ShowScheduleLog. Any other
 * answer leaves the viewer untouched. The prompt uses the Windows Forms InfoBox owned by the
 * command's form.
 */
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerLogViewerCommandDeleteAll : SchedulerLogViewerCommandBase
	{
		public SchedulerLogViewerCommandDeleteAll()
		{
			Name = GetType().Name;
			Descriptor = Localizable.Commands.SchedulerLogViewerCommandDeleteAll;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
		}

		protected override void Perform()
		{
			if (InfoBox.ShowYesNo(Form, Localizable.Messages.Areyousureyouwanttodeleteschedulerlog.Text) ==
				DialogResult.Yes)
				ScheduleLogViewer.ShowScheduleLog();
		}
	}
}
