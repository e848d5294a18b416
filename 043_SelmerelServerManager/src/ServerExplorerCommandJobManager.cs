/*
 * Job manager command built on the server-monitoring base; the constructor supplies only the
 * descriptor and the cluster-jobs image shared by menu and toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandJobManager : ServerCommandMonitorServerBase
    {
        public ServerExplorerCommandJobManager()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandJobManager;
            var menuImage = IconManager.GetImage(Localizable.Images.ClusterJobs);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }
    }
}
