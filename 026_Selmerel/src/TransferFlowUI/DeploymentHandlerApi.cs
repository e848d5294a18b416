/*
 * Supplies API flows that already exist for deployment. Asking for the deployment paths first runs
 * versioning, which hands this handler to a version handler that sets version info and then to a
 * verifier that checks the flows. Only after that does it return a new list copied from the
 * artifact paths. The orchestrator and version builder are public fields set in the constructor;
 * this class never reads them itself.
 */
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DeploymentHandlerApi : DeploymentHandlerBase, IBuiltInApiFlow
    {
        public StringList ApiFlowToDeploy => this.ArtifactPaths;
        public AutoDeploymentOrchestrator AutoDeploymentOrchestrator;
        public TransferControls.DeploymentVersionBuilder DeploymentVersionBuilder;

        public DeploymentHandlerApi(StringList paths, AutoDeploymentOrchestrator depOrchestrator) : base(paths)
        {
            AutoDeploymentOrchestrator = depOrchestrator;
            DeploymentVersionBuilder = new TransferControls.DeploymentVersionBuilder();
        }

        #region Api versioning

        private void PerformApiVersioning()
        {
            SetApiVersionInfo();
            VerifyApiFlows();
        }

        private void VerifyApiFlows()
        {
            var deploymentVerifier = new ApiDeploymentVerifier(this);
            deploymentVerifier.VerifyApiFlows();
        }

        private void SetApiVersionInfo()
        {
            var deploymentVersionHandler = new ApiDeploymentVersionHandler(this);
            deploymentVersionHandler.SetApiVersionInfo();
        }
        #endregion

        public override StringList GetDeploymentArtifactPaths()
        {
            // Versioning runs before the copy is made, so any change the version handler or
            // verifier makes to ApiFlowToDeploy shows up in the returned list.
            PerformApiVersioning();
            return new StringList(this.ApiFlowToDeploy);
        }
    }
}
