/*
 * Builds the shared grid popup menu under the name SelmerelUltraGrid.ShowPopupMenu looks up,
 * linking a Delete command and an Export to Excel command.
 */
using Selmerel.IDE;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class SelmerelUltraGridViewMenuBuilder : ToolBarBuilderBase
    {
        public PopupMenuBase BuildGridContextMenu()
        {
            PopupMenuBase menu = new PopupMenuBase("SelmerelUltraGridViewPopupMenu", Selmerel.IDE.IdeManager.Instance);

            AddPopupMenuLink(menu.CommandLinks, new SelmerelUltraGridViewCommandDelete());
            AddPopupMenuLink(menu.CommandLinks, new SelmerelUltraGridViewCommandExportToExcel(), true);

            return menu;
        }

    }

}
