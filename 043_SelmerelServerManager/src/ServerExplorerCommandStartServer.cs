/*
 * Starts the server's Windows service on the selected server's host, then reconnects. The command
 * is offered only while the selected server is not listening. StartService builds a
 * ServiceController for that host, starts the service only from a stopped or stopping state, waits
 * for it to run, and asks the server explorer to refresh that host's status; any failure is shown
 * to the user.
 */
using System.ServiceProcess;

using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandStartServer : ServerExplorerCommandBase
    {
        public ServerExplorerCommandStartServer()
        {
           Name = "StartServer";
           Descriptor = Localizable.Commands.ServerExplorerCommandStartServer;
           var image = IconManager.GetImage(Localizable.Images.StartServer16);

           MenuImage = image;
           ToolbarImage = image;
        }      
        
        public override bool PopupEnabled
        {

            get
            {
                var server = SelectedServer;

                return server != null && !server.IsServerListening;
            }
        }

        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            // Connect still runs when StartService failed, because StartService only shows the
            // error and returns.
            StartService(SelectedServer.Connection.Host);

            // Hack: To reestablish connection
            SelectedServer.Connection.Connect();
        }

        private void StartService(object host)
        {
            string serverHost = (string)host;
            ServiceController svcController;

            try
            {
                svcController = new ServiceController(ServerConstants.ServiceName, serverHost);
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);

                return;
            }

            try
            {
                // A service that is already running or starting is left alone, but the status
                // refresh below still happens.
                if (svcController.Status == ServiceControllerStatus.Stopped || 
                    svcController.Status == ServiceControllerStatus.StopPending)
                {
                    svcController.Start();
                    // WaitForStatus throws if the service is not running within 15 seconds. The
                    // catch below reports that with a hint to check the host's event log.
                    svcController.WaitForStatus(ServiceControllerStatus.Running, new System.TimeSpan(0, 0, 15));
                }

                GetServerExplorer().RefreshServerStatus(serverHost);
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex, $"{ex.Message} Please check event log on {host}", null);
            }
        }
    }
}
