/*
 * Opens the server information document and fills it with detailed server info fetched from the
 * client's current server. The context menu requires a selected, connected server that is either
 * the in-process host or listening and reachable, and the toolbar requires the server not to be
 * down. Only ServerException is caught and shown, so other exceptions propagate.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandServerInfo : ServerExplorerCommandBase
    {
        public ServerExplorerCommandServerInfo()
        {
            Name = "Server Information";
            Descriptor = Localizable.Commands.ServerExplorerCommandServerInfo;
            var menuImage = IconManager.GetImage(Localizable.Images.Info16);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        public override bool PopupEnabled => CanEnableCommand();

        public override bool Enabled => !IsServerDown();

        /// <summary>
        /// The in-process host skips the listening and reachability checks, but a connected status
        /// is required in every case.
        /// </summary>
        private bool CanEnableCommand() =>
            SelectedServer != null
            && (SelectedServer.Connection.Host == ServerConstants.InprocServerName || (SelectedServer.IsServerListening && SelectedServer.Status != ServerMonitoringStatus.NotReachable))
            && SelectedServer.Connection.Status == ServerConnectionStatus.Connected;

        protected override async Task PerformAsync()
        {
            try
            {
                // The as-cast yields null when the current proxy lacks the async interface.
                var serverProxy = JaldaLinContext.Client.Servers.Current as ITransferServerProxyAsync;

                // With no current server the command ends without opening a window.
                if (JaldaLinContext.Client.Servers.Current == null)
                    return;

                var serverInfoWindow = OpenServerDocument(typeof(DocumentWindowServerInfoWpf), out var isNewWindow) as DocumentWindowServerInfoWpf;

                // A null argument is passed to the detailed info request.
                var serverInfo = await serverProxy.GetServerInfoDetailedAsync(null);

                // Only a newly opened window receives the fetched info. An already open window
                // keeps its existing content.
                if (isNewWindow)
                    serverInfoWindow.ServerInfo = serverInfo;
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
