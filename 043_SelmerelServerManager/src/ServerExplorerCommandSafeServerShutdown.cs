/*
 * Asks the current server to shut down safely, after first asking for confirmation when jobs are
 * running. The command is available only for a selected server that is connected and listening, is
 * not the in-process host, and is not a REST server.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandSafeServerShutdown : ServerExplorerCommandBase
    {
        public ServerExplorerCommandSafeServerShutdown()
        {
            Name = "SafeShutdown";
            Descriptor = Localizable.Commands.ServerExplorerCommandSafeServerShutdown;
            var menuImage = IconManager.GetImage(Localizable.Images.StopServer16);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }

        public override bool PopupEnabled =>
            SelectedServer != null && SelectedServer.Connection.IsConnected && SelectedServer.IsServerListening && SelectedServer.Connection.Host != ServerConstants.InprocServerName && !SelectedServer.Connection.IsRestServer;

        /// <summary>
        /// The toolbar uses the same rule as the context menu.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                try
                {
                    var serverProxy = JaldaLinContext.Client.Servers.Current;

                    // Example: a RunningProcessesCount of 0 skips the prompt; any positive count
                    // asks first, and declining ends the command with no request sent.
                    if (serverProxy.GetServerInfo().RunningProcessesCount > 0)
                    {
                        if (!IsConfirmed(Form, "Server currently has jobs running. Server will wait till these jobs are completed before shutting down. Do you wish to continue?"))
                            return;
                    }

                    // Sent to the client's current server proxy, not to the explorer's selected
                    // node.
                    serverProxy.ServerOperation(ServerRequestType.SafeServerShutdown);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
