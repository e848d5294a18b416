/*
 * Populates the role-resource editor's grid toolbar with command links, in the order the AddLink
 * calls run. It adds the permission and save commands, labels, the resource and permission combos,
 * the search box with its show and clear buttons, and an add-parameter command. Every command
 * except the three labels is built around the same EditRoleResourceControlWPF, so they all act on
 * that one editor. Once all links exist, the clear-search button gets references to the search box
 * and both combos, and the toolbar receives the IDE bar manager.
 */
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public class ResourceGridToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildEditRoleResource(ISelmerelToolBar toolbar, EditRoleResourceControlWPF editRoleResource)
        {
            // The bar manager is read once here but only assigned to the toolbar at the very end,
            // after every link is in place.
            ISelmerelBarManager barManager = IdeManager.BarManager;

            var roleNameCombo = new ToolbarResourceCommandLabel();
            var toolbarRoleResourceCommandChangePermission = new ToolbarRoleResourceCommandChangePermission(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarRoleResourceCommandChangePermission.CreateCommandLink(),false);
            var toolbarRoleResourceCommandSaveResource = new ToolbarRoleResourceCommandSaveResource(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarRoleResourceCommandSaveResource.CreateCommandLink(), true);
            AddLink(toolbar.CommandLinks, roleNameCombo.CreateCommandLink(), true);

            //Resource Combo
            var resourceCombo = new ToolbarResourceCombo(editRoleResource);
            AddLink(toolbar.CommandLinks, resourceCombo.CreateCommandLink());
            //Permission Text
            var permissionCombo = new ToolbarPermissionCommandLabel();
            AddLink(toolbar.CommandLinks, permissionCombo.CreateCommandLink(), false);
            //Permission Combo
            var toolbarPermissionCombo = new ToolbarPermissionCombo(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarPermissionCombo.CreateCommandLink());
            //Search Text
            var searchText = new ToolbarSearchLabel();
            AddLink(toolbar.CommandLinks, searchText.CreateCommandLink(), true);
            //Textbox Search
            var toolbarSearchAccessControlGrid = new ToolbarSearchAccessControlGrid(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarSearchAccessControlGrid.CreateCommandLink(), false);
            //Toolbar Show Search Results
            var toolbarShowSearchResult = new ToolbarButtonShowSearchResultsAccessGrid(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarShowSearchResult.CreateCommandLink(), false);
            //Toolbar Clear Search
            var toolbarClearSearch = new ToolbarButtonClearSearchAccessGird(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarClearSearch.CreateCommandLink(), false);

            var toolbarRoleResourceCommandAddParam = new ToolbarRoleResourceCommandAddParam(editRoleResource);
            AddLink(toolbar.CommandLinks, toolbarRoleResourceCommandAddParam.CreateCommandLink(), true);


            //Other setups
            toolbarClearSearch._SearchTextBox = toolbarSearchAccessControlGrid;
            toolbarClearSearch._ResourceCombo = resourceCombo;
            toolbarClearSearch._PermissionCombo = toolbarPermissionCombo;
        
            toolbar.BarManager = barManager;
        }
    }
}
