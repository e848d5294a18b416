/*
 * Binds the second deployment command to the cluster selected in the studio toolbar, enabling it
 * only when a cluster is chosen and the server is up.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandDeployment22ForStudioToolbar : ServerCommandDeployment2
    {
        public override bool Enabled => SelectedCluster != null && !IsServerDown();

        protected override ClusterInfo SelectedCluster => GetCurrentToolbarCluster();
    }
}
