/*
 * Builds the commands for the deployment browser: four toolbar buttons (refresh, add, remove and
 * toggle view) and one-item popup menus. The command in each popup menu depends on the node type.
 * Overloads choose the menu by the node argument's static type, so each node class calls the
 * overload that matches itself.
 */
using Selmerel.IDE;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class DeploymentBrowserToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildDeploymentTreeToolbar(SelmerelToolbar toolBar, DeploymentBrowserControl control)
        {
            var manager = new QuaneniaSoftware.UIStudio.Bar.BarManager();
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandRefresh(control));
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandAddNew(control));
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandRemove(control));
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandToggleView(control));

            toolBar.BarManager = manager;
        }

        /// <summary>
        /// All three popup menus share this name.
        /// </summary>
        const string STR_DEPLOYMENTREEMENU = "DeploymentTreeMenu";

        /// <summary>
        /// The node argument only selects the overload and is never read, as in the other two
        /// builders.
        /// </summary>
        public PopupMenuBase BuildDeploymentTreePopupMenu(DeploymentBrowserControl control, TreeNodeDepConfigRestApi node)
        {
            var i = new PopupMenuBase(STR_DEPLOYMENTREEMENU, IdeManager.Instance);

            i.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandView(control)));

            return i;
        }

        public PopupMenuBase BuildDeploymentTreePopupMenu(DeploymentBrowserControl control, TreeNodeDeployment node)
        {
            var i = new PopupMenuBase(STR_DEPLOYMENTREEMENU, IdeManager.Instance);

            i.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandRemove(control)));

            return i;
        }

        public PopupMenuBase BuildDeploymentEndpointPopupMenu(DeploymentBrowserControl control, TreeNodeRestOperation node)
        {
            var i = new PopupMenuBase(STR_DEPLOYMENTREEMENU, IdeManager.Instance);

            i.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandViewStats(control)));

            return i;
        }
    }
}
