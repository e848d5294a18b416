/*
 * Copies the schedule control's current task to the server returned by GetServer and saves it
 * there as a scheduled job. It reports success in a message box and shows a ServerException in an
 * error box. The command is enabled only while there is a current task.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public partial class CopyToServer : SchedulerCommandBase
	{
		public CopyToServer()
		{
			Name = "CopyToServer";
			Descriptor = Localizable.Commands.CopyToServer;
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
			var server = GetServer();

            // A null server ends the command with no copy and no message.
            if (server == null)
			    return;

			try
			{
                // The task is cloned through the transfer persister with a null host. Its Id is
                // then reset to 0, so the saved object is a copy that does not carry the current
                // task's Id.
                var jobInformation = new ScheduledJobTransferPersister((IServerComponentHost)null).CloneObject(ScheduleFileControl.CurrentTask);
                jobInformation.Id = 0;
                server.SaveScheduledJob(jobInformation);
                InfoBoxWPF.ShowMessage(Localizable.Messages.JobCopiedSuccessfully.Text);
			}
			catch (ServerException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
    }
}
