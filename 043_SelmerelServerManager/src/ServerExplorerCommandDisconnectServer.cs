/*
 * Disconnects the server selected in the explorer and flags user options for saving so the changed
 * connection state can be persisted. The command is offered only for a selected, connected server
 * that is not the in-process one.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandDisconnectServer : ServerExplorerCommandBase
    {
        public ServerExplorerCommandDisconnectServer()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandDisconnectServer;
            var menuImage = IconManager.GetImage(Localizable.Images.ServerDisconnect16);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }

        /// <summary>
        /// All three conditions must hold. The in-process server is matched by its display text,
        /// and it cannot be disconnected from here.
        /// </summary>
        public override bool PopupEnabled => SelectedServer != null && SelectedServer.Text != ServerConstants.InprocServerName && SelectedServer.Connection.Status == Core.ServerConnectionStatus.Connected;

        protected override void Perform()
        {
            SelectedServer.Connection.Disconnect();
            UserOptions.NeedsSaving = true;
        }
    }
}
