/*
 * Server component that builds the deployment config cache when it starts and publishes it on the
 * shared context. It then refreshes that cache on each pulse.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal class ServerComponentDeploymentManager : ServerComponentBase
    {
        public ServerComponentDeploymentManager(IServerComponentHost host)
            : base(host)
        {
            PulseCount = 10;
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.DeploymentManager;

        private DeploymentConfigCache DeploymentConfigCache =>
            JaldaLinContext.DeploymentConfigCache as DeploymentConfigCache;

        protected override void OnStart()
        {
            base.OnStart();

            // The cache is fully loaded before it is assigned to the context, so other code
            // reading the context gets a populated cache. The Pulse call that follows runs a
            // refresh straight away.
            var deploymentConfigCache = new DeploymentConfigCache();
            deploymentConfigCache.LoadActiveDeployments();
            JaldaLinContext.DeploymentConfigCache = deploymentConfigCache;

            Pulse();
        }

        protected override void Pulse()
        {
            JaldaLinContext.DeploymentConfigCache?.RefreshActiveDeployments();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The property uses an as cast, so the cache is disposed only when the context
                // holds this concrete DeploymentConfigCache; otherwise it is null and skipped.
                DeploymentConfigCache?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
