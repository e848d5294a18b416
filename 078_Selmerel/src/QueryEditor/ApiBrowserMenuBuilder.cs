/*
 * Builds the API browser's toolbar and the right-click menu for REST operation nodes. The toolbar
 * holds, in this order: an import split button, remove-tree, refresh, an expand/collapse button
 * bound to the given control, an add-request split button, edit properties, open connection and
 * save. Save is the only entry added with beginAGroup set. Commands added through AddApiMenuLink
 * are created by reflection and get the control as ContextControl, while popup-menu commands are
 * created without one. Only RestOperationNode items get a popup menu, which is added to the bar
 * manager's PopupMenus before it is returned.
 */
using System;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
	internal class ApiBrowserMenuBuilder : ToolBarBuilderBase
	{
		#region Constants
		private const string STR_RestOperationNodeMenu = "RestOperationNodeMenu";
		#endregion

		#region Menu Building Methods

		public void BuildApiBrowserToolBar(ISelmerelToolBar toolBar, ApiBrowsersControlWPF apiBrowserControl)
		{
			var barManager = IdeManager.BarManager;

			//Import API split button
			ToolBarSplitButtonCommand splitButtonCommand = new ToolBarSplitButtonCommand(new ApiBrowserToolbarCommandImportApi());
			AddLink(splitButtonCommand.DefaultCommandLinks, new ApiBrowserToolbarCommandImportApi());
			AddLink(splitButtonCommand.DefaultCommandLinks, new ApiBrowserToolbarCommandImportAIApi());
			AddLink(toolBar.CommandLinks, splitButtonCommand.CreateCommandLink());

			AddApiMenuLink(toolBar.CommandLinks, typeof(ApiBrowserToolbarCommandRemoveTree), apiBrowserControl, false, barManager);

			AddApiMenuLink(toolBar.CommandLinks, typeof(ApiBrowserCommandNodeRefreshTreeCommand), apiBrowserControl, false, barManager);
			// This command is built directly, not through AddApiMenuLink, because its constructor
			// needs the control.
			ApiBrowserToolbarCommandExpandCollapseTree rootExpandCollapseCommand = new ApiBrowserToolbarCommandExpandCollapseTree(apiBrowserControl);
			AddLink(toolBar.CommandLinks, rootExpandCollapseCommand, barManager);

			//Add Request / Add Request CURL split button
			splitButtonCommand = new ToolBarSplitButtonCommand(new ApiBrowserToolbarCommandAdd());
			AddLink(splitButtonCommand.DefaultCommandLinks, new ApiBrowserToolbarCommandAddRequest());
			AddLink(splitButtonCommand.DefaultCommandLinks, new ApiBrowserToolbarCommandAddRequestCurl());
			AddLink(toolBar.CommandLinks, splitButtonCommand.CreateCommandLink());

			AddApiMenuLink(toolBar.CommandLinks, typeof(ApiBrowserToolbarCommandEditProperties), apiBrowserControl, false, barManager);

			AddApiMenuLink(toolBar.CommandLinks, typeof(ApiBrowserCommandOpenRestApiConnection), apiBrowserControl, false, barManager);
			AddApiMenuLink(toolBar.CommandLinks, typeof(ApiBrowserCommandSaveChangesIntoCapi), apiBrowserControl, true, barManager);

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Returns null for any node that is not a RestOperationNode, and in that case nothing is
		/// added to PopupMenus.
		/// </summary>
		public Selmerel.IDE.PopupMenuBase BuildPopupMenu(TreeViewNode item)
		{
			Selmerel.IDE.PopupMenuBase menu = null;

			if(item is RestOperationNode restOperationNode)
			{
				menu = BuildRestOperationNodeMenu(restOperationNode);
			}

			if (menu != null)
			{
				IdeManager.BarManager.PopupMenus.Add(menu);

				return menu;
			}
			return menu;
		}

		private Selmerel.IDE.PopupMenuBase BuildRestOperationNodeMenu(RestOperationNode restOperationNode)
		{
			// The menu entries are copy URL, edit endpoint and remove, in that order, and none of
			// them starts a group.
			var menu = Selmerel.IDE.PopupMenuBase.CreateInstance(STR_RestOperationNodeMenu, IdeManager);

			menu.CommandLinks.Add(CreateTreeCommand(typeof(ApiBrowserOperationNodeCopyUrlCommand)));
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ApiBrowserCommandEditEndPoint)));
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ApiBrowserCommandRemoveOperationNode)));

			return menu;
		}
		
		private ISelmerelBarCommandLink CreateTreeCommand(Type commandType, bool beginAGroup = false)
		{
			ISelmerelBarCommandLink link = MakeLink(CreateCommand(commandType));
			link.BeginAGroup = beginAGroup;

			return link;
		}
		#endregion

		#region Class Methods
		public void AddApiMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, ApiBrowsersControlWPF control, bool beginAGroup, ISelmerelBarManager barManager)
		{
			ApiBrowserCommandBase command = CreateCommand(type);
			command.ContextControl = control;
			AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
		}

		/// <summary>
		/// The type must have a public parameterless constructor and derive from
		/// ApiBrowserCommandBase. The expand/collapse command, which takes a control argument,
		/// cannot be made this way.
		/// </summary>
		private ApiBrowserCommandBase CreateCommand(Type commandType)
		{
			return (ApiBrowserCommandBase)Activator.CreateInstance(commandType);
		}

		#endregion
	}
}
