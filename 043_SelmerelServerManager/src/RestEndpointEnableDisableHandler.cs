/*
 * Switches a REST endpoint between active and inactive from its tree node. Before activation it
 * looks through the REST operation nodes directly under each deployment node for another active
 * endpoint with the same resource, REST method and request type. If one exists, it shows the name
 * of that endpoint's deployment instead of changing anything. Otherwise it sends the new state to
 * the current server, toggles the node colors, refreshes the toolbar and updates the browser's
 * endpoint-deployment dictionary. LastDeployment carries the conflicting deployment's name from
 * the conflict check to the message.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Selmerel.ServerManager;

public class RestEndpointEnableDisableHandler
{
    string LastDeployment { get; set; } = string.Empty;

    readonly ServerBrowserControlWPF _View;

    public RestEndpointEnableDisableHandler(ServerBrowserControlWPF currentControl)
    {
        _View = currentControl;
    }

    /// <summary>
    /// Declared async void, so callers cannot await it; every exception is caught at the end of the
    /// method and shown as an error dialog.
    /// </summary>
    internal async void EnableDisableEndpoint(TreeNodeRestOperation treeNodeRestOperation, long deploymentId)
    {
        try
        {
            Endpoint endpoint = treeNodeRestOperation.Endpoint;
            // The deployment id is set on the endpoint before the conflict check and the server
            // update, so the update carries the deployment it belongs to.
            endpoint.DeploymentId = deploymentId;
            var deploymentStatusChanged = false;

            // Only activation is checked for conflicts; deactivating an endpoint is never blocked.
            if (!endpoint.IsActive)
            {
                deploymentStatusChanged = CheckForConflict(endpoint);
            }

            if (!deploymentStatusChanged)
            {
                // The flag is flipped locally before the server call; if the update throws, the
                // local flag is flipped back and the node color is not refreshed.
                endpoint.IsActive = !endpoint.IsActive;

                try
                {
                    await JaldaLinContext.Client.Servers.CurrentAsync.UpdateActiveEndpointStatus(endpoint);
                }
                catch
                {
                    endpoint.IsActive = !endpoint.IsActive;
                    throw;
                }

                // Runs only after the server accepted the change, so the node colors and
                // dictionary stay unchanged when the update fails.
                RefreshNodeStatus(treeNodeRestOperation);

                _View.UpdateEndpointDeploymentDictionary(endpoint);
            }

            else
            {
                InfoBoxWPF.ShowValidation(
                    string.Format(Localizable.Messages.AlreadyActiveEndpoint.Text,
                        LastDeployment));
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, ex?.Message);
        }
    }

    private IEnumerable<TreeViewNode> GetDeployments()
    {
        // Filters every node of the browser to deployment nodes.
        return _View.AllNodes.Cast<TreeViewNode>().Where(endpoint => endpoint is TreeNodeDeployment);
    }

    /// <summary>
    /// Collects only the REST operation nodes that are direct children of deployment nodes; deeper
    /// nodes are not searched.
    /// </summary>
    private IEnumerable<TreeViewNode> GetEndpoints()
    {
        var endpointNodes = new List<TreeViewNode>();
        foreach (var rootNodes in GetDeployments())
        {
            var collectionNode = rootNodes.Nodes.Cast<TreeViewNode>().Where(node => node is TreeNodeRestOperation);
            endpointNodes.AddRange(collectionNode);
        }

        return endpointNodes;
    }

    private bool CheckForConflict(Endpoint endpoint)
    {
        // The endpoint being activated is still inactive at this point, so it cannot match its own
        // node; a match is always a different active endpoint.
        var isConflictPresent = GetEndpoints().Cast<TreeViewNode>()
            .Where(Endpoint => (Endpoint as TreeNodeRestOperation)?.Endpoint.Resource == endpoint.Resource
                    && (Endpoint as TreeNodeRestOperation)?.Endpoint.RestMethod == endpoint.RestMethod
                    && ((Endpoint as TreeNodeRestOperation)?.Endpoint.IsActive ?? false)
                    && (Endpoint as TreeNodeRestOperation)?.Endpoint.RequestType == endpoint.RequestType);

        if (isConflictPresent.GetCount() != 0)
        {
            var restNode = isConflictPresent.First() as TreeNodeRestOperation;
            // Stores the text of the first conflicting endpoint's parent deployment node for the
            // validation message.
            LastDeployment = (restNode.Parent as TreeViewNode).Text;
        }

        return isConflictPresent.GetCount() != 0;
    }

    private void RefreshNodeStatus(TreeNodeRestOperation node)
    {
        SetNodeColor(node);
        _View.RefreshToolbar();
    }

    private void SetNodeColor(TreeViewNode node)
    {
        // Toggles between black and gray; any brush other than black becomes black. Each child is
        // toggled by its own current color, not its parent's.
        node.Foreground = node.Foreground.Equals(Brushes.Black) ? Brushes.Gray : Brushes.Black;
        foreach (TreeViewNode subNode in node.Nodes)
        {
            SetNodeColor(subNode);
        }
    }
}
