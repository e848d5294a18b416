/*
 * Decides what the enable/disable and authentication menu entries of a REST operation node show,
 * and carries out those two toggles. Most state is read from the view's SelectedNode, but
 * IsEndpointEnabled reads ClickedNode when it is not called from the submenu. Enabling and
 * disabling are handed to a RestEndpointEnableDisableHandler that is created once per instance.
 * The authentication toggle flips the endpoint's flag locally and then sends the endpoint to the
 * current server. Each label and image is picked from the current state, and the Enable variants
 * are chosen when the endpoint is disabled.
 */
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class RestEndpointEnableDisable
    {
        private readonly ServerBrowserControlWPF _View;
        private readonly RestEndpointEnableDisableHandler _Handler;

        public RestEndpointEnableDisable(ServerBrowserControlWPF currentControl)
        {
            _View = currentControl;
            _Handler = new RestEndpointEnableDisableHandler(_View);
        }


        public bool CanActiveDeactive()
        {
            return _View.SelectedNode is TreeNodeRestOperation;
        }

        public bool CanActiveDeactiveThroughToolbar()
        {
            return _View.SelectedNode is TreeNodeRestOperation;
        }

        public ItemCollection GetAllTreeNodes()
        {
            return _View.AllNodes;
        }
        
        public void EnableDisableEndpoint()
        {
            var node = _View.SelectedNode as TreeNodeRestOperation;

            if (node == null)
                return;

            // Assumes the operation node sits directly under a deployment node. Any other parent
            // makes the as-cast null, and the Deployment access then throws.
            var deploymentId = (node.Parent as TreeNodeDeployment).Deployment.Id;

            _Handler.EnableDisableEndpoint(node, deploymentId);
        }

        /// <summary>
        /// When fromSubmenu is true this reads SelectedNode, otherwise ClickedNode, so the same
        /// call can give different answers when the right-clicked node differs from the selected
        /// one. Null or non-operation nodes count as disabled.
        /// </summary>
        public bool IsEndpointEnabled(bool fromSubmenu = false)
        {
            TreeViewNode selectedNode;

            if (fromSubmenu)
            {
                selectedNode = _View.SelectedNode;
            }
            else
            {
                selectedNode = _View.ClickedNode;
            }

            if (selectedNode != null && selectedNode is TreeNodeRestOperation operation)
            {
                bool isActive = operation.Endpoint.IsActive;
                return selectedNode is TreeNodeRestOperation && isActive;
            }

            return false;
        }

        public bool RequireNoAuth()
        {
            if (!(_View.SelectedNode is TreeNodeRestOperation node))
                return false;

            return node.Endpoint.RequiresNoAuth;
        }

        internal string GetActiveDeActiveImageKey(bool fromSubmenu)
        {
            // A disabled or non-operation node gets the Enable image; an enabled one gets the
            // Disable image.
            if (!IsEndpointEnabled(fromSubmenu))
                return Localizable.Images.EnableDepTree;

            return Localizable.Images.DisableDepTree;
        }

        /// <summary>
        /// Makes a four-way choice: submenu or not, times enabled or not. For example, fromSubmenu
        /// false with an active endpoint gives DeploymentCommandDisableDepTree.
        /// </summary>
        internal LocalizableCommand GetDescrpitionActiveInactiveCommand(bool fromSubmenu)
        {
            if (fromSubmenu)
            {
                if (!IsEndpointEnabled(fromSubmenu))
                    return Localizable.Commands.DeploymentCommandEnableDepTreeFromSubmenu;

                return Localizable.Commands.DeploymentCommandDisableDepTreeFromSubmenu;
            }

            if (!IsEndpointEnabled(fromSubmenu))
                return Localizable.Commands.DeploymentCommandEnableDepTree;

            return Localizable.Commands.DeploymentCommandDisableDepTree;

        }

        internal LocalizableCommand GetDescrpitionRequireNoRequireAuth()
        {
            // The label and the image both follow RequireNoAuth, which is false when nothing, or a
            // non-operation node, is selected.
            if (!RequireNoAuth())
                return Localizable.Commands.ServerBrowserCommandRequireNoAuth;

            return Localizable.Commands.ServerBrowserCommandRequireAuth;
        }

        internal string GetRequireNoAuthImg()
        {
            if (!RequireNoAuth())
                return Localizable.Images.NoAuthRequired;

            return Localizable.Images.AuthRequired;
        }

        internal async Task HandleRequireAuthAsync()
        {
            var node = _View.SelectedNode as TreeNodeRestOperation;

            if (node == null)
                return;

            // Makes the same parent assumption as EnableDisableEndpoint. The id is stamped on the
            // endpoint so that the server update carries its deployment.
            var deploymentId = (node.Parent as TreeNodeDeployment).Deployment.Id;

            var currentEndpoint = node.Endpoint;
            currentEndpoint.DeploymentId = deploymentId;

            // The flag is flipped on the node's own Endpoint before the server call. If the call
            // fails, the local value is flipped back.
            currentEndpoint.RequiresNoAuth = !currentEndpoint.RequiresNoAuth;

            try
            {
                await JaldaLinContext.Client.Servers.CurrentAsync.UpdateActiveEndpointStatus(currentEndpoint);
            }
            catch
            {
                currentEndpoint.RequiresNoAuth = !currentEndpoint.RequiresNoAuth;
                // throw; rethrows the original exception after the flag is restored. For example,
                // false is flipped to true and sent; if the call fails, the flag goes back to
                // false.
                throw;
            }
        }
    }
}
