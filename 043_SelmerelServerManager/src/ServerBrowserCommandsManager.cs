/*
 * Deletes either the selected deployment or every deployment on the current server, each only
 * after a yes/no prompt. A single deletion first closes the runtime trace windows tied to the
 * deployment's REST operations. It then removes the node from the tree, deletes the deployment on
 * the server, starts monitoring that deletion and finally drops the deployment from the view's
 * dictionary. The view given to the constructor supplies the selection and all tree changes, and
 * one DeploymentMonitor is shared by both deletion paths.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.ServerManager
{
    public class ServerBrowserCommandsManager
    {
        private readonly ServerBrowserControlWPF _View;
        private readonly DeploymentMonitor _monitor = new DeploymentMonitor();

        public ServerBrowserCommandsManager(ServerBrowserControlWPF control)
        {
            _View = control;
        }

        /// <summary>
        /// Only deployment nodes qualify, and the nodes titled "PublishingDashboardGraphs" and
        /// "Dashboards" are excluded even though they are deployment nodes.
        /// </summary>
        public bool CanRemove()
        {
            return _View.SelectedNode is TreeNodeDeployment &&
                (_View.SelectedNode.Text != "PublishingDashboardGraphs" && _View.SelectedNode.Text != "Dashboards");
        }

        public async Task RemoveSelcted()
        {
            var node = _View.SelectedNode;
            var result = InfoBoxWPF.ShowYesNo((string.Format(Messages.AreYouSureYouWantToDeleteRESTDeploymentP0.Text, node.Text)));
            if (result == MessageBoxResult.Yes)
            {
                // should only be able to remove deployments. Check handled above
                if (node is not TreeNodeDeployment deploymentNode)
                    return;
                // The trace windows are found through this node's child operation nodes, so this
                // runs before the node leaves the tree.
                CloseTraceDocumentWindowsForDeploymentEndpoints(node as TreeNodeDeployment);
                _View.RemoveFromTree(node);
                // If the server delete throws, the node is already gone from the tree and
                // RemoveFromDictionary below is never reached.
                await JaldaLinContext.Client.Servers.CurrentAsync.DeleteDeploymentAsync(deploymentNode.Deployment);
                // This is async void, so RemoveFromDictionary runs without waiting for the
                // monitoring to finish.
                RefreshServerAndDataSourceBrowsers(deploymentNode.Deployment);
                _View.RemoveFromDictionary(deploymentNode.Deployment);
            }
        }

        private void CloseTraceDocumentWindowsForDeploymentEndpoints(TreeNodeDeployment selectedNode)
        {
            var windowsToBeClosed = GetTraceDocumentWindowsForDeploymentEndpoints(selectedNode);

            windowsToBeClosed.ForEach(window => window.CloseHolder());
        }

        private List<IDocumentWindowContentControl> GetTraceDocumentWindowsForDeploymentEndpoints(TreeNodeDeployment selectedNode)
        {
            // Where is lazy, so this filter runs again for every document window checked below.
            var allEndpointNodes = selectedNode.Nodes.Cast<TreeViewNode>().Where(nodes => nodes is TreeNodeRestOperation);
            var identifiedEndpointWindows = new List<IDocumentWindowContentControl>();
            foreach (var docWindow in IdeManager.Instance.DockManagerDocumentWindows)
            {
                if (docWindow is not DocumentWindowEndpointRuntimeTraceWPF runtimeWindow)
                    continue;

                // A window matches when any REST operation child has a TraceSessionId equal to the
                // window's EndpointTraceSessionID.
                if (allEndpointNodes.Any(endpoint => ((TreeNodeRestOperation)endpoint).Endpoint.TraceSessionId ==
                                                     runtimeWindow.EndpointTraceSessionID))
                {
                    identifiedEndpointWindows.Add(docWindow);
                }
            }

            return identifiedEndpointWindows;
        }

        internal async Task RemoveAllDeployments()
        {
            if (InfoBoxWPF.ShowYesNo(Application.Current.MainWindow,
                    Messages.AreYouSureYouWantToDeleteAllDeployments.Text) == MessageBoxResult.Yes)
            {
                await JaldaLinContext.Client.Servers.CurrentAsync.RemoveAllDeployments();
                RefreshServerAndDataSourceBrowsers();
                _View.RemoveAllDeployments();
            }
        }

        /// <summary>
        /// An async void method cannot hand exceptions back to its caller, so failures are shown as
        /// a toast here.
        /// </summary>
        private async void RefreshServerAndDataSourceBrowsers(Deployment savedDeployment)
        {
            try
            {
                await _monitor.MonitorDeploymentDeletion(savedDeployment);                
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private async void RefreshServerAndDataSourceBrowsers()
        {
            try
            {
                await _monitor.MonitorBulkDeploymentDeletion();                
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
            finally
            {
                // Monitoring is stopped whether the bulk wait ends normally or throws.
                _monitor.StopMonitoring();
            }
        }
    }
}
