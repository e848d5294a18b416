/*
 * Builds a WPF menu bar and a toolbar grid from bar commands and keeps them in step with those
 * commands. AddMenuItem registers a command's link on the menu bar, creates the item through
 * MenuControlFactory, records it in the static MenuItems registry and places it under a parent or
 * at the top level, then recurses through a composite command's links. RemoveMenuItem reverses
 * this: it drops the links of the item and its descendants, detaches the item, trims trailing
 * separators and unregisters it. AddToolbar sends the "Main Menu" toolbar down the menu path; any
 * other toolbar becomes a ToolBar in the grid, and its links are added to the shared
 * CommandManager.CommandLinks. Opening a submenu or context menu raises CommandPopup or
 * ContextOpening and re-syncs the "Main.File" entry.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;


namespace Selmerel.IDE.WPF
{
    /// <inheritdoc/>
    public class WPFBarManager : ISelmerelBarManager
    {
        /// <summary>
        /// Raised from MenuItem_SubmenuOpened, only when the opened item's UiCommand is an
        /// IIsBarCommandWrapper; the args carry this manager and the wrapped bar command.
        /// </summary>
        public event EventHandler<SelmerelBarCommandLinkEventArgs> CommandPopup;
        /// <summary>
        /// Raised from MenuItem_ContextMenuOpening under the same wrapper condition as
        /// CommandPopup.
        /// </summary>
        public event EventHandler<SelmerelBarCommandLinkEventArgs> ContextOpening;

        private readonly WPFMenuBar _MainMenu;

        private readonly Grid _ToolBarTray;


        public WPFMenuBar MainMenu => _MainMenu;
        public Grid ToolBarTray => _ToolBarTray;

        public ISelmerelBarCommandCollection Commands { get; } = new WPFBarCommandCollection();
        public ISelmerelBarManagerDockableToolBarCollection DockableToolBars { get; set; } =
            new UserInterface.WPFWrappers.Collections.WPFDockableToolbarCollection();

        public ISelmerelBarModeCollection Modes { get; set; } = new UserInterface.WPFWrappers.Collections.WPFBarModeCollection();


        public WPFBarManager(WPFMenuBar menuBar, Grid toolBarTray)
        {
            _ToolBarTray = toolBarTray;
            _MainMenu = menuBar;
        }

        /// <summary>
        /// Static, so every manager instance shares one registry; UpdateMenuItem and RemoveMenuItem
        /// find items here by command or by name.
        /// </summary>
        public static Selmerel.UserInterface.MenuItemCommandCollection MenuItems { get; private set; } = new Selmerel.UserInterface.MenuItemCommandCollection();

        /// <summary>
        /// Passes on the link's BeginAGroup flag; AddMenuItem adds the separator only when parent
        /// is non-null.
        /// </summary>
        public void AddMenuItemLink(MenuItemCommand parent, ISelmerelBarCommandLink link)
        {
            AddMenuItem(link.CommandCore, parent, beginAGroup: link.BeginAGroup);
        }

        /// <summary>
        /// Returns the static collection, so every manager sees the same popup menus.
        /// </summary>
        public ISelmerelPopupMenuCollection PopupMenus => UserInterface.CommandManager.PopupMenus;

        public XmlDocument DifferentialBarLayoutData { get; set; }
        public bool DockableToolBarsCanFloat { get; set; }
        public bool DockableToolBarsCanClose { get; set; }
        public bool DockableToolBarsCanDrag { get; set; }
        public bool DockableToolBarsHaveOptionsButtons { get; set; }
        public bool DockableToolBarsHideOnApplicationFocusLoss { get; set; }
        public System.Windows.Forms.Control HostContainerControl { get; set; }
        public bool MdiChildCloseButtonVisible { get; set; }
        public bool MdiChildMinimizeButtonVisible { get; set; }
        public string SelectedMode { get; set; }
        public bool BuiltInCustomizeDialogEnabled { get; set; }
        public bool CustomizeEnabled { get; set; }
        public bool QuickCustomizeEnabled { get; set; }

        public bool CanCustomizeCreate { get; set; }
        public SelmerelBarCustomizeMode CustomizeMode { get; set; }
        public ISelmerelMenuBar MenuBar => MainMenu;

        /// <summary>
        /// Each link becomes a top-level item appended in collection order, because parent is null
        /// and index stays -1.
        /// </summary>
        private void AddMenuItemLinkCollection(ISelmerelBarCommandLinkCollection links)
        {
            for (int i = 0; i < links.Count; i++)
            {
                AddMenuItemLink(null, links[i]);
            }
        }
        /// <summary>
        /// Re-adds every link of the command under its registered item. Links whose command already
        /// has a link on the menu bar make AddMenuItem return null, so repeated calls only add new
        /// non-expander entries.
        /// </summary>
        public void UpdateMenuItem(Selmerel.UserInterface.ISelmerelCompositeCommand command)
        {
            var item = MenuItems.GetMenuItemWithCommand(command);
            if (command != null)
            {
                foreach (var link in command.CommandLinks)
                {
                    AddMenuItemLink(item, link);
                }
            }


        }
       
        /// <summary>
        /// The order matters: the item's own link is dropped, then its descendants' links, then the
        /// item is detached from its named parent (or from the top level when mainParentName is
        /// null), and only after that is it unregistered.
        /// </summary>
        public void RemoveMenuItem(string fullName, string mainParentName = null)
        {
            var item = MenuItems.GetMenuItemWithName(fullName);
            ((WPFBarCommandLinkCollection)MenuBar.CommandLinks).Remove(MenuItems.GetMenuItemWithName(fullName)?.UiCommand.CreateCommandLink());
            // Removing the nested links lets AddMenuItem accept those commands again later, since
            // its duplicate check looks only at MenuBar.CommandLinks.
            RemoveItems(item);
            if (mainParentName != null)
            {
                var mainParent = MenuItems.GetMenuItemWithName(mainParentName);
                mainParent.Items.Remove(item);
                // Removing the item can leave separators at the end of the parent, so they are
                // trimmed here.
                CheckForDanglingSeperators(mainParent);
            }
            else
            {
                _MainMenu.Items.Remove(item);
            }
            MenuItems.Remove(item);
        }
        /// <summary>
        /// Removes separators from the end only, stopping at the first item that is not a
        /// separator. Example: [A, Sep, B] after removing B is [A, Sep], which becomes [A].
        /// Separators between items stay.
        /// </summary>
        private void CheckForDanglingSeperators(MenuItemCommand mainParent)
        {
            var contextMenu = mainParent.Items;
            // Walking backwards means each removal does not shift the indices still to be visited;
            // an empty list skips the loop.
            for (int i = contextMenu.Count - 1; i >= 0; i--)
            {
                if (contextMenu[i] is Separator)
                {
                    mainParent.Items.Remove(contextMenu[i]);
                }
                else
                {
                    break;
                }
            }
        }

        private void RemoveItems(MenuItemCommand parent)
        {
            if (parent == null)
                return;
            // OfType leaves out separators, and ToList takes a snapshot before recursing into each
            // child.
            var commands = parent.Items.OfType<MenuItemCommand>().ToList();

            foreach (var contextItem in commands)
            {
                ((WPFBarCommandLinkCollection)MenuBar.CommandLinks).Remove(contextItem?.UiCommand?.CreateCommandLink());
                RemoveItems(contextItem);
            }
        }

        /// <summary>
        /// Returns null when the command already has a link on the menu bar. index applies only to
        /// top-level items, and -1 appends at the end.
        /// </summary>
        public MenuItem AddMenuItem(ISelmerelBarCommand command, MenuItemCommand parent = null, int index = -1, bool beginAGroup = false)
        {
            MenuItemCommand item;

            // An expander gets no item of its own: item becomes parent, and the expander's links
            // are attached directly under that parent.
            if (!(command is ISelmerelBarExpanderButtonCommand)) //Expanders are a complex control that needs to be integrated in a special way.
            {
                // The == here on interface types compares references, so the same command object
                // is never added twice; a different object with the same name still passes.
                if (MenuBar.CommandLinks.FirstOrDefault(x => x.CommandCore == command) != null)
                {
                    return null;
                }

                // The link is registered before recursing into composite children, so a child that
                // refers back to this command is stopped by the check above.
                MenuBar.CommandLinks.Add(command.CreateCommandLink());


                item = MenuControlFactory.AddMenuItem(command, parent);
                MenuItems.Add(item);
                if (parent != null)
                {
                    parent.AddItems(item);
                    if (beginAGroup)
                    {
                        // Puts a separator just before the item that was just added, so that item
                        // starts a new group.
                        parent.AddSeperatorBeforeLast();
                    }
                }
                else if (index != -1)
                {
                    _MainMenu.Items.Insert(index, item);
                }
                else
                {
                    _MainMenu.Items.Add(item);
                }
            }
            else
            {
                item = parent; 
            }

            if (command is ISelmerelCompositeCommand compositeCommand)
            {
                // Handlers are attached before the children are added, so any later opening of
                // this item raises the manager's events.
                item.RegisterSubMenuOpened(MenuItem_SubmenuOpened);
                item.RegisterContextMenuOpening(MenuItem_ContextMenuOpening);
                foreach (var link in compositeCommand.CommandLinks)
                {
                    // Null links in a composite are skipped instead of producing items.
                    if (link == null)
                        continue;
                    AddMenuItemLink(item, link);
                }
            }
            return item;
        }

        private void MenuItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var itemCommand = (e.Source as MenuItemCommand);
            SelmerelBarCommandLinkEventArgs commandArgs = null;
            // Commands that are not IIsBarCommandWrapper produce no event.
            if (itemCommand.UiCommand is IIsBarCommandWrapper wrapper)
            {
                commandArgs = new SelmerelBarCommandLinkEventArgs(this, wrapper.UiBarCommand);
            }
            if (commandArgs != null)
                ContextOpening?.Invoke(sender, commandArgs);
        }

        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            var itemCommand = (e.Source as MenuItemCommand);
            SelmerelBarCommandLinkEventArgs args = null;
            if (itemCommand.UiCommand is IIsBarCommandWrapper wrapper)
            {
                args = new SelmerelBarCommandLinkEventArgs(this, wrapper.UiBarCommand);
            }
            if (args != null)
            {
                CommandPopup?.Invoke(sender, args);
                // After the handlers run, the "Main.File" composite is re-synced whichever submenu
                // opened, so links added to it since the last sync become menu items; existing
                // ones are skipped by the duplicate check.
                UpdateMenuItem(((WPFBarCommandLink)MenuBar.CommandLinks["Main.File"]).CommandCore as ISelmerelCompositeCommand);
            }
        }

        /// <summary>
        /// Add new toolbar to pre-existing toolbars
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        public void AddToolbar(ISelmerelDockableToolBar item, int index = -1)
        {
            // The main-menu toolbar is merged into the menu bar as top-level items and no ToolBar
            // control is created for it.
            if (item.Key == "Main Menu")
            {
                AddMenuItemLinkCollection(item.CommandLinks);
            }
            else
            {
                List<ISelmerelBarCommandLink> commands = new List<ISelmerelBarCommandLink>();
                commands.AddRange(Selmerel.IDE.IdeManager.Instance.GetDeepCommandLinkList(item.CommandLinks));
                // The links are registered in the shared CommandManager.CommandLinks before the
                // WPF toolbar is built from the item.
                UserInterface.CommandManager.CommandLinks.AddRange(commands.ToArray());

                ToolBar control = MenuControlFactory.ToToolBar(item);

                ToolBarTray.Children.Add(control);
            }
        }


        public void SetAsBaselineLayout()
        {

        }

        public void ResetDockableToolBarLayout()
        {

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Searches the toolbars in grid order and returns the first command whose FullName matches
        /// exactly (ordinal, case-sensitive), or null when none matches.
        /// </summary>
        public ISelmerelBarCommand GetToolbarCommand(string fullName)
        {
            foreach (WPFToolbar toolBar in ToolBarTray.Children)
            {
                foreach (ISelmerelBarCommandLink commands in toolBar.CommandLinks)
                {
                    if (commands.CommandCore.FullName.Equals(fullName))
                    {
                        return commands.CommandCore;
                    }
                }
            }
            return null;
        }
    }
}
