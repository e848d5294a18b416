/*
 * Builds the right-click popup menu for a deployment browser tree node by choosing command links
 * from the node's ApiDeploymentNodeType. Build creates one menu through
 * PopupMenuBase.CreateInstance, then each case wraps command objects with MakeLink. Every command
 * is bound to the same browser control, which it receives at construction. Deployment nodes also
 * get a Swagger submenu from AddSwaggerOptions. A node type with no case, and every shared
 * connection node through BuildSharedConnectionMenu, gets a menu with no links.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using static Selmerel.ServerManager.ServerBrowserControlWPF;

namespace Selmerel.ServerManager
{
	public class DeploymentBrowserTreePopupMenuBuilder : ServerBrowserToolbarBuilder
	{
		/// <summary>
		/// Each case returns as soon as its links are added, so exactly one node type's commands
		/// land in the menu.
		/// </summary>
		public PopupMenuBase Build(ServerBrowserControlWPF control, ApiDeploymentNodeType nodeType)
		{

			var menu = PopupMenuBase.CreateInstance(STR_DEPLOYMENTREEMENU, IdeManager);

			switch (nodeType)
			{
				case ApiDeploymentNodeType.Deployment:
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandView(control)));
					// The calls run in this order, so the Swagger submenu is added after View and
					// before Remove.
					AddSwaggerOptions(menu, control);
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandRemove(control)));

					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandGenerateBulkTestFlow(control)));
					return menu;

				case ApiDeploymentNodeType.RestPath:
					// A RestPath node offers only the active/inactive toggle, which RestEndpoint
					// nodes also get alongside their other commands.
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandActiveInactiveEndpoint(control)));
					return menu;

				case ApiDeploymentNodeType.RestEndpoint:
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandCopyURL(control)));
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandShowEndpointTrace(control)));
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandActiveInactiveEndpoint(control)));
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandRequireNoAuth(control)));
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandGenerateTestFlow(control)));
					return menu;

				case ApiDeploymentNodeType.ActiveEndpoint:
					menu.CommandLinks.Add(MakeLink(new DeploymentBrowserCommandCopyURL(control)));
					return menu;
				case ApiDeploymentNodeType.Plot:
					menu.CommandLinks.Add(MakeLink(new ServerBrowserCommandOpenPlotFlow(control)));
					return menu;
				case ApiDeploymentNodeType.Dashboard:
					menu.CommandLinks.Add(MakeLink(new ServerBrowserCommandOpenDashboard(control)));
					return menu;
				// ResourceCatalog nodes are single catalog artifacts, so only the single-item
				// delete applies; catalog root and folder nodes get the delete-all command
				// instead.
				case ApiDeploymentNodeType.ResourceCatalog:
					menu.CommandLinks.Add(MakeLink(new ResourceCatalogCommandDeleteArtifact(control)));
					return menu;
				case ApiDeploymentNodeType.ProjectCatalog:
					menu.CommandLinks.Add(MakeLink(new ResourceCatalogCommandDeleteAllFolderArtifacts(control)));
					// The two landlord deployment commands are added only when the current license
					// package is QA or experimental; other packages see only the delete-all entry.
					if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
					{
						menu.CommandLinks.Add(MakeLink(new ProjectCatalogDeployTemplatesToLandlord(control)));
						menu.CommandLinks.Add(MakeLink(new ProjectCatalogDeployToolsToLandlord(control)));
					}
					return menu;

				case ApiDeploymentNodeType.ResourceCatalogFolder:
					menu.CommandLinks.Add(MakeLink(new ResourceCatalogCommandDeleteAllFolderArtifacts(control)));
					return menu;
			}
			
			return menu;
		}

      /// <summary>
      /// Groups the three Swagger commands under one popup button and adds that button to the
      /// parent menu as a single link.
      /// </summary>
      public void AddSwaggerOptions(PopupMenuBase menu, ServerBrowserControlWPF control)
      {
         var swaggerSubMenu = new ToolBarPopupButtonCommand("Swagger", "SwaggerOptions", Localizable.Commands.ServerBrowserCommandSwaggerOptions.MenuItemText, -1)
            {
               Enabled = true,
            };

         var icon = IconManager.GetImage(Localizable.Images.ViewSwaggerUI);
         // The icon is scaled to 16 by 16 before being assigned to the submenu button.
         swaggerSubMenu.Image = IconManager.ResizeImage(icon, 16, 16);

         AddLink(swaggerSubMenu.DefaultCommandLinks, new DeploymentBrowserCommandViewSwaggerUIForSingleDeployment(control));
         AddLink(swaggerSubMenu.DefaultCommandLinks, new DeploymentBrowserCommandSaveDescription(control));
         AddLink(swaggerSubMenu.DefaultCommandLinks, new DeploymentBrowserCommandShareSwaggerViaUrl(control));

         AddLink(menu.CommandLinks, swaggerSubMenu.CreateCommandLink(), true);
      }

      /// <summary>
      /// Creates a menu with the same name as Build but adds no command links, so shared connection
      /// nodes show an empty menu.
      /// </summary>
      public PopupMenuBase BuildSharedConnectionMenu(ServerBrowserControlWPF control)
      {
	      return PopupMenuBase.CreateInstance(STR_DEPLOYMENTREEMENU, IdeManager);
      }
	}
}
