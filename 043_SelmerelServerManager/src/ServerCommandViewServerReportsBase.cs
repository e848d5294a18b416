/*
 * Base for commands that show server process reports; they run asynchronously and use the
 * reporting descriptor. Enabled needs a server node selected in the explorer tree whose server is
 * listening and whose connection status is Connected.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace  Selmerel.ServerManager
{
	public abstract class ServerCommandViewServerReportsBase : ServerExplorerCommandClusterCommandBase
	{
		protected ServerCommandViewServerReportsBase()
		{
            Descriptor = Commands.ServerProcessReporting;
            IsAsync = true;
         }

        public override bool Enabled
        {
            get
            {
                // The local copy only guards against null; the later checks read SelectedServer
                // again.
                var s = SelectedServer;
                return
                    s != null
                    && SelectedServer.IsServerListening
                    && SelectedServer.Connection.Status == ServerConnectionStatus.Connected;
            }
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
		}
	}
}
