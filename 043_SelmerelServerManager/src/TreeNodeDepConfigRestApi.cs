/*
 * Tree node for one REST API deployment config. When it is built, it groups the config's endpoint
 * details by full path into child endpoint nodes, each holding that path's REST operations. Its
 * popup menu comes from DeploymentBrowserToolbarBuilder and holds the View command.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public class TreeNodeDepConfigRestApi : TreeNodeDepConfig, IProvidesPopupMenu
    {
        /// <summary>
        /// Used only while the constructor groups details; a path seen before gets the operation
        /// added to its existing node instead of a new child.
        /// </summary>
        Dictionary<string, TreeNodeEndpoint> EndpointPaths = new Dictionary<string, TreeNodeEndpoint>();
        public TreeNodeDepConfigRestApi(Selmerel.DataContracts.DeploymentConfigRestApi depConfig) : base(depConfig)
        {
            foreach (var detail in depConfig.EndpointDetails)
            {
                // Endpoint operation list is per path. This path already exists
                if (EndpointPaths.ContainsKey(detail.GetFullPath()))
                {
                    EndpointPaths[detail.GetFullPath()].AddRestOperationNode(detail);
                }
                // and a endpoint node with its operation shoud be added to tree
                else
                {
                    var tn = new TreeNodeEndpoint(detail.GetFullPath());
                    tn.AddRestOperationNode(detail);
                    Nodes.Add(tn);
                    EndpointPaths.Add(detail.ApiPath.GetFullPath(), tn);
                }
            }
        }

        public PopupMenuBase GetPopupMenu(DeploymentBrowserControl deploymentBrowser)
        {
            var builder = new DeploymentBrowserToolbarBuilder();
            PopupMenuBase pm = null;

            // Picks the TreeNodeDepConfigRestApi overload because this is passed with that static
            // type.
            pm = builder.BuildDeploymentTreePopupMenu(deploymentBrowser, this);

            if (pm != null)
            {
                // The menu is registered with a new BarManager before it is returned.
                var manager = new QuaneniaSoftware.UIStudio.Bar.BarManager();
                manager.PopupMenus.Add(pm);
                return pm;
            }
            return pm;
        }
    }
}
