/*
 * Opens the server health monitoring document for the selected cluster via the cluster base and
 * reports failures through HandleServerException. The command is marked asynchronous.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandMonitorServerCluster : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandMonitorServerCluster()
        {
            var menuImage = IconManager.GetImage(Localizable.Images.ClusterMonitor);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            Descriptor = Localizable.Commands.ServerExplorerCommandMonitorServerCluster;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Awaited inside the try block, so faults raised while opening the document are
                // caught below.
                await OpenClusterDocument(typeof(DocumentWindowServerHealthMonitoringInfoWPF));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
