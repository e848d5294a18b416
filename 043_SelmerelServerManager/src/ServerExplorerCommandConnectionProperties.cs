/*
 * Command that opens the connection document for the selected server. It is offered only when a
 * server is selected, is not the in-process server, and is disconnected.
 */
using Selmerel.WindowsControls;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{

	public class ServerExplorerCommandConnectionProperties : ServerExplorerCommandBase
	{
		public ServerExplorerCommandConnectionProperties()
		{
			Descriptor = Localizable.Commands.ServerExplorerCommandConnectionProperties;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Connect16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// SelectedServer is null-checked first, so the Connection reads only run when a
				// server is selected.
				return SelectedServer != null && SelectedServer.Connection.Host != ServerConstants.InprocServerName && SelectedServer.Connection.Status == Core.ServerConnectionStatus.Disconnected;
			}
		}

		protected override void Perform()
		{
			bool alreadyOpen;
			DocumentWindowServerConnection documentWindow = (DocumentWindowServerConnection)OpenServerDocument(typeof(DocumentWindowServerConnection), out alreadyOpen);
			// Only an already-open window receives the connection here. The Clone() result goes
			// through `as`, so a clone of another type arrives as null.
			if (alreadyOpen) documentWindow.SetServerConnection(SelectedServer.Connection.Clone() as Transfer.ServerConnection, true);

		}
	}
}
