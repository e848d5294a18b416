/*
 * Writes the schedule control's current task to an XML file the user chooses, using the
 * scheduled-job transfer persister. A null or empty path ends the command. Only a CPException from
 * the save is caught and shown in an error box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class ExportTaskToXml : SchedulerCommandBase
	{
		public ExportTaskToXml()
		{
			Name = "ExportTaskToXml";
			Descriptor = Localizable.Commands.ExportTaskToXml;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Run16);
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null && ScheduleFileControl.CurrentTask != null;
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
			var awf =
				GetFileToWrite(Localizable.Strings.TaskInformationFile, FileType.Sched, "TaskInformationFile");

			if (string.IsNullOrEmpty(awf))
			{
				return;
			}

			// The persister is built with a null host, as in the import and copy commands.
			var persister = new ScheduledJobTransferPersister(null);

			try
			{
				persister.SaveXmlToFile(ScheduleFileControl.CurrentTask, awf);
			}
			catch (CPException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}
