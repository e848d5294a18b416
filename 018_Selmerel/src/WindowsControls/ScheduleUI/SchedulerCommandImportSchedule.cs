/*
 * Lets the user pick schedule files and passes the whole set to the schedule control's
 * ImportSchedules. The call is awaited so that any exception lands in this command's error box.
 * Only an attached control is needed to enable it.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandImportSchedule : SchedulerCommandBase
	{
		public SchedulerCommandImportSchedule()
		{
			Descriptor = Localizable.Commands.SchedulerCommandImportSchedule;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Import);
			IsAsync = true; 
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null;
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
			// Sched is the same file type the single-task XML export and import commands use.
			var fileType = FileType.Sched;

			var files =
				GetFilesToRead(Localizable.Strings.SchedulerFiles, fileType, "_FileOpenDefaltTag");
			
			// A null or empty selection stops the command before the import.
			if (files == null || files.Length == 0)
			{
				return;
			}

			try
			{
				await ScheduleFileControl.ImportSchedules(files);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
