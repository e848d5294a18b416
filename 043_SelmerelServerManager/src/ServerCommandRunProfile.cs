/*
 * Starts a profile-only transfer job for the active document, but only when that document is a
 * transfer window. A transfer error is shown in a dialog.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandRunProfile : ServerCommandBase
	{
		public ServerCommandRunProfile()
		{
			Name = "RunProfiler";
			Descriptor = Localizable.Commands.ServerCommandRunProfile;
			var image = IconManager.GetImage(Localizable.Images.Watch16);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			try
			{
				if (!(IdeManager.Instance.SelectedDocument is ITransferWindow))
				{
					return;
				}

				var transferWindow = IdeManager.Instance.SelectedDocument;

				var fileName = transferWindow.FileName;
				if (string.IsNullOrEmpty(fileName))
				{
					// An unsaved document has no file name, so its window text names the job
					// instead.
					fileName = transferWindow.Text;
				}

				TransferStarter.Start(new Job(((ITransferWindow)transferWindow).Setting, fileName)
				{
					// Marks the job as profile-only and sets its profiling step to waiting to be
					// prepared.
					XferJobInfo = { ProfileOnly = true, ProfileOnlyProcessingStep = ProcessingStep.WaitingToBePrepared }
				}, true);
			}
			catch (TransferException te)
			{
				InfoBoxInvoker.ShowError(this.Form, te);
			}
		}
	}
}
