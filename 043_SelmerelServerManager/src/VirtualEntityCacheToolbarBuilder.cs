/*
 * Fills the cache job list's toolbar and popup menu with command links, each named by its command
 * type and added through the base builder's helpers. The toolbar gets the refresh command, and the
 * menu gets four commands.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using ToolBar = QuaneniaSoftware.UI.WinForms.Controls.Bars.ToolBar;

namespace Selmerel.ServerManager
{
    public class VirtualEntityCacheToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildToolbar(ToolBar toolBar)
        {
            // The IDE's bar manager is read once, so the link and the toolbar both get the same
            // instance.
            var barManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, typeof(CacheJobListCommandRefreshList), barManager);

            toolBar.BarManager = barManager;
        }

        public void BuildVirtualEntityCacheJobListPopupMenu(PopupMenuBase popupMenuBase)
        {
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(CacheJobListCommandShowDetails), false);
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(CacheJobListCommandRefreshList), true);
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridViewCommandCopyAll), true);
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(SelmerelDataGridViewCommandExportToExcel), false);
        }
    }
}
