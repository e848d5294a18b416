/*
 * Builds the grid's context menu with Delete, Export to Excel and Copy All, and returns it without
 * registering it with the bar manager.
 */
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public class SelmerelUltraGridViewMenuBuilder: ToolBarBuilderBase
    {
		public PopupMenuBase BuildGridContextMenu()
        {
			var popupMenuBase = PopupMenuBase.CreateInstance("SelmerelUltraGridViewPopupMenu", IdeManager);
			
			AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelUltraGridViewCommandDelete());
			// Export and Copy All take the extra true argument; Delete does not.
			AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelUltraGridViewCommandExportToExcel(), true);
            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelUltraGridViewCommandCopyAll(), true);
			
			return popupMenuBase;
        }
    }
}
