/*
 * Builds the path-mapping toolbar. Each of five command types is created by reflection, bound to
 * the same mapping control, wrapped as a popup-menu link by the base builder and added in order.
 * Export begins a new visual group, which separates add, delete and save from export and import.
 * The bar manager comes from IdeManager and is attached to the toolbar only after all links are
 * added.
 */
using System;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.WindowsControls
{
    internal class PathMappingControlToolbarBuilder : ToolBarBuilderBase
    {
        private readonly ServerPathMappingControlWpf _control;

        public PathMappingControlToolbarBuilder(ServerPathMappingControlWpf control)
        {
            _control = control;
        }

        private ISelmerelBarCommandLink CreatePathMappingControlLink(
            Type commandClass,
            ISelmerelBarManager barManager)
        {
            // The cast throws InvalidCastException if commandClass does not derive from
            // ServerPathMappingControlCommandBase, and CreateInstance needs a public parameterless
            // constructor.
            ServerPathMappingControlCommandBase result =
                (ServerPathMappingControlCommandBase)Activator.CreateInstance(commandClass);

            // Commands reach this control through PathMappingControl; while it is unset, their
            // Enabled stays false.
            result.ContextControl = _control;

            return MakePopupMenuLink(result, barManager);
        }

        public void BuildToolbar(ISelmerelToolBar toolBar)
        {
            ISelmerelBarManager barManager = IdeManager.BarManager;

            // Adding buttons to the toolbar
            toolBar.CommandLinks.Add(
                CreatePathMappingControlLink(
                    typeof(ServerPathMappingControlCommandAddNewMapping),
                    barManager));

            toolBar.CommandLinks.Add(
                CreatePathMappingControlLink(
                    typeof(ServerPathMappingControlCommandDeleteMapping),
                    barManager));

            toolBar.CommandLinks.Add(
                CreatePathMappingControlLink(
                    typeof(ServerPathMappingControlCommandSaveMapping),
                    barManager));

            ISelmerelBarCommandLink linkExportMapping =
                CreatePathMappingControlLink(
                    typeof(ServerPathMappingControlCommandExportMapping),
                    barManager);
            linkExportMapping.BeginAGroup = true;
            toolBar.CommandLinks.Add(linkExportMapping);

            toolBar.CommandLinks.Add(
                CreatePathMappingControlLink(
                    typeof(ServerPathMappingControlCommandImportMapping),
                    barManager));

            // Bind the toolbar to the bar manager
            toolBar.BarManager = barManager;
        }
    }
}
