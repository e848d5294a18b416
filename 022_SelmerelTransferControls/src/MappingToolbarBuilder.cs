/*
 * Builds the mapping editor's toolbars and popup menus from lists of command types. CreateCommand
 * makes each command by reflection and gives map-editor commands the builder's MapViewManager, so
 * they act on the current view. Every build method makes its own BarManager. Toolbars get it after
 * all their links are added, and popup menus are registered in its PopupMenus. Links that pass
 * true for beginAGroup start a new group, which splits each bar into sections.
 */
using System;
using QuaneniaSoftware.UIStudio.Bar;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class MappingToolbarBuilder : ToolBarBuilderBase
	{
		public MappingToolbarBuilder(MapViewManager mapViewManager)
		{
			MapViewManager = mapViewManager;
		}

		/// <summary>
		/// Every command this builder creates shares this manager, and replacing it affects only
		/// commands created afterwards.
		/// </summary>
		public MapViewManager MapViewManager { get; set; }

		protected void AddMapEditorPopupLink(BarCommandLinkCollection commandLinks, Type commandClass)
		{
			AddMapEditorPopupLink(commandLinks, commandClass, false);
		}

		/// <summary>
		/// Popup links are made by the inherited MakePopupMenuLink, so no BarManager is passed.
		/// commandClass goes through CreateCommand, so it gets the MapViewManager if it is a
		/// map-editor command.
		/// </summary>
		protected void AddMapEditorPopupLink(BarCommandLinkCollection commandLinks, Type commandClass, bool beginAGroup)
		{
			var commandLink = MakePopupMenuLink(CreateCommand(commandClass));
			commandLink.BeginAGroup = beginAGroup;
			commandLinks.Add(commandLink);
		}

		protected void AddMapEditorLink(BarCommandLinkCollection commandLinks, Type commandClass, BarManager barManager)
		{
			AddMapEditorLink(commandLinks, commandClass, barManager, false);
		}

		/// <summary>
		/// commandClass must derive from MapEditorCommandBase, or the cast throws
		/// InvalidCastException. The link is then made by the inherited static MakeLink with the
		/// given BarManager.
		/// </summary>
		protected void AddMapEditorLink(BarCommandLinkCollection commandLinks, Type commandClass, BarManager barManager, bool beginAGroup)
		{
			var cmd = (MapEditorCommandBase)CreateCommand(commandClass);
			cmd.MapViewManager = MapViewManager;
			var commandLink = ToolBarBuilderBase.MakeLink(cmd, barManager);
			commandLink.BeginAGroup = beginAGroup;

			commandLinks.Add(commandLink);
		}

		/// <summary>
		/// commandClass needs a public parameterless constructor for Activator.CreateInstance and
		/// must derive from CommandBase, or an exception is thrown. Other command types are
		/// returned without a MapViewManager.
		/// </summary>
		public CommandBase CreateCommand(Type commandClass)
		{
			var result = (CommandBase)Activator.CreateInstance(commandClass);

			if (result is MapEditorCommandBase)
			{
				(result as MapEditorCommandBase).MapViewManager = MapViewManager;
			}

			return result;
		}

		/// <summary>
		/// Resolves to the inherited overload that takes a created command, not back to this one.
		/// </summary>
		public BarCommandLink MakeLink(Type commandClass)
		{
			return MakeLink(CreateCommand(commandClass));
		}

		public BarCommandLink MakeLink(Type commandClass, bool beginAGroup)
		{
			var link = MakeLink(commandClass);
			link.BeginAGroup = beginAGroup;
			return link;
		}

		/// <summary>
		/// Toggle-lines goes through the inherited AddLink and the rest are map-editor links. The
		/// sections are lines plus auto-map, then clear, then properties plus mapping-set
		/// navigation.
		/// </summary>
		public void BuildMapEditorToolbar(ToolBar toolBar)
		{
			var barManager = new BarManager();

			AddLink(toolBar.CommandLinks, typeof(CommandToggleLines), barManager);

			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandAutoMap), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandAutoMapSequential), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandClearAllMaps), barManager, true);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandShowMapProperties), barManager, true);
			AddMapEditorLink(toolBar.CommandLinks, typeof(MapperCommandPreviousMappingGroup), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(MapperCommandNextMappingGroup), barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// All six commands use the inherited AddLink, with mapping-set navigation first and then
		/// the four mapping-type commands.
		/// </summary>
		public void BuildMapPropertiesToolbar(ToolBar toolBar)
		{
			var barManager = new BarManager();

			AddLink(toolBar.CommandLinks, typeof(MapperCommandPreviousMappingGroup), barManager);
			AddLink(toolBar.CommandLinks, typeof(MapperCommandNextMappingGroup), barManager);
			AddLink(toolBar.CommandLinks, typeof(MapperCommandMakeOneToMany), true, barManager);
			AddLink(toolBar.CommandLinks, typeof(MapperCommandMakeManyToOne), barManager);
			AddLink(toolBar.CommandLinks, typeof(MapperCommandMakeOneToOne), barManager);
			AddLink(toolBar.CommandLinks, typeof(MapperCommandMakeAggregate), barManager);

			toolBar.BarManager = barManager;
		}

		public void BuildLayoutTreeToolbar(ToolBar toolBar, LayoutTree tree)
		{
			var barManager = new BarManager();

			// Commands are cast to LayoutTreeCommandBase and given the tree before their link is
			// made, so they act on that tree.
			var sortCommand = (LayoutTreeCommandBase)CreateCommand(typeof(LayoutTreeCommandSortAlphabetically));
			sortCommand.LayoutTree = tree;
			var originalOrderCommand = (LayoutTreeCommandBase)CreateCommand(typeof(LayoutTreeCommandOriginalOrder));
			originalOrderCommand.LayoutTree = tree;

			AddLink(toolBar.CommandLinks, sortCommand, barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// The sections are move, remove, apply-to-all and auto-fill; then the seven convert
		/// commands; then field preview; then the comment toggle.
		/// </summary>
		public void BuildFieldMapEditorToolbar(ToolBar toolBar)
		{
			var barManager = new BarManager();

			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandMoveToPrevious), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandMoveToNext), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandRemoveMapping), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandApplyToAllGroups), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandAutoFillCodeLookup), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToDirectMapping), barManager, true);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToValueMapping), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToListLookupMapping), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToDbTableLookupMapping), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToMultiColumnTableLookupMapping), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToSQLMapping), barManager);
            AddMapEditorLink(toolBar.CommandLinks, typeof(CommandConvertToExpressionMap), barManager);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandShowFieldPreview), barManager, true);
			AddMapEditorLink(toolBar.CommandLinks, typeof(CommandToggleComments), barManager, true);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Builds a popup named for the destination tree, with per-field mapping commands followed
		/// by a Convert Map entry. The local BarManager is used here only to register the popup.
		/// </summary>
		public PopupMenuBase BuildDestinationTreePopupMenu()
		{
			var popupMenu = new PopupMenuBase("DestinationTreePopupMenu", IdeManager);
			var barManager = new BarManager();

            AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandShowFieldPreview));
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandRemoveMapping));
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandRemoveMappingFromAllGroups));
            AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandApplyToAllGroups), true);
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandMapDestinationToUnpivotInAllGroups));

			BuildConvertMapperCommands(popupMenu.CommandLinks);

			barManager.PopupMenus.Add(popupMenu);

			return popupMenu;
		}

		/// <summary>
		/// Builds the menu for object nodes: collapse, plus the two commands that delete maps for
		/// the selected object or for its descendants.
		/// </summary>
		public PopupMenuBase BuildObjectNodeMenu()
		{
			var popupMenu = new PopupMenuBase("ObjectNodePopupMenu", IdeManager);
			var barManager = new BarManager();
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(ObjectNodeCommandCollapseAll));
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandDeleteAllMapsForSelectedMetaObject));
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandDeleteAllMapsWithDescendents));
			barManager.PopupMenus.Add(popupMenu);

			return popupMenu;
		}
        
		/// <summary>
		/// Builds the source-tree menu, which holds a single command that maps the field to a new
		/// destination field.
		/// </summary>
		public PopupMenuBase BuildSourceTreePopupMenu()
		{
			var popupMenu = new PopupMenuBase("SourceTreePopupMenu", IdeManager);

			var barManager = new BarManager();

			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandMapFieldToANewDestinationField));

			barManager.PopupMenus.Add(popupMenu);

			return popupMenu;
		}
		
		/// <summary>
		/// Unlike BuildDestinationTreePopupMenu, this menu opens with an Add Map entry rather than
		/// ending with Convert Map. Field preview follows in a new group, then remove mapping.
		/// </summary>
		public PopupMenuBase BuildDestinationTreePopupMenuForNullMapper()
		{
			var popupMenu = new PopupMenuBase("DestinationTreePopupMenuForNullMapper", IdeManager);
			var barManager = new BarManager();

			BuildAddMapperCommands(popupMenu.CommandLinks);
            AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandShowFieldPreview), true);
			AddMapEditorPopupLink(popupMenu.CommandLinks, typeof(CommandRemoveMapping));

			barManager.PopupMenus.Add(popupMenu);

			return popupMenu;
		}

		/// <summary>
		/// Fills a popup button's DefaultCommandLinks with the seven add-mapping commands, then
		/// adds the single link the button creates, so the parent collection gets one entry for all
		/// seven.
		/// </summary>
		protected void BuildAddMapperCommands(BarCommandLinkCollection commandLinks)
		{
			var addMapButton = new ToolBarPopupButtonCommand("MapEditor", "Add Map");
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddDirectMapping));
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddListLookupMapping));
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddDbTableLookupMapping));
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddMultiCOlumnTableLookupMapping));
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddSQLMapping));
			AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddValueMapping));
            AddMapEditorPopupLink(addMapButton.DefaultCommandLinks, typeof(CommandAddExpressionMap));
			commandLinks.Add(addMapButton.CreateCommandLink());
		}

		/// <summary>
		/// Follows the same pattern as BuildAddMapperCommands for the seven convert commands. Its
		/// link begins a group, which separates it from the commands added before it.
		/// </summary>
		protected void BuildConvertMapperCommands(BarCommandLinkCollection commandLinks)
		{
			var convertMapButton = new ToolBarPopupButtonCommand("MapEditor", "Convert Map");
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToDirectMapping));
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToListLookupMapping));
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToDbTableLookupMapping));
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToMultiColumnTableLookupMapping));
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToSQLMapping));
			AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToValueMapping));
            AddMapEditorPopupLink(convertMapButton.DefaultCommandLinks, typeof(CommandConvertToExpressionMap));

            var commandLink = convertMapButton.CreateCommandLink();
			commandLink.BeginAGroup = true;
			commandLinks.Add(commandLink);
		}
	}
}
