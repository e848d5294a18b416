/*
 * Command that connects the server node selected in the explorer. The context menu entry appears
 * only for a selected node that is disconnected and is not the in-process server.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.Transfer.UiSupport;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandConnectServer : ServerExplorerCommandBase
	{
		public ServerExplorerCommandConnectServer()
		{
			Descriptor = Commands.ServerExplorerCommandConnectServer;
			ImageSource mc = IconManager.GetImage(Images.ServerConnect16);
			MenuImage = mc;
			ToolbarImage = mc;
		}

		public override bool PopupEnabled
		{
			get
			{
				return SelectedServer != null
					&& SelectedServer.Text != ServerConstants.InprocServerName
					&& SelectedServer.Connection.Status == ServerConnectionStatus.Disconnected;
			}
		}

		protected override void Perform()
		{
			SelectedServer.Connection.Connect();
			// Marks user options as needing a save once the connect call has returned.
			UserOptions.NeedsSaving = true;
		}
	}
}
