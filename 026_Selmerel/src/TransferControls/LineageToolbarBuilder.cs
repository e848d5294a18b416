/*
 * Builds lineage toolbars and the lineage context menu on top of DiagramToolbarBuilder, with undo
 * commands turned off. BuildToolBar fills a bar with a dependency-level label, a collapse-at-level
 * combo box and Excel export. BuildToolbar adds to the base diagram bar a show-level combo box, a
 * filter split button that holds the hide options, and PNG export. BuildPopupMenu lists the
 * context commands, then the enabled node commands, then go-to-item, and registers the menu with
 * the bar manager.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;
using ToolBarBuilderBase = Selmerel.IDE.ToolBarBuilderBase;

namespace Selmerel.TransferControls
{
    public class LineageToolbarBuilder: DiagramToolbarBuilder
    {
        public LineageToolbarBuilder() : base()
        {
            this.OmitUndoCommands = true;
        }

        /// <summary>
        /// Null when the selected document is not a lineage window.
        /// </summary>
        DocumentWindowLineageWpf DocumentWindow => IdeManager.SelectedDocument as DocumentWindowLineageWpf;

        protected override string PopupCategory { get => "Lineage"; }

        protected override string PopupText { get => Strings.Lineage; }

        void AddLineageCommands(ISelmerelBarCommandLinkCollection links)
        {
            AddLink(links, "Wizard.RunSetting", true);
        }

        /// <summary>
        /// Builds the bar that has the dependency-level label and collapse combo box, with no base
        /// diagram items.
        /// </summary>
        public override void BuildToolBar(ISelmerelToolBar toolBar)
        {
            ISelmerelBarManager barManager = toolBar.BarManager;
            ISelmerelBarCommandLinkCollection links = toolBar.CommandLinks;

            toolBar.CommandLinks.Add(new ToolBarLabelCommand("Diagram", "LineageLevel", Menu.DependancyLevel , -1).CreateCommandLink());
            toolBar.CommandLinks.Add(new LineageGridCollapseAtLevel().ComboBox.CreateCommandLink());

            AddLink(links, typeof(LineageGridCommandExportToExcel), barManager);
        }

        public override void BuildToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
        {
            ISelmerelBarManager barManager = toolBar.BarManager;
            ISelmerelBarCommandLinkCollection links = toolBar.CommandLinks;

            // The base items are added first, so the lineage controls follow them on the bar.
            base.BuildToolbar(toolBar, diagram);

            toolBar.CommandLinks.Add(new ToolBarLabelCommand("Diagram", "LineageLevel", Menu.ShowLevel, -1).CreateCommandLink());
            toolBar.CommandLinks.Add(new LineageDiagramCollapseAtLevel().ComboBox.CreateCommandLink());

            // The filter options command is the split button's default, and the button is created
            // with StaysOpenOnClick and Checked set; the hide options below go into its drop-down.
            ToolBarSplitButtonCommand command = new ToolBarSplitButtonCommand(CreateCommand(typeof(LineageDiagramCommandFilterOptions)))
            { StaysOpenOnClick = true, Checked = true };

            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideContextAndSingleton), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideSetTransformations), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideAllTransformations), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHidePaths), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideActionName), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideActionAlias), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideServerAndDataBaseInformation), barManager);
            AddLink(command.DefaultCommandLinks, typeof(LineageDiagramCommandHideServerInformation), barManager);
            
            toolBar.CommandLinks.Add(command.CreateCommandLink());            

            // PNG export goes directly on the toolbar, after the split button.
            AddLink(links, typeof(LineageDiagramCommandExportGraphToPNG), barManager);
        }

        public override PopupMenuBase BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("DiagramPopupMenu", IdeManager);

            ISelmerelBarManager barManager = IdeManager.BarManager;

            // A null entry marks a separator, which is applied to the next non-null command.
            // Consecutive nulls therefore give one separator, and a trailing null adds nothing:
            // [A, null, null, B] gives A, then a separator before B.
            bool separator = false;

            if (contextSpecificCommands.Count > 0)
            {
                for (int i = 0; i < contextSpecificCommands.Count; i++)
                {
                    if (contextSpecificCommands[i] == null)
                    {
                        separator = true;
                        continue;
                    }

                    AddPopupLink(popupMenu.CommandLinks, contextSpecificCommands[i], separator);
                    separator = false;
                }
            }

            // New command instances are created on each build, and each is added only if its
            // PopupEnabled is true.
            LineageDiagramNodeCommandBase[] nodeCommands = {
                new LineageDiagramCommandHideResetRoot(),
                new ImpactDiagramCommandHideResetRoot(),
                new LineageDiagramCommandShowLineageForAction(),
                new LineageDiagramCommandShowLineageForDocument(),
                new LineageDiagramCommandShowImpactForDocument()
            };

            for(int i = 0; i < nodeCommands.Length; i++)
            {
                if ((nodeCommands[i]).PopupEnabled)
                    AddPopupLink(popupMenu.CommandLinks, nodeCommands[i], false);
            }


            // Go-to-item is always added last, with no separator.
            AddPopupLink(popupMenu.CommandLinks, new LineageDiagramCommandGoToItem(),  false);          
           
            // Each call creates a new menu and adds it to the bar manager's PopupMenus.
            barManager.PopupMenus.Add(popupMenu);

            return popupMenu;
        }
    }
}
