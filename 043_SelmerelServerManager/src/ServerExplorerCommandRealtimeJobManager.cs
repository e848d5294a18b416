/*
 * Real-time job manager command on the server-monitoring base. The constructor sets only its
 * descriptor and the cluster-jobs image used for menu and toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandRealtimeJobManager : ServerCommandMonitorServerBase
    {
        public ServerExplorerCommandRealtimeJobManager()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandRealtimeJobManager;
            var menuImage = IconManager.GetImage(Localizable.Images.ClusterJobs);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }
    }
}
