/*
 * Performs resource catalog actions on the node selected in the server browser: deleting one
 * artifact, deleting all artifacts under a parent node, and deploying a project catalog to the
 * landlord. Each action checks the selected node's type, asks for confirmation and runs the server
 * call on a background task. The deletions then remove the node and start an unawaited wait on a
 * CatalogArtifactMonitor, which is stopped whether it finishes or fails. All deletions from one
 * manager share that single monitor.
 */
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class ResourceCatalogServerBrowserManager
    {
        private readonly ServerBrowserControlWPF _View;
        private readonly CatalogArtifactMonitor _monitor = new CatalogArtifactMonitor();

        public ResourceCatalogServerBrowserManager(ServerBrowserControlWPF control)
        {
            _View = control;
        }

        /// <summary>
        /// Read from the view on each use; when it is null the server calls below are skipped
        /// through the null-conditional operator.
        /// </summary>
        private ITransferServerProxy Server => _View.Server;

        public async Task DeleteArtifact()
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            // Any other node type, including null, returns without a prompt.
            if (selectedNode is not TreeNodeResourceCatalogArtifact node)
                return;

            var result = InfoBoxWPF.ShowWarningYesNo(string.Format(Localizable.Messages.DoYouWantToDeleteTheArtifact.Text, node.Artifact.ArtifactPath));

            // Only an explicit No cancels; every other dialog result goes on to delete.
            if (result == MessageBoxResult.No)
                return;

            var deployment =
                JaldaLinContext.Client.Servers.Current.GetArtifactDeployment(new CatalogArtifactFilter
                {
                    DeploymentId = node.Artifact.DeploymentId,
                }, null);

            await Task.Run(
                  () =>
                  {
                      Server?.DeleteArtifactByPath(node.Artifact.ArtifactPath);
                  });

            // The refresh is async void and is not awaited, so the node leaves AllNodes while the
            // monitor is still waiting.
            RefreshServerAndDataSourceBrowsers(node?.Artifact?.ArtifactPath);
            _View.AllNodes.Remove(node);

            return;
        }

        public async Task DeleteAllArtifact()
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            if (selectedNode is not TreeNodeResourceCatalogArtifactParent node)
                return;

            var dialogResult = InfoBoxWPF.ShowWarningYesNo(string.Format(Localizable.Messages.AreYouSureYouWantToDeleteP0.Text, _View.SelectedNode.Text));

            if (dialogResult == MessageBoxResult.No)
                return;

            List<ResourceCatalogArtifact> allArtifacts = new List<ResourceCatalogArtifact>();

            // The cast requires every child to be an artifact node, or the loop throws. Deletions
            // run one at a time, so a failure midway leaves earlier artifacts deleted while the
            // parent node stays in the tree.
            foreach (TreeNodeResourceCatalogArtifact childnode in node.Nodes)
            {
                await Task.Run(
                    () =>
                    {
                     Server?.DeleteArtifactByPath(childnode.Artifact.ArtifactPath);
                    });

                allArtifacts.Add(childnode.Artifact);
            }
            // The parent node is removed only after every child deletion has finished.
            _View.AllNodes.Remove(node);
            RefreshServerAndDataSourceBrowsers(allArtifacts);

            return;
        }
        /// <summary>
        /// Errors from the monitor become a toast rather than propagating, since nothing awaits
        /// this method.
        /// </summary>
        private async void RefreshServerAndDataSourceBrowsers(string artifactPath)
        {
            try
            {
                await _monitor.MonitorCatalogArtifactDeletion(artifactPath);
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
            finally
            {
                // Runs on both success and failure, so the shared monitor never stays active after
                // a wait ends.
                _monitor.StopMonitoring();
            }
        }
        private async void RefreshServerAndDataSourceBrowsers(IEnumerable<ResourceCatalogArtifact> artifacts)
        {
            try
            {
                await _monitor.MonitorBuilkCatalogArtifactDeletion(artifacts);
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
            finally
            {
                _monitor.StopMonitoring();
            }
        }

        /// <summary>
        /// The flag is passed straight to the server: the tools command sends true and the
        /// templates command sends false.
        /// </summary>
        internal async Task DeployToLandlord(bool isToolDeployment)
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            if (selectedNode is not TreeNodeProjectCatalog node)
                return;

            var dialogResult = InfoBoxWPF.ShowYesNo(
                string.Format(Localizable.Messages.DoYouWantToDeployTheArtifact.Text, node.ProjectCatalog.Name));

            if (dialogResult == MessageBoxResult.No)
                return;

            await Task.Run(
                    () =>
                    {
                        Server?.DeployArtifactToLandlord(node.ProjectCatalog.Id, isToolDeployment);
                    });
        }
    }
}
