/*
 * Builds the two toolbars of the resource tree in a role-resource editor. Both create a split
 * button whose own command is a ResourceTreeFilterBase, and they give every command the same
 * editor control. BuildToolbar puts four filters into the split button's default links and adds a
 * catalog-artifact filter only when the current license package covers the Catalog item. It then
 * adds the split button, expand and refresh to the toolbar. BuildRestToolBar adds the split button
 * first and places the deployed filter, expand and refresh inside it rather than on the toolbar.
 */
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager
{
    public class ResourceTreeToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildToolbar(ISelmerelToolBar toolbar, EditRoleResourceControlWPF control)
        {

            ISelmerelBarManager barManager = IdeManager.BarManager;

            //Select split Button Resource Filter
            var resourceViewGroupButtons = new ToolBarSplitButtonCommand("ResourceTree", Localizable.Strings.TreeResourceFilter, new ResourceTreeFilterBase(control));
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeFilterAll(control));
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeFilterLorlaviaResource(control));
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeFilterLorlaviaCommands(control));
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeFilterLorlaviaDeployed(control));
            if(JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
            {
                // Unlike the four filters above, this one goes into CommandLinks rather than
                // DefaultCommandLinks.
                AddLink(resourceViewGroupButtons.CommandLinks, new ResourceTreeFilterCatalogArtifacts(control));
            }
            AddLink(toolbar.CommandLinks, resourceViewGroupButtons.CreateCommandLink(), true);
            AddLink(toolbar.CommandLinks, new ResourceTreeCommandExpandTree(control), true);
            AddLink(toolbar.CommandLinks, new ResourceTreeCommandRefreshTree(control), true);
            toolbar.BarManager = barManager;
        }
        public void BuildRestToolBar(ISelmerelToolBar toolbar, EditRoleResourceControlWPF control)
        {
            ISelmerelBarManager barManager = IdeManager.BarManager;

            //Select split Button Resource Filter
            var resourceViewGroupButtons = new ToolBarSplitButtonCommand("ResourceTree", Localizable.Strings.TreeResourceFilter, new ResourceTreeFilterBase(control));
            // Here the split button's link is added to the toolbar before its default links are
            // filled in below.
            AddLink(toolbar.CommandLinks, resourceViewGroupButtons.CreateCommandLink(), true);
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeFilterLorlaviaDeployed(control));
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeCommandExpandTree(control), true);
            AddLink(resourceViewGroupButtons.DefaultCommandLinks, new ResourceTreeCommandRefreshTree(control), true);
            toolbar.BarManager = barManager;
        }
    }
}
