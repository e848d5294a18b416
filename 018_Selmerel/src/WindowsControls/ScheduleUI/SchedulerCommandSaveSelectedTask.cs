/*
 * Saves the schedule control's current task after several checks: its resolved file must exist, it
 * must pass the license check and verification, and for a remote server with the file on a local
 * drive the user must agree to continue. The enabled test first accepts pending parameter changes.
 * It then rejects tasks that lack the file path, deployment or start item their kind needs.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandSaveSelectedTask : SchedulerCommandBase
	{
		public SchedulerCommandSaveSelectedTask()
		{
			Descriptor = Localizable.Commands.SchedulerCommandSaveSelectedTask;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
		}

		public override bool PopupEnabled
		{
			get
			{
				var task = ScheduleFileControl?.CurrentTask;

				// Dirty parameters enable saving even without a current task or with the schedule
				// controls disabled, because this test comes before those checks.
				if (ScheduleFileControl != null && ScheduleFileControl.HasDirtyParameters)
				{
					return true;
				}

				if (ScheduleFileControl == null || task == null ||
					!ScheduleFileControl.NotificationAndScheduleControlEnabled)
				{
					return false;
				}

				if (string.IsNullOrEmpty(task.FilePath) && task.IsFile)
				{
					return false;
				}

				// For example, a non-file task with DeploymentId 0 or with an empty start item is
				// rejected. A file task with a non-empty path is rejected only when the path is a
				// Dfx file and its start item is null.
				if ((task.DeploymentId == 0 && !task.IsFile) ||
					(string.IsNullOrEmpty(task.ArchiveStartItem) && !task.IsFile) || (
						 task.ArchiveStartItem == null &&
						 task.FilePath.GetFileType() == FileType.Dfx && task.IsFile))
					return false;

				return true;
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
			try
			{
				if (ScheduleFileControl == null || ScheduleFileControl.CurrentTask == null)
					return;

				// Existence is checked on the resolved UNC path, not on the raw FilePath.
				if (!FilePath.FileExists(ScheduleFileControl.CurrentTask.FilePathResolved.UncPath))
				{
					InfoBoxWPF.ShowError(
						string.Format(Localizable.Strings.File0DoesNotExist,
						              ScheduleFileControl.CurrentTask.FilePathResolved.UncPath));
					return;
				}

				// A license failure throws a ServerException, which the catch below shows in the
				// form's error box.
				CheckLicense(ScheduleFileControl.CurrentTask);


				VerificationContext context = new VerificationContext();
				ScheduleFileControl.CurrentTask.Verify(context);

				// Only the first verification message is shown, and the save is skipped.
				if (context.Messages.Count > 0)
				{
					InfoBoxWPF.Show(context.Messages[0].Message);
					return;
				}

				// Warning that the file is on a drive accessible from Host Machine but not remote server
				if (ScheduleFileControl.Server.IsRemote &&
					FilePath.IsLocalDrive(ScheduleFileControl.CurrentTask.FilePath) &&
					!(InfoBoxWPF.ShowYesNo(
						Localizable.Messages.ScheduledJobFileIsLocatedOnALocalDrive_ThisMayNotBeAccessibleToTheRemoteServer_DoYouWishToProceed.Text) ==
					  System.Windows.MessageBoxResult.Yes))
					return;
				
				// Reached only after every check passed and any local-drive warning was answered
				// Yes.
				ScheduleFileControl.SaveCurrentTask();
			}
			catch (ServerException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}
