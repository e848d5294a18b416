/*
 * Deploys every API flow under a selected project folder in one run. The flow paths are gathered
 * first, so an empty folder fails before any window opens. A preferences window then supplies the
 * deployment, the namespaces in error and the test-flow choice. The bulk run executes on a worker
 * thread, and the server and data source browsers are refreshed once it finishes; any exception
 * ends in an error box.
 */
namespace Selmerel.TransferControls
{
    using Core;
    using Selmerel.DataTransfer;
    using Selmerel.TransferFlowUI;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Transfer;
    using WindowsControls;
    using Localization;
    using Versioning;

    internal class ProjectExplorerCommandDeployApiFlowBulk : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandDeployApiFlowBulk()
        {
            this.Descriptor = Localizable.Commands.DeployAPIFlowBulk;

            var image = IconManager.GetImage(Localizable.Images.DeployApi);

            this.MenuImage = image;
            this.ToolbarImage = image;

            this.IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Throws InvalidCastException when the selected item is not a folder; the catch
                // below reports it.
                var itemFolder = (ProjectItemFolder)CurrentItem;

                var apiFlows = GetApiFlows(itemFolder);

                var form = new FormDeployBulkApisWPF
                {
                    CurrentProjectFolder = CurrentItem.GetItemPath()
                };

                // Show deployment preferences form
                if (form.ShowDialog() == false)
                {
                    // Only an explicit false cancels; a null dialog result still goes on with the
                    // deployment.
                    return;
                }

                var deployment = form.GetDeployment();
                var errorNs = form.GetNamespacesInError();

                // get current project folder path (REST)
                deployment.Options.RestTopFolderPath = Versioning.Project.Current.GetRelativePath(Versioning.Project.Current.GetPath(itemFolder));

                // perform bulk deployment
                var bulkDeployment = new BulkApiFlowDeployment(apiFlows, deployment, form.GenerateTestFlow);

                // Task.Run keeps the bulk start off the UI thread while the command awaits it.
                await Task.Run(() => bulkDeployment.Start(errorNs));

                RefreshServerAndDataSourceBrowsers(deployment);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private static List<string> GetApiFlows(ProjectItemFolder itemFolder)
        {
            // find all Api flows
            var apiFlows = new List<string>();

            var pathItems = Versioning.Project.Current.GetApisWithFolderName(itemFolder, FileType.ModelActivity);

            if (pathItems.Count == 0)
            {
                throw new Exception(Localizable.Strings.NoApiFlowsToDeploy);

            }

            // Each folder's list of paths is appended in turn, flattening the dictionary values
            // into one list.
            pathItems.Values.ForEach(apiFlows.AddRange);

            var deploymentHandler = new DeploymentCommandsHandler();
            deploymentHandler.CheckEnabledForCatalog(apiFlows);
            return apiFlows;
        }
    }
}
