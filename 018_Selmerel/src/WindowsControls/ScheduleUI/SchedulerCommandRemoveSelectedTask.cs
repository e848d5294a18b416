/*
 * Removes the schedule control's current task after the user confirms, awaiting the removal. The
 * command is disabled without a current task or while cache schedules are shown.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandRemoveSelectedTask : SchedulerCommandBase
	{
		public SchedulerCommandRemoveSelectedTask()
		{
			Name = "RemoveSelectedTask";
			Descriptor = Localizable.Commands.SchedulerCommandRemoveSelectedTask;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null && ScheduleFileControl.CurrentTask != null &&
					!ScheduleFileControl.ShowCacheSchedules;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			// The control and task are tested again here, so the command does nothing rather than
			// throw if either is gone.
			if (ScheduleFileControl == null || ScheduleFileControl.CurrentTask == null)
				return;

			// A task with Id 0 is only dropped by setting CurrentTask to null, with no prompt and
			// no RemoveTask call. Any other Id goes through the confirmation and then RemoveTask.
			if (ScheduleFileControl.CurrentTask.Id == 0)
			{
				ScheduleFileControl.CurrentTask = null;
				return;
			}

			if (IsConfirmed(Form, "Scheduled job will be permanently deleted. Do you want to continue?"))
				await ScheduleFileControl.RemoveTask(ScheduleFileControl.CurrentTask);
		}
	}
}
