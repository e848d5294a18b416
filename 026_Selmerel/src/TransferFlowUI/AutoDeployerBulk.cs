/*
 * Bulk variant of automatic deployment. It collects the committed flows and first redeploys into
 * any existing deployment that already holds them. Every flow redeployed that way is removed, and
 * whatever is left is deployed as a new, uniquely named deployment through
 * AutoApiDeploymentOrchestrator. Any failure ends as an error toast.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class AutoDeployerBulk : AutoDeployerBase
    {
        private StringList _FlowToDeploy;
        /// <summary>
        /// Keys are artifact paths already redeployed into an existing deployment; the values are
        /// only markers.
        /// </summary>
        private KeyValueDict _AlreadyUpdatedFlows;

        protected override async Task StartDeploymentProcess()
        {
            try
            {
                await StartDeploymentTask();
            }
            catch (Exception ex)
            {
                ShowError($"Error while deploying {ProjectName}\nError: {ex.Message}\nStackTrace:{ex.StackTrace}");
            }
        }

        protected async Task StartDeploymentTask()
        {
            if (string.IsNullOrWhiteSpace(CurrentProjectFolder))
                throw new Exception(Messages.ProjectPathIsNull.Text);

            await VerifyAndDeploy();
        }

        private async Task VerifyAndDeploy()
        {
            // Throws when the commit yields no deployable paths; the catch in
            // StartDeploymentProcess turns that into a toast.
            _FlowToDeploy = GetCommitedFlows();
            _AlreadyUpdatedFlows = new KeyValueDict();

            var deploymentName = GetUniqueDeploymentName();
            CheckDeploymentDirectory();

            await UpdateIfExistingDeployment();
            if (_FlowToDeploy.Count <= 0) return;

            await AddNewDeployment(deploymentName);
        }

        protected async Task AddNewDeployment(string deploymentName)
        {
            var deploymentOrchestrator = GetDeploymentOrchestrator(deploymentName);
            var deploymentHandler = new AutoApiDeploymentOrchestrator(_FlowToDeploy, deploymentOrchestrator);
            await deploymentHandler.DeploySilently();
        }

        private async Task UpdateIfExistingDeployment()
        {
            var depVersionBuilder = new DeploymentVersionBuilder();
            foreach (var flow in _FlowToDeploy)
            {
                // One update of an existing deployment registers all of its artifacts, so later
                // flows of that deployment are skipped here.
                if (_AlreadyUpdatedFlows.ContainsKey(flow)) continue;

                var catalogDocument = depVersionBuilder.GetCatalogDocument(flow);

                if (catalogDocument is null ||
                    string.IsNullOrWhiteSpace(catalogDocument.Name) ||
                    string.IsNullOrWhiteSpace(catalogDocument.Namespace))
                    continue;

                await UpdateExistingDeployment(flow, catalogDocument);
            }

            // Removal happens after the loop, since changing the list while iterating it would
            // throw. A key must equal a committed path as a string for that path to be removed.
            _AlreadyUpdatedFlows.Keys.ForEach(flow => _FlowToDeploy.Remove(flow));
        }
        
        private async Task UpdateExistingDeployment(string flowPath, Transfer.CatalogDocument catalogDocument)
        {
            var existingDeploymentRetriever = new ExistingDeploymentHandler(flowPath);
            await existingDeploymentRetriever.UpdatedExistingDeploymentWithNewCar(catalogDocument, _AlreadyUpdatedFlows);
        }
    }
}
