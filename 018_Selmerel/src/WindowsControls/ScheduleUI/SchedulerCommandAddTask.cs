/*
 * Adds a new task to the schedule control that starts active on a daily schedule, with all other
 * settings left at their defaults. Like removing the selected task, it is disabled while the
 * control shows cache schedules.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandAddTask : SchedulerCommandBase
	{
		public SchedulerCommandAddTask()
		{
			Name = "AddSchedulerTask";
			Descriptor = Localizable.Commands.SchedulerCommandAddTask;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Task16, ImageMode.Toolbar);
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null && !ScheduleFileControl.ShowCacheSchedules;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override void Perform()
		{
			var task = new ScheduledJobTransfer {IsActive = true, Schedule = new DailySchedule()};
			ScheduleFileControl.AddTask(task);
		}
	}
}
