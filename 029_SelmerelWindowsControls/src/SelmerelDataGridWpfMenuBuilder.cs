/*
 * Builds the grid's context menu with Find, Copy All, an optional Delete and Export to Excel, in
 * that order. It registers the popup with the bar manager on every call, so each call adds another
 * popup.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataGridWpfMenuBuilder : ToolBarBuilderBase
	{
		#region Methods (1) 
		// Public Methods (1) 
		public PopupMenuBase BuildGridContextMenu(bool includeDeleteCommand)
		{
			PopupMenuBase popup = PopupMenuBase.CreateInstance("SelmerelDataGridViewPopupMenu", IdeManager);

			AddPopupMenuLink(popup.CommandLinks, new SelmerelDataGridWpfCommandFind());
			AddPopupMenuLink(popup.CommandLinks, new SelmerelDataGridWpfCommandCopyAll());
			if (includeDeleteCommand)
			{
				AddPopupMenuLink(popup.CommandLinks, new SelmerelDataGridWpfCommandDelete());
			}

			// Export is the only link added with the extra true argument.
			AddPopupMenuLink(popup.CommandLinks, new SelmerelDataGridWpfCommandExportToExcel(), true);
			IdeManager.BarManager.PopupMenus.Add(popup);

			return popup;
		}
		#endregion Methods 
	}
}
