/*
 * Opens a new scheduler document, sets its file type to scheduled task and gives it the IDE's next
 * default document name. The command is always enabled.
 */
using System;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandScheduleNewTask : ServerExplorerCommandBase
	{
		public ServerCommandScheduleNewTask()
		{
			Descriptor = Localizable.Commands.ServerCommandScheduleNewTask;
			ImageSource image = IconManager.GetImage(Localizable.Images.Task16, ImageMode.Add);
			MenuImage = image;
			ToolbarImage = image;
		}

		public override bool PopupEnabled => true;

		public override bool Enabled => PopupEnabled;

		protected override void Perform()
		{
			try
			{
				// The cast throws if the IDE returns a different document type. The catch below
				// then routes that error to the server exception handler.
				var document = (DocumentWindowScheduler2WPF)IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowScheduler2WPF));
				document.Activate(true);
				document.FileTypes = FileType.ScheduledTaskFile;
				document.Text = IdeManager.Instance.GetNextDocumentName(document);
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}
	}
}
