/*
 * Builds the command links and popup menu for a meta-object tree editor. Each Add helper creates a
 * command from its type by reflection, casts it to MetaTreeCommandBase, gives it the tree from the
 * constructor and the current MetaObjectBuilderControl, wraps it in a link and appends it. Set
 * MetaObjectBuilderControl before building anything: commands keep the value they were given when
 * created, and BuildCommands reads its ShowTreeVisibilityCommand flag, so a null control throws
 * there. BuildToolbar refills an existing toolbar in place, BuildCommands and
 * BuildCommandsForGenerateLayout return new lists, and BuildObjectNodeMenu returns a popup.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.BaseControls.IDE
{
    public class MetaObjectTreeToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// The tree every created command is attached to; it is fixed at construction.
        /// </summary>
        private readonly MetaObjectTree _Tree;
        public MetaObjectTreeToolbarBuilder(MetaObjectTree tree)
        {
            _Tree = tree;
        }

        public LayoutEditorControl MetaObjectBuilderControl { get; set; }

        protected void AddPopupLink(BarCommandLinkCollection commandLinks, Type commandClass)
        {
            AddPopupLink(commandLinks, commandClass, false);
        }

        /// <summary>
        /// The cast throws InvalidCastException if commandClass is not a MetaTreeCommandBase type.
        /// The command is wired to the tree and control before it is wrapped, so the link holds a
        /// command that is ready to use.
        /// </summary>
        protected void AddPopupLink(BarCommandLinkCollection commandLinks, Type commandClass, bool beginAGroup)
        {
            var command = (MetaTreeCommandBase)CreateCommand(commandClass);
            command.Tree = _Tree;
            command.MetaObjectBuilderControl = MetaObjectBuilderControl;

            var link = MakePopupMenuLink(command);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        protected void AddLink(BarCommandLinkCollection commandLinks, Type commandClass, BarManager barManager, bool beginAGroup)
        {
            var command = (MetaTreeCommandBase)CreateCommand(commandClass);
            command.Tree = _Tree;
            command.MetaObjectBuilderControl = MetaObjectBuilderControl;

            var link = MakeLink(command, barManager);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// Does the same as the overload above, but appends to a plain list instead of a bar
        /// collection. BuildCommands and BuildCommandsForGenerateLayout use it.
        /// </summary>
        protected void AddLink(List<BarCommandLink> commandLinks, Type commandClass, BarManager barManager,
            bool beginAGroup)
        {
            var command = (MetaTreeCommandBase)CreateCommand(commandClass);
            command.Tree = _Tree;
            command.MetaObjectBuilderControl = MetaObjectBuilderControl;

            var link = MakeLink(command, barManager);
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor and throws
        /// MissingMethodException without one. The cast throws if the type is not a CommandBase.
        /// </summary>
        public CommandBase CreateCommand(Type commandClass)
        {
            return (CommandBase)Activator.CreateInstance(commandClass);
        }

        /// <summary>
        /// Gets a link from the base MakeLink(Type) and only adds the group flag; this path does
        /// not set Tree or MetaObjectBuilderControl here.
        /// </summary>
        public BarCommandLink MakeLink(Type commandClass, bool beginAGroup)
        {
            var link = MakeLink(commandClass);
            link.BeginAGroup = beginAGroup;
            return link;
        }

        /// <summary>
        /// Clearing the links first means repeated calls replace the toolbar contents instead of
        /// adding to them. The toolbar gets a new BarManager on each call, assigned after all three
        /// links are added; only the delete link starts a new group.
        /// </summary>
        public void BuildToolbar(ToolBar toolBar)
        {
            var rootManager = new BarManager();
            toolBar.CommandLinks.Clear();

            AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandAddReferenced), rootManager, false);
            AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandAddChild), rootManager, false);
            AddLink(toolBar.CommandLinks, typeof(MetaTreeCommandDeleteMeta1), rootManager, true);
            toolBar.BarManager = rootManager;
        }

        /// <summary>
        /// Sections are added in a fixed order: visibility, up/down, refresh, grid-row delete. Each
        /// section's first link starts a group. Example: with the defaults and
        /// ShowTreeVisibilityCommand false, the result is MoveUp, MoveDown, RefreshLayout,
        /// BuildLayoutFromSpec (four links), with groups starting at MoveUp and RefreshLayout.
        /// </summary>
        public List<BarCommandLink> BuildCommands(bool includeRefresh = true, bool includeDeleteGridRow = false, bool includeUpDown = true)
        {
            var commandLinks = new List<BarCommandLink>();
            var rootManager = new BarManager();
            if (MetaObjectBuilderControl.ShowTreeVisibilityCommand)
            {
                AddLink(commandLinks, typeof(MetaTreeCommandToggleVisibility), rootManager, beginAGroup: true);
            }

            if (includeUpDown)
            {
                AddLink(commandLinks, typeof(MetaTreeCommandMoveElementUp), rootManager, beginAGroup: true);
                AddLink(commandLinks, typeof(MetaTreeCommandMoveElementDown), rootManager, beginAGroup: false);
            }

            if (includeRefresh)
            {
                AddLink(commandLinks, typeof(MetaTreeCommandRefreshLayout), rootManager, beginAGroup: true);
                AddLink(commandLinks, typeof(MetaTreeCommandBuildLayoutFromSpec), rootManager, beginAGroup: false);
            }

            if (includeDeleteGridRow)
            {
                AddLink(commandLinks, typeof(MetaTreeCommandDeleteGridRow), rootManager, beginAGroup: true);
            }

            return commandLinks;
        }

        /// <summary>
        /// The sample-text generator is always first. The run-request generator is added after it,
        /// in the same group, only when includeRunRequest is true.
        /// </summary>
        public List<BarCommandLink> BuildCommandsForGenerateLayout(bool includeRunRequest = false)
        {
            var commandLinks = new List<BarCommandLink>();
            var rootManager = new BarManager();

            AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaSampleText), rootManager, true);
            if (includeRunRequest)
            {
                AddLink(commandLinks, typeof(MetaTreeCommandGenerateLayoutViaRunRequest), rootManager, false);
            }

            return commandLinks;
        }

        /// <summary>
        /// Holds the same three commands as BuildToolbar, but as popup links with no group breaks.
        /// The popup uses the base IdeManager and is added to a new BarManager's PopupMenus before
        /// it is returned.
        /// </summary>
        public PopupMenuBase BuildObjectNodeMenu()
		{
            var popUp = new PopupMenuBase("ObjectNodePopupMenu", IdeManager);

            var rootManager = new BarManager();

            AddPopupLink(popUp.CommandLinks, typeof(MetaTreeCommandAddReferenced));
            AddPopupLink(popUp.CommandLinks, typeof(MetaTreeCommandAddChild));
			AddPopupLink(popUp.CommandLinks, typeof(MetaTreeCommandDeleteMeta1));

            rootManager.PopupMenus.Add(popUp);

			return popUp;
		}
    }
}
