/*
 * Builds the entity-manager grid's context menu: Find and Copy All come first, then an optional
 * Delete, Export to Excel, an optional URL copy, and the child and parent relationship commands.
 */
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public class EntityManagerPopupMenuBuilder : ToolBarBuilderBase
    {
        public EntityManagerPopupMenuBuilder()
        {
        }

        /// <summary>
        /// The two flags only decide whether Delete and URL copy are added; the order of the other
        /// entries stays fixed.
        /// </summary>
        public PopupMenuBase BuildGridContextMenu(bool includeDeleteCommand, bool includeURLCopyCommand)
        {
            var popupMenuBase = PopupMenuBase.CreateInstance("SelmerelDataGridViewPopupMenu", IdeManager);
            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelDataGridWpfCommandFind());
            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelDataGridWpfCommandCopyAll());

            if (includeDeleteCommand)
            {
                AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelDataGridWpfCommandDelete());
            }
            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelDataGridWpfCommandExportToExcel(), true);
            if(includeURLCopyCommand)
            {
                AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelDataGridWpfCommandCopyUrlToClipboard(), true);
            }

            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelShowChildRelationshipsFromEntityCommand(), true);
            AddPopupMenuLink(popupMenuBase.CommandLinks, new SelmerelShowParentRelationshipsFromEntityCommand(), true);
            // The menu is registered with the IDE bar manager here and also returned, so callers
            // can use it directly.
            IdeManager.BarManager.PopupMenus.Add(popupMenuBase);
            return popupMenuBase;
        }
    }
}
