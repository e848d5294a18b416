/*
 * Exports the tasks selected in the schedule control into a directory the user picks, then
 * confirms with a message. Any exception is shown in an error box instead. The command is enabled
 * only while at least one task is selected.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandExportSchedule : SchedulerCommandBase
	{
		public SchedulerCommandExportSchedule()
		{
			Descriptor = Localizable.Commands.SchedulerCommandExportSchedule;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Export);
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null && ScheduleFileControl.SelectedTasksCount > 0;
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
			var directory = GetDirectory(null);

			// A null or empty directory ends the command with no export and no message.
			if (string.IsNullOrEmpty(directory))
			{
				return;
			}

			try
			{
				ScheduleFileControl.ExportSchedules(directory);
				InfoBoxWPF.ShowMessage(Localizable.Strings.FileExportedSuccessfully);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
