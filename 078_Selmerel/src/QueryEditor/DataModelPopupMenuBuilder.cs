/*
 * Builds the two context menus of the data model diagram, one for entity nodes and one for
 * relationship links, each filled with command links looked up by command name.
 */
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
	public class DataModelPopupMenuBuilder : QueryEditorPopupMenuBuilder
	{
		public PopupMenuBase BuildEntityNodeContextMenu()
		{
			var menu = CreatePopupMenu("DataModelEntityNodeContextMenu");

			AddPopupMenuLink(menu.CommandLinks, "QueryEditor.DisplayTableRecords");
			AddPopupMenuLink(menu.CommandLinks, "QueryEditor.DisplayTableSchema");
			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandDeleteObject");
			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandRefreshObject");
			// Besides the named commands, the entity menu gets the table-script submenu inherited
			// from QueryEditorPopupMenuBuilder, turned into a command link.
			AddLink(menu.CommandLinks, BuildTableScriptSubmenu().CreateCommandLink(), true);
			return menu;
		}

		public PopupMenuBase BuildLinkContextMenu()
		{
			var menu = CreatePopupMenu("DataModelLinkContextMenu");

			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandVerifyReferentialIntegrity");
			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandGetOrphanRecords");
			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandEditRelationship", true);
			AddPopupMenuLink(menu.CommandLinks, "DataModel.DataModelCommandDeleteRelationship");

			return menu;
		}
	}
}
