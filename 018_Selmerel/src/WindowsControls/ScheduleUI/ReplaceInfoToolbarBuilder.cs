/*
 * Builds toolbars and a popup menu from the replacement commands. Every command gets this
 * builder's Control, so set Control before any build call. Each build creates its own BarManager.
 */
using System;
using System.Windows.Forms;
using Selmerel.IDE;
using QuaneniaSoftware.UIStudio.NavigationBar;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls.ScheduleUI
{
    class ReplaceInfoToolbarBuilder : ToolBarBuilderBase
    {
        public ParameterInfoReplacementControl Control;

        /// <summary>
        /// Adds only the discard command, using the same per-call manager pattern as
        /// BuildTopToolbar.
        /// </summary>
        public void BuildToolbar(QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar)
        {
            var barManager = new BarManager();
            AddCommandLink(toolBar.CommandLinks, typeof(PathInfoReplacementCommandsDiscard), barManager);
            toolBar.BarManager = barManager;
        }

        public void BuildTopToolbar(QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar)
        {
            var barManager = new BarManager();
            AddCommandLink(toolBar.CommandLinks, typeof(PathInfoReplacementCommandsSwitchModeToGrouped), barManager);
            AddCommandLink(toolBar.CommandLinks, typeof(PathInfoReplacementCommandsSwitchModeToListView), barManager);
            toolBar.BarManager = barManager;
        }

        public PopupMenuBase BuildPopupMenu()
        {
            // The popup commands are constructed directly instead of through CreateCommand, and
            // each gets Control the same way.
            var popup = new PopupMenuBase("ParameterPopupMenu", IdeManager);
            var barManager = new BarManager();

            var apply = new PathInfoReplacementCommandsApplyToAll();
            apply.Control = Control;
            AddPopupMenuLink(popup.CommandLinks, apply, true);

            var clear = new PathInfoReplacementCommandsDiscard();
            clear.Control = Control;
            AddPopupMenuLink(popup.CommandLinks, clear, true);

            barManager.PopupMenus.Add(popup);

            return popup;
        }

        private void AddCommandLink(BarCommandLinkCollection commandLinks, Type commandType, BarManager barManager)
        {
            var link = MakeLink(CreateCommand(commandType) as ICommand, barManager);
            commandLinks.Add(link);
        }

        public PathInfoReplacementCommandsBase CreateCommand(Type commandClass)
        {
            // CreateInstance needs a public parameterless constructor. For a type not derived from
            // the base, the as cast yields null and the next line throws.
            var cmd = System.Activator.CreateInstance(commandClass) as PathInfoReplacementCommandsBase;
            cmd.Control = this.Control;
            return cmd;
        }
    }
}
