/*
 * Builds a diagram window's toolbar, its Diagram drop-down menu and its right-click popup menus
 * from command objects or command types. Command types are created with Activator, and commands
 * that derive from DiagramCommandBase get the diagram view assigned before MakeLink wraps them
 * into bar links. In command lists, a null entry or a CommandSeparator type adds no link; it only
 * makes the next link begin a group. Commands with sub-commands become popup buttons whose items
 * are built recursively. Popup menus are added to a freshly created bar manager before they are
 * returned.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.WindowsControls
{
    public class DiagramToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Read only inside BuildToolbar, so it must be set before that call; when true the toolbar
        /// gets no undo/redo split buttons.
        /// </summary>
        public bool OmitUndoCommands;

        /// <summary>
        /// The action whose node opened the popup menu.
        /// </summary>
        public FlowDocumentItemAction SelectedAction { get; set; }

        /// <summary>
        /// Yields null whenever the IDE's selected document is not a WPF diagram window, so callers
        /// must check before using it.
        /// </summary>
        protected DocumentWindowDiagramWpf DocumentWindow
        {
            get { return IdeManager.SelectedDocument as DocumentWindowDiagramWpf; }
        }

        /// <summary>
        /// Category, name and text handed to ToolBarPopupButtonCommand by both BuildMenu overloads;
        /// subclasses override these to rename the menu, and the name falls back to the category.
        /// </summary>
        protected virtual string PopupCategory
        {
            get { return Localizable.Strings.Diagram1; }
        }

        protected virtual string PopupName
        {
            get { return PopupCategory; }
        }

        protected virtual string PopupText
        {
            get { return Localizable.Strings.Diagram; }
        }

        /// <summary>
        /// Links are added in a fixed order: the optional undo/redo pair, auto layout starting a
        /// new group, the zoom label, the zoom combo box and print. The bar manager created here
        /// receives the undo/redo commands and is attached to the toolbar only at the end.
        /// </summary>
        public virtual void BuildToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
        {
            var manager = BaseControlFactory.CreateBarManager();

            if (!OmitUndoCommands)
            {
                var undoRedoBuilder = new UndoRedoCommandBuilder();
                undoRedoBuilder.BuildUndoCommands(toolBar.CommandLinks, diagram, manager);
            }

            AddLink(toolBar.CommandLinks, typeof(DiagramCommandAutoLayout), true, manager, diagram);

            var label = new ToolBarLabelCommand("Diagram", "ZoomLabel", Localizable.Menu.Zoom, -1);
            ISelmerelBarCommandLink labelLink = label.CreateCommandLink();
            toolBar.CommandLinks.Add(labelLink);

            var zoomBox = new DiagramCommandZoomCustom();
            // The toolbar gets the link of the command's combo box, not a link of the zoom command
            // itself.
            ISelmerelBarCommandLink comboBoxLink = zoomBox.ComboBox.CreateCommandLink();
            toolBar.CommandLinks.Add(comboBoxLink);

            AddLink(toolBar.CommandLinks, typeof(CommandPrint), manager, diagram);
            toolBar.BarManager = manager;
        }

        /// <summary>
        /// The type needs a public parameterless constructor and must implement ICommand or the
        /// cast throws; only DiagramCommandBase instances get the view assigned.
        /// </summary>
        /// <summary>
        /// The grid toolbar of a diagram window; the base diagram has none.
        /// </summary>
        public virtual void BuildToolBar(ISelmerelToolBar toolBar)
        { }

        public ISelmerelBarCommandLink MakeLink(Type type, ISelmerelBarManager barManager, DiagramViewBaseWPF diagram)
        {
            var cmd = (ICommand)Activator.CreateInstance(type);
            if (cmd is DiagramCommandBase)
            {
                ((DiagramCommandBase)cmd).DiagramView = diagram;
            }

            // The actual wrapping is left to the MakeLink overload that takes a command instance.
            return MakeLink(cmd, barManager);
        }

        public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, ISelmerelBarManager barManager,
            DiagramViewBaseWPF diagram)
        {
            commandLinks.Add(MakeLink(type, barManager, diagram));
        }

        public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup, ISelmerelBarManager barManager,
            DiagramViewBaseWPF diagram)
        {
            // Same as the overload above, except that the link can be marked to start a new group.
            ISelmerelBarCommandLink link = MakeLink(type, barManager, diagram);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// A check-style link shows its command as a toggle button.
        /// </summary>
        public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool isNewGroup = false,
            ISelmerelBarManager barManager = null, bool checkStyle = false)
        {
            // This overload passes no diagram view, so a DiagramCommandBase created here keeps
            // whatever view it had after construction. AddCommands and BuildMenu reach this
            // overload with a null bar manager.
            var link = MakeLink(type, barManager);
            link.BeginAGroup = isNewGroup;
            // The check style is ignored when the link's command does not implement
            // ISelmerelBarCheckableCommand.
            if (checkStyle && link.CommandCore is ISelmerelBarCheckableCommand checkable)
            {
                checkable.Checkable = true;
            }

            commandLinks.Add(link);
        }

        public virtual PopupMenuBase BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            // Context-specific commands come first. Delete then starts a group, followed by Cut,
            // Copy and Paste. The popup is added to the new manager's PopupMenus only after all
            // links exist.
            BuildMenuWithContextSpecificCommands(contextSpecificCommands, out var popup);
            var manager = BaseControlFactory.CreateBarManager();

            AddPopupLink(popup.CommandLinks, new StandardCommandEditDeleteSelected(), true);
            AddPopupLink(popup.CommandLinks, new CommandEditCut());
            AddPopupLink(popup.CommandLinks, new CommandEditCopy());
            AddPopupLink(popup.CommandLinks, new StandardCommandEditPaste());

            manager.PopupMenus.Add(popup);
            return popup;
        }

        /// <summary>
        /// A new popup menu holding the context-specific commands only.
        /// </summary>
        protected void BuildMenuWithContextSpecificCommands(List<ICommand> contextSpecificCommands, out PopupMenuBase popup)
        {
            // The list must not be null; an empty list yields a popup with no links. For [A, null,
            // B], A is added, then B begins a group. Consecutive nulls act as one separator, and a
            // trailing null adds nothing.
            popup = PopupMenuBase.CreateInstance("DiagramPopupMenu", IdeManager);

            bool beginAGroup = false;
            if (contextSpecificCommands.Count > 0)
            {
                for (int i = 0; i < contextSpecificCommands.Count; i++)
                {
                    if (contextSpecificCommands[i] == null)
                    {
                        beginAGroup = true;
                        continue;
                    }

                    AddPopupLink(popup.CommandLinks, contextSpecificCommands[i], beginAGroup);
                    beginAGroup = false;
                }
            }
        }

        /// <summary>
        /// Toolbar or menu links for the command types in order; a CommandSeparator type adds no
        /// link, it makes the next command begin a group.
        /// </summary>
        protected void AddCommands(ISelmerelBarCommandLinkCollection commandLinks, IEnumerable<Type> commandTypes)
        {
            // For [Cut, CommandSeparator, Copy], Cut is added and Copy begins a group. Each type
            // goes through the optional-parameter AddLink, so no bar manager or diagram view is
            // supplied.
            bool beginAGroup = false;
            foreach (Type type in commandTypes)
            {
                if (type == typeof(CommandSeparator))
                {
                    beginAGroup = true;
                    continue;
                }

                AddLink(commandLinks, type, beginAGroup);
                beginAGroup = false;
            }
        }

        /// <summary>
        /// A CommandSeparator type adds no link; it makes the next command begin a group.
        /// </summary>
        protected void AddPopupCommands(ISelmerelBarCommandLinkCollection commandLinks, IEnumerable<Type> commandTypes)
        {
            bool beginAGroup = false;
            foreach (Type type in commandTypes)
            {
                if (type == typeof(CommandSeparator))
                {
                    beginAGroup = true;
                    continue;
                }

                // Each type needs a public parameterless constructor and must implement ICommand,
                // otherwise the creation or the cast throws; no diagram view is assigned.
                AddPopupLink(commandLinks, (ICommand)Activator.CreateInstance(type), beginAGroup);
                beginAGroup = false;
            }
        }

        public PopupMenuBase BuildNodePopupMenu(List<ICommand> commands)
        {
            // Uses the same null-separator rule as the context menu, but under its own menu name
            // and without the standard edit commands.
            var popup = PopupMenuBase.CreateInstance("DiagramPopupNodeMenu", IdeManager);
            var manager = BaseControlFactory.CreateBarManager();

            ISelmerelBarCommandLinkCollection commandLinks = popup.CommandLinks;

            AddLinks(commands, commandLinks);

            manager.PopupMenus.Add(popup);
            return popup;
        }

        private void AddLinks(List<ICommand> commands, ISelmerelBarCommandLinkCollection links)
        {
            bool beginAGroup = false;
            foreach (ICommand cmd in commands)
            {
                if (cmd == null)
                {
                    beginAGroup = true;
                    continue;
                }

                AddPopupLink(links, cmd, beginAGroup);
                beginAGroup = false;
            }
        }

        protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command)
        {
            AddPopupLink(commandLinks, command, false);
        }

        protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup)
        {
            // SubCommands must not be null. A command with sub-commands becomes a popup button
            // whose items are built by MakeCompositeCommandLink; any other command becomes a plain
            // menu link.
            ISelmerelBarCommandLink link = command.SubCommands.Count > 0 ?
                MakeCompositeCommandLink(command) :
                MakePopupMenuLink(command);

            link.BeginAGroup = beginAGroup;

            commandLinks.Add(link);
        }

        private ISelmerelBarCommandLink MakeCompositeCommandLink(ICommand command)
        {
            bool beginAGroup = false;

            var popUp = new ToolBarPopupButtonCommand(command);
            // Sub-commands follow the same separator rule and may themselves have sub-commands,
            // which recurses through AddPopupLink.
            foreach (ICommand c in command.SubCommands)
            {
                if (c == null)
                {
                    beginAGroup = true;
                    continue;
                }

                AddPopupLink(popUp.DefaultCommandLinks, c, beginAGroup);
                beginAGroup = false;
            }

            // The popup button's enabled state is fixed from IsPopupAllowed at build time.
            popUp.Enabled = command.IsPopupAllowed;
            return popUp.CreateCommandLink();
        }

        public CommandBase CreateCommand(Type commandClass)
        {
            // Throws InvalidCastException when the created object is not a CommandBase.
            return (CommandBase)Activator.CreateInstance(commandClass);
        }
        
        public virtual ToolBarPopupButtonCommand BuildMenu()
        {
            // Auto layout comes first, then zoom in starts a group, followed by zoom out and zoom
            // fit.
            var menu = new ToolBarPopupButtonCommand(PopupCategory, PopupName, PopupText);
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandAutoLayout));
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomIn), true);
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomOut));
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomFit));
            
            return menu;
        }

        /// <summary>
        /// A sub-dataflow or shared action file type replaces the default diagram menu with one whose category,
        /// name and text all use that type's string; any other type keeps the default.
        /// </summary>
        public ToolBarPopupButtonCommand BuildMenu(FileType ft)
        {
            // The default menu is built first and replaced only for the two special file types.
            // Unlike the parameterless BuildMenu, this one adds an expand/collapse group between
            // auto layout and the zoom group.
            var menu = new ToolBarPopupButtonCommand(PopupCategory, PopupName, PopupText);
            if (ft == FileType.SubDataflowFile)
            {
                menu = new ToolBarPopupButtonCommand(
                    Localizable.Strings.Subflow, Localizable.Strings.Subflow, Localizable.Strings.Subflow);
            }
            if (ft == FileType.Sact)
            {
                menu = new ToolBarPopupButtonCommand(
                    Localizable.Strings.Sact, Localizable.Strings.Sact, Localizable.Strings.Sact);
            }
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandAutoLayout));
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandExpandAll), true);
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandCollapseAll));
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomIn), true);
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomOut));
            AddLink(menu.DefaultCommandLinks, typeof(DiagramCommandZoomFit));

            return menu;
        }
    }
}
