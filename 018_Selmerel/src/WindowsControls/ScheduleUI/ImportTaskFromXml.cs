/*
 * Reads a task from an XML file the user chooses and adds it to the schedule control, using the
 * same persister and Sched file type that ExportTaskToXml writes with. Unlike the export, it needs
 * only an attached control, not a current task.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class ImportTaskFromXml : SchedulerCommandBase
	{
		public ImportTaskFromXml()
		{
			Name= "ImportFromXml";
			Descriptor = Localizable.Commands.ImportTaskFromXml;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Run16);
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

		protected override void Perform()
		{
			var awf =
				GetFileToRead(Localizable.Strings.TaskInformationFile, FileType.Sched, "TaskInformationFile");

			if (string.IsNullOrEmpty(awf))
			{
				return;
			}

			var persister = new ScheduledJobTransferPersister(null);

			try
			{
				// Only a CPException from loading or adding is caught and shown; other exceptions
				// pass up to the caller.
				var si = persister.LoadXmlFromFile(awf);
				ScheduleFileControl.AddTask(si);
			}
			catch (CPException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}
