/*
 * Studio toolbar variant of the role command: it targets the toolbar's current cluster and adds a
 * selected-cluster check to the inherited enabling rules.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandRoleForStudioToolbar : ServerExplorerCommandRole
    {
        public override bool Enabled => SelectedCluster != null && base.Enabled && !IsServerDown();

        protected override ClusterInfo SelectedCluster => GetCurrentToolbarCluster();
    }
}
