/*
 * Redeploys a flow's existing deployment. The retriever finds the deployment matching the file and
 * its catalog document. The deployment's artifacts are read from the server and deployed again
 * into that same deployment through AutoApiDeploymentOrchestrator. Their paths are then recorded
 * in the caller's dictionary so they are not deployed a second time.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System.Threading.Tasks;
using Selmerel.Transfer;
using System.Linq;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class ExistingDeploymentHandler
    {
        /// <summary>
        /// Artifact paths of the existing deployment, filled in by HandleExisitngDeployment.
        /// </summary>
        protected string[] _FlowToUpdate;
        protected Deployment _ExistingDeployment;
        protected string FilePath { get; set; }
        protected string CurrentProjectPath => JaldaLinContext.ProjectController?.CurrentProjectPath;

        public ExistingDeploymentHandler(string filepath)
        {
            FilePath = filepath;
        }

        protected ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        public async Task UpdatedExistingDeploymentWithNewCar(CatalogDocument catalogDocument, KeyValueDict flowsToUpdate)
        {
            try
            {
                if (catalogDocument is null)
                    return;

                _ExistingDeployment = new ExistingDeploymentRetriever().Get(FilePath, catalogDocument);
                if (_ExistingDeployment != null)
                {
                    await HandleExisitngDeployment(catalogDocument);
                    // Paths are recorded only after the redeployment finished without throwing.
                    SetUpdatedFlows(flowsToUpdate);
                }
            }
            catch (VerificationException ex)
            {
                throw new Exception(ex.Message);
            }
            catch (Exception)
            {

                return;
            }

        }

        private void SetUpdatedFlows(KeyValueDict flowsToUpdate)
        {
            if (_FlowToUpdate == null || _FlowToUpdate.Length == 0)
                return;

            // TryAdd ignores paths that are already recorded; the value is only a marker.
            _FlowToUpdate.ForEach(flow => flowsToUpdate.TryAdd(flow, "updated"));
        }

        protected async Task HandleExisitngDeployment(CatalogDocument catalogDocument)
        {
            var artifacts = Server?.GetArtifacts(new CatalogArtifactFilter { DeploymentId = _ExistingDeployment.Id });

            // The count check also keeps AutoApiDeploymentOrchestrator from receiving an empty
            // list, which it rejects.
            if (artifacts != null && artifacts.Count() > 0)
            {
                _FlowToUpdate = artifacts
                    .Select(artifact => artifact.FilePath.UncPath).ToArray();

                await BuildNewCarAndUpdateDeployment();
            }
        }

        protected async Task BuildNewCarAndUpdateDeployment()
        {
            if (string.IsNullOrWhiteSpace(CurrentProjectPath))
                throw new Exception(Messages.ProjectPathIsNull.Text);

            DeploymentOrchestrator.ThrowIfClusterDirectoryNotExist(JaldaLinContext.Client.Servers.Current.ClusterSettings);

            await VerifyAndDeploy();
        }

        private async Task VerifyAndDeploy()
        {
            // Reusing the retrieved deployment sends the artifacts into it instead of into a new
            // one.
            var deploymentOrchestrator = new AutoDeploymentOrchestrator { Deployment = _ExistingDeployment };
            var deploymentHandler = new AutoApiDeploymentOrchestrator(new StringList(_FlowToUpdate), deploymentOrchestrator);

            await deploymentHandler.DeploySilently();
        }
    }
}
