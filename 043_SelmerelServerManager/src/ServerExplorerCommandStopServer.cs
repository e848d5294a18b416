/*
 * Stops the server's Windows service on the selected host after checking for running jobs. The
 * command needs a selected, connected, listening server that is neither the in-process server nor
 * a REST server. Perform asks the server for monitoring info through a transfer proxy and asks for
 * confirmation when jobs are running. StopService then stops the service, waits for it and
 * refreshes the explorer's status for that host.
 */
using System.ServiceProcess;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandStopServer : ServerExplorerCommandBase
    {
        public ServerExplorerCommandStopServer()
        {
           Name = "StopServer";
           Descriptor = Localizable.Commands.ServerExplorerCommandStopServer;
           var image = IconManager.GetImage(Localizable.Images.StopServer16);

           MenuImage = image;
           ToolbarImage = image;
        }

        public override bool PopupEnabled
        {
            get
            {
                return SelectedServer != null && 
                       SelectedServer.Connection.IsConnected && 
                       SelectedServer.IsServerListening &&
                       SelectedServer.Connection.Host != ServerConstants.InprocServerName &&
                       !SelectedServer.Connection.IsRestServer;
            }
        }

        /// <summary>
        /// Enabled mirrors PopupEnabled, so the toolbar button and the popup entry share the same
        /// conditions.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        private void StopService(object host)
        {
            try
            {
                string serverHost = (string)host;
                ServiceController svcController = new ServiceController(_ServiceName, serverHost);

                // When CanStop is false, the user gets a permissions hint instead of a Stop call.
                if (svcController.CanStop)
                {
                    try
                    {
                        svcController.Stop();
                        // This waits at most 15 seconds. A timeout throws into the inner catch, so
                        // the status refresh is skipped.
                        svcController.WaitForStatus(ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 15));

                        //refresh item status.
                        GetServerExplorer().RefreshServerStatus(serverHost);
                    }
                    catch (System.Exception ex)
                    {
                        InfoBoxWPF.ShowError(ex);
                    }
                }
                else
                {
                    InfoBoxWPF.ShowMessage(string.Format("{0} can't be stopped. Please check if you have permissions to stop the service.", _ServiceName));
                }
            }
            catch (System.Exception ex)
            {
                // The outer catch covers failures while building the controller or reading
                // CanStop.
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override void Perform()
        {
            try
            {
                ITransferServerProxy server = JaldaLinContext.Client.Servers.CreateTransfer(SelectedServer.Connection.URI, SelectedServer.Connection.Timeout);
                ServerMonitoringInfo info = server.GetServerInfo();

                // With zero running processes the stop goes ahead without asking. Declining the
                // prompt cancels the stop.
                if (info.RunningProcessesCount > 0 && !IsConfirmed(Form, "Server currently has jobs running. These jobs will be terminated if you stop the server. Do you wish to continue?"))
                {
                    return;
                }

                StopService(SelectedServer.Connection.Host);
            }

            catch (System.Exception ex)
            {
                // Failures reaching the server for its info are shown against Form, and the
                // service is then left untouched.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
