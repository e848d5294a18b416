/*
 * Fills the server browser's toolbars and context menus with command links bound to a given
 * browser control. The main toolbar gets a filter split button whose dropdown depends on the
 * current license package, then add, remove-all, refresh and expand/collapse commands and, with
 * the Data Services license, agent Swagger commands. Security tree nodes get a fresh popup menu
 * whose commands depend on the node type and on whether the client runs as a cloud deployment. The
 * toolbar-filling methods assign the IDE bar manager to the toolbar once their links are added.
 */
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;

#pragma warning disable 108

namespace Selmerel.ServerManager
{
    public class ServerBrowserToolbarBuilder : ToolBarBuilderBase
    {
        #region Member variables
        /// <summary>
        /// Name under which every security context menu is created by PopupMenuBase.CreateInstance.
        /// </summary>
        protected const string STR_DEPLOYMENTREEMENU = "DeploymentTreeMenu";
        #endregion

        /// <summary>
        /// Link order is toolbar order: the filter split button comes first, then the fixed
        /// commands, then the licensed Swagger button; the helper calls set the bar manager too,
        /// and it is set once more here at the end.
        /// </summary>
        public void BuildDeploymentTreeToolbar(ISelmerelToolBar toolBar, ServerBrowserControlWPF control)
        {
            var barManager = IdeManager.BarManager;
            AddSelectCommand(toolBar, control);
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandAddNew(control), true);
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandRemoveAllDeployments(control));
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandRefresh(control));
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandExpandTree(control), true);

            AddAgentSwaggerCommands(toolBar, control);

            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Adds only the view toggle; the same toggle command also appears in the filter dropdown
        /// when Data Services is licensed.
        /// </summary>
        public void BuildViewCommands(ServerBrowserControlWPF control, ISelmerelToolBar toolBar)
        {
            // build toolbar commands
            var barManager = IdeManager.BarManager;
            AddLink(toolBar.CommandLinks, new DeploymentBrowserCommandToggleView(control), true);
            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Builds the security node.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="nodeType">Type of the node.</param>
        /// <returns>PopupMenuBase.</returns>
        public PopupMenuBase BuildSecurityNode(ServerBrowserControlWPF control, SecurityNodeType nodeType)
        {
            // A new menu is built on each call, so links never pile up across calls; a node type
            // with no matching case gets it back empty.
            var deploymentTreeMenu = PopupMenuBase.CreateInstance(STR_DEPLOYMENTREEMENU, IdeManager);

            switch (nodeType)
            {
                //Users node and security folder
                case SecurityNodeType.UsersNode:
                    // Registering users is offered only outside cloud deployments.
                    if (!JaldaLinContext.IsCloudDeployment)
                    {
                        deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandRegisterUser(control)));
                    }
                    break;

                //User node
                case SecurityNodeType.UsersSubNode:
                    // Editing roles is the one user command kept for cloud deployments; the info,
                    // activation, deactivation and delete commands are added only otherwise.
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandEditRoles(control)));

                    if (!JaldaLinContext.IsCloudDeployment)
                    {
                        deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandEditUserInfo(control)));
                        deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandActivateUser(control)));
                        deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandDeactivateUser(control)));
                        deploymentTreeMenu.CommandLinks.Add(MakeLink(new UserCommandDeleteUser(control)));
                    }
                    break;

                //Roles node
                case SecurityNodeType.RoleNode:
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new RoleCommandAddNewRole(control)));
                    break;

                //Role node
                case SecurityNodeType.RolesSubNode:
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new RoleCommandEditRoleResources(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new RoleCommandCreateCopyOfRole(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new RoleCommandDeleteRole(control)));
                    break;

                // Client Application Node
                case SecurityNodeType.APIProductNode:
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new RolecommandAddNewClientApplication(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new ClientRequestPermissionCommand(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new ClientUserListCommand(control)));
                    break;

                // API Products Node
                case SecurityNodeType.APIProductSubNode:
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new EditUsersAndResourcesCommand(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new CopyAPIProductCommand(control)));
                    deploymentTreeMenu.CommandLinks.Add(MakeLink(new DeleteAPIProductCommand(control)));
                    break;

            }

            return deploymentTreeMenu;
        }


        /// <summary>
        /// Adds the select command.
        /// </summary>
        /// <param name="toolBar">The tool bar.</param>
        /// <param name="control">The control.</param>
        public void AddSelectCommand(ISelmerelToolBar toolBar, ServerBrowserControlWPF control)
        {
            var barManager = IdeManager.BarManager;
            // The button's own action filters deployments, while the links added to
            // DefaultCommandLinks form its dropdown.
            var selectCommand = new ToolBarSplitButtonCommand(new DeploymentBrowserCommandFilterDeployments(control));

            // The security view is always offered; the views below depend on which items the
            // current license package includes or on whether it is a QA or experimental package.
            AddLink(selectCommand.DefaultCommandLinks, new DeploymentBrowserCommandViewSecurity(control));

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Data Services"))
            {
                AddLink(selectCommand.DefaultCommandLinks, new DeploymentBrowserCommandViewRestAPIDeployments(control));
                AddLink(selectCommand.DefaultCommandLinks, new DeploymentBrowserCommandToggleView(control));
            }

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage
                .IsItemLicensed("Catalog"))
            {
                AddResourceCatalogViewCommands(selectCommand.DefaultCommandLinks, control);
            }
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddLink(selectCommand.DefaultCommandLinks, new DeploymentBrowserCommandViewPlots(control));
            }

          

            // The split button is turned into a single toolbar link only after its dropdown has
            // been filled.
            toolBar.CommandLinks.Add(selectCommand.CreateCommandLink());
            toolBar.BarManager = barManager;
        }

        public void AddResourceCatalogViewCommands(ISelmerelBarCommandLinkCollection links,
            ServerBrowserControlWPF control)
        {
            // Nested popup inside the filter dropdown, offering three ways to group the resource
            // catalog.
            var command = new ToolBarPopupButtonCommand(new DeploymentBrowserCommandViewResourceCatalog(control))
            {
                Image = IconManager.GetImage(Localizable.Images.Catalog)
            };

            AddLink(command.DefaultCommandLinks, new DeploymentBrowserCommandViewResourceCatalogByArtifactType(control), true);
            AddLink(command.DefaultCommandLinks, new DeploymentBrowserCommandViewResourceCatalogByNamespace(control));
            AddLink(command.DefaultCommandLinks, new DeploymentBrowserCommandViewResourceCatalogByProjectCatalog(control));
            
            links.Add(command.CreateCommandLink());
        }

        public void AddAgentSwaggerCommands(ISelmerelToolBar toolBar, ServerBrowserControlWPF control)
        {
            // Without the Data Services license the method returns before touching the toolbar or
            // its bar manager.
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Data Services"))
            {
                return;
            }

            var barManager = IdeManager.BarManager;
            // Generating the agent Swagger is the button's main action; copying its URL sits in
            // the dropdown.
            var agentSwaggerCommand = new ToolBarSplitButtonCommand(new DeploymentBrowserCommandGenerateAgentSwagger(control));
            AddLink(agentSwaggerCommand.DefaultCommandLinks, new DeploymentBrowserCommandCopyAgentSwaggerURL(control));
            toolBar.CommandLinks.Add(agentSwaggerCommand.CreateCommandLink());

            toolBar.BarManager = barManager;
        }

        internal void AddViewSpecificCommands(ISelmerelToolBar selmerelToolbar1, DeploymentBrowserView view, ServerBrowserControlWPF control)
        {
            // Only the REST view gets extra commands; every other view leaves the toolbar as it
            // is.
            if (view == DeploymentBrowserView.Rest)
            {
                new RestDepCommandsBuilder().Build(selmerelToolbar1, control);
            }
        }
    }
}
