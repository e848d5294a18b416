/*
 * Fills a browser document window's toolbar with five navigation buttons: Previous, Next, Refresh,
 * Stop and Home, in that order. Each command is created by reflection and bound to the given
 * window, so it acts on that window even when another document is selected.
 */
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using System;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.IDE
{
	public class BrowserToolbarBuilder : ToolBarBuilderBase
	{
		public void BuildToolbar(ISelmerelToolBar toolBar, DocumentWindowBrowserBaseWPF documentWindow)
		{
			var barManager = toolBar.BarManager = IdeManager.BarManager;
			var barCommandLinkCollection = toolBar.CommandLinks;

			// BeginAGroup puts a separator before the link. Next is the only one without it, so
			// Previous and Next form one group and each other button stands alone.
			AddBrowserLink(barCommandLinkCollection, typeof(BrowserCommandPrevious), barManager, documentWindow, true);
			AddBrowserLink(barCommandLinkCollection, typeof(BrowserCommandNext), barManager, documentWindow);
			AddBrowserLink(barCommandLinkCollection, typeof(BrowserCommandRefresh), barManager, documentWindow, true);
			AddBrowserLink(barCommandLinkCollection, typeof(BrowserCommandStop), barManager, documentWindow, true);
			AddBrowserLink(barCommandLinkCollection, typeof(BrowserCommandHome), barManager, documentWindow, true);
			toolBar.BarManager = barManager;
		}

		private void AddBrowserLink(ISelmerelBarCommandLinkCollection barCommandLinkCollection, Type type,
			ISelmerelBarManager barManager, DocumentWindowBrowserBaseWPF documentWindow, bool beginAGroup = false)
		{
			var barCommandLink = MakeLink(CreateCommand(type, documentWindow), barManager);
			barCommandLink.BeginAGroup = beginAGroup;
			barCommandLinkCollection.Add(barCommandLink);
		}

		private BrowserCommandBase CreateCommand(Type commandClass, DocumentWindowBrowserBaseWPF documentWindow)
		{
			// The type needs a public parameterless constructor and must derive from
			// BrowserCommandBase; otherwise the cast throws InvalidCastException.
			var command = (BrowserCommandBase) Activator.CreateInstance(commandClass);
			command.DocumentWindowBrowserBase = documentWindow;
			return command;
		}		
	}
}
