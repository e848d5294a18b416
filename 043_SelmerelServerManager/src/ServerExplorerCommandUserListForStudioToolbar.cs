/*
 * Toolbar variant of the user list command; it takes its cluster from the toolbar and is enabled
 * only when one is present.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandUserListForStudioToolbar : ServerExplorerCommandUserList
    {
        public override bool Enabled => SelectedCluster != null && base.Enabled && !this.IsServerDown();

        protected override ClusterInfo SelectedCluster
        {
            get
            {
                return GetCurrentToolbarCluster();
            }
        }
    }
}
