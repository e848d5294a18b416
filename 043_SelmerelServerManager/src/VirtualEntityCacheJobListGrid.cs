/*
 * Grid for virtual entity cache jobs that shows a shared popup menu. The first call creates the
 * menu under a fixed name, registers it with the IDE bar manager and fills it using the toolbar
 * builder. Later calls, from any instance, reuse the registered menu and show it over the calling
 * grid.
 */
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.ServerManager
{
    public class VirtualEntityCacheJobListGrid : SelmerelDataGridView
    {
        private const string _MenuName = "VirtualEntityCacheJobListGridPopupMenu";

        public VirtualEntityCacheJobListGrid()
        {
            AlternatingRowsDefaultCellStyle = null;
        }
        public VirtualEntityCacheJobInfoListControl JobInfoListControl { get; set; }
        
        protected override void ShowPopupMenu()
        {
            // Checking the name first keeps the menu from being registered and built again on
            // every call.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
            {
                var popupMenu = new PopupMenuBase(_MenuName, IdeManager.Instance);
                IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

                var toolBarBuilder = new VirtualEntityCacheToolbarBuilder();
                toolBarBuilder.BuildVirtualEntityCacheJobListPopupMenu(popupMenu);
            }

            var popup = (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName];
            popup.Show(this);
        }
    }
}
