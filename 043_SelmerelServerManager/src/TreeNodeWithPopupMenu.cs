/*
 * A tree node whose right-click menu is chosen by its node type and registered with the IDE's bar
 * manager before it is returned.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;
using JetBrains.Annotations;

namespace Selmerel.ServerManager
{
    public class TreeNodeWithPopupMenu : TreeViewNode, IProvidesPopupMenu
    {
        /// <summary>
        /// Passes the name through and null as the base constructor's second argument.
        /// </summary>
        public TreeNodeWithPopupMenu([NotNull] string name) : base(name, null) { }

        public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
        {
            PopupMenuBase treePopupMenu = new DeploymentBrowserTreePopupMenuBuilder().Build(
                deploymentBrowser, GetNodeType());

            // Only a non-null menu is added to the bar manager's PopupMenus. A null result is
            // returned unchanged.
            if (treePopupMenu != null)
            {
                IdeManager.Instance.BarManager.PopupMenus.Add(treePopupMenu);
                return treePopupMenu;
            }

            return treePopupMenu;
        }

        /// <summary>
        /// Subclasses override this to get the menu for a different node type.
        /// </summary>
        protected virtual ApiDeploymentNodeType GetNodeType() => ApiDeploymentNodeType.Node;
    }
}
