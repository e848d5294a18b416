/*
 * Toolbar variant of the deployment command: it uses the toolbar's cluster and is enabled when one
 * exists and the server is up.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandVirtualModelDeploymentForStudioToolbar : ServerCommandVirtualModelDeployment
    {
        public override bool Enabled => SelectedCluster != null && !this.IsServerDown() ;

        protected override ClusterInfo SelectedCluster
        {
            get
            {
                return GetCurrentToolbarCluster();
            }
        }
    }
}
