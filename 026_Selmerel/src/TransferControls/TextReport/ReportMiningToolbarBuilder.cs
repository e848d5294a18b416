/*
 * Builds the context menus, toolbar link sets and the toolbar customization dropdown for a text
 * report layout editor. Report commands are mostly created by type through Activator, tied to the
 * viewer through their UdLayoutViewer property, and turned into links with the base class helpers
 * and the bar manager held by this builder. The context menu builders pick their commands from
 * what the caller reports is under the cursor: no layout, a layout with no field, or a field.
 * Several commands are added only in debug runs or when a license item is granted.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

using System.Runtime.InteropServices;
using Selmerel.IDE;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Turns command types into menu and toolbar links for text report viewers. The only state is
    /// the bar manager, which the popup menus are registered with and which the link helpers
    /// receive.
    /// </summary>
    internal class ReportMiningToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards unless the IDE bar manager itself
        /// is null. Every menu and link built here goes through it.
        /// </summary>
        private readonly ISelmerelBarManager barManager;

        /// <summary>
        /// The optional argument lets a caller supply its own bar manager, for example a test or a
        /// host with a separate bar manager. Without one the IDE's shared bar manager is used.
        /// </summary>
        public ReportMiningToolbarBuilder(ISelmerelBarManager barManager = null)
        {
            // A null argument and an omitted argument are handled the same way, so passing null
            // explicitly also falls back to the IDE bar manager.
            if(barManager is null)
            {
                this.barManager = IdeManager.BarManager;
            }
            else
            {
                this.barManager = barManager;
            }            
        }

        /// <summary>
        /// Builds the popup menu.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="hasSelection">Does text report selection container at least one symbol</param>
        /// <param name="includeFieldVerificationCommands">Boolean value indicating whether the popup menu should include field verification context commands</param>
        /// <returns></returns>
        public PopupMenuBase BuildPopupMenu(ReportLayoutField field,
            ReportLayout layout, bool hasSelection, bool includeFieldVerificationCommands)
        {
            // The menu is registered with the bar manager before any links are added. It is then
            // filled according to three cases: there is no layout, there is a layout but no field,
            // or there is a field.
            var menu = PopupMenuBase.CreateInstance("TextReportPopupMenu", IdeManager);

            barManager.PopupMenus.Add(menu);

            // No layout is under the cursor, so only commands that create a region make sense.
            // With an empty selection this branch adds nothing, and the menu ends up holding only
            // the two trailing links.
            if (layout == null)
            {
                if (hasSelection)
                    AddNewRegionCommands(menu);
            }
            else if (field == null)
            {
                // if nothing selected only add quick create field command, else add regular commands
                if (hasSelection)
                {
                    // With text selected inside a region, the user can turn that selection into a
                    // field directly.
                    AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddField), false, barManager);
                }
                // The auto-create command is always added inside a layout. The layout's collection
                // flag decides which variant is used.
                AddAutoCreateFieldsCommand(menu, layout.IsCollection());

                // if something selected, dont allow create region
                if (!hasSelection)
                {
                    // Region-level commands are only offered when nothing is selected, because a
                    // selection inside a region is meant for creating fields.
                    AddExistingRegionCommands(menu);
                }
            }
            else
            {
                // A field is under the cursor, so field editing commands come first. The
                // verification toggles follow, and they may be skipped.
                AddExistingFieldCommands(menu);
                AddIgnoreFieldVerificationCommands(field, menu, includeFieldVerificationCommands);
            }

            // Clear Indicators and Copy are appended in all three cases. The Count check for Copy
            // runs after Clear Indicators has been added, so it also counts that link.
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandClearIndicators), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandCopy), (menu.CommandLinks.Count > 0), barManager);

            return menu;
        }

        /// <summary>
        /// Picks the variant of the auto-create command from the layout's collection flag. A
        /// collection layout gets the command that creates fields for the whole collection, and any
        /// other layout gets the single variant.
        /// </summary>
        private void AddAutoCreateFieldsCommand(PopupMenuBase menu, bool isCollection)
        {
            if (isCollection)
            {
                AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoCreateFields), false, barManager);
            }
            else
            {
                AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoCreateFieldsSingle), false, barManager);
            }
        }

        /// <summary>
        /// Builds the menu used while the report text itself is being edited. It holds the standard
        /// edit commands in a fixed order: undo, redo, cut, copy, paste, delete and select all. The
        /// menu is registered with the bar manager like the other context menus.
        /// </summary>
        public PopupMenuBase BuildEditModePopupMenu()
        {
            var menu = PopupMenuBase.CreateInstance("TextReportEditModePopupMenu", IdeManager);
            barManager.PopupMenus.Add(menu);

            AddPopupMenuLink(menu.CommandLinks, typeof(StandardCommandEditUndo), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(StandardCommandEditRedo), false, barManager);
            // Cut is the only link here that gets true as the third argument, which sets it apart
            // from undo and redo above it.
            AddPopupMenuLink(menu.CommandLinks, typeof(CommandEditCut), true, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(CommandEditCopy), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(StandardCommandEditPaste), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(StandardCommandEditDeleteSelected), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(CommandEditSelectAll), false, barManager);

            return menu;
        }

        /// <summary>
        /// Builds the popup menu.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="layout">The layout.</param>
        /// <returns></returns>
        public PopupMenuBase BuildPopupMenuDelimited(ReportLayoutField field, ReportLayout layout,
            bool moreThanOneCellsSelected)
        {
            // This is the delimited counterpart of BuildPopupMenu. It has the same three cases,
            // keyed on whether more than one cell is selected, but it adds no Clear Indicators
            // link.
            var menu = PopupMenuBase.CreateInstance("TextReportPopupMenuDelimited", IdeManager);
            barManager.PopupMenus.Add(menu);

            if (layout == null)
            {
                if (moreThanOneCellsSelected)
                    AddNewRegionCommandsDelimited(menu);
            }
            else
            {
                // Records whether a field-level link was added. It is passed on to the region
                // command helper below.
                var hasAnyFieldOnMenu = false;

                if (field == null)
                {
                    // if nothing selected only add quick create field command, else add regular commands
                    if (moreThanOneCellsSelected)
                    {
                        // A multi-cell selection in a region offers the plain field and the
                        // address, name and two-names field variants.
                        AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddField), false, barManager);
                        AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddAddressField), false, barManager);
                        AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddNameField), false, barManager);
                        AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddTwoNamesField), false, barManager);
                        hasAnyFieldOnMenu = true;
                    }
                }
                else
                {
                    AddExistingDelimitedFieldCommands(menu);
                    hasAnyFieldOnMenu = true;
                }

                // Inside a layout, the region commands are added whether or not a field is
                // selected.
                AddExistingDelimitedRegionCommands(menu, hasAnyFieldOnMenu);
            }

            // If the layout is null and one cell or none is selected, the menu is still empty at
            // this point, so Copy is added with false as its third argument.
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandCopy), (menu.CommandLinks.Count > 0), barManager);

            return menu;
        }

        /// <summary>
        /// Builds the customize command.
        /// </summary>
        /// <param name="commands">The commands.</param>
        public void BuildToolbarCustomizeCommand(ISelmerelBarCommandLinkCollection commands, IUdLayoutViewer textReport)
        {
            // Builds the "AddOrRemoveButtons" dropdown. It has one show/hide entry for each
            // toolbar button already in the collection, followed by a reset entry, and it is added
            // as the last link of that same collection. Call this after the toolbar has been
            // filled, because only links present at that moment get an entry.
            var customize = new TextReportCommandCustomizeToolbar();
            var popup = new ToolBarPopupButtonCommand("AddOrRemoveButtons", string.Empty, customize);
            (popup.Wrapper as WPFBarPopupButtonCommand).ShowDropDownArrow = false;

            // One list is shared by every show/hide command. It is filled only after the loop, so
            // it is empty while the commands are being constructed and holds the toolbar links by
            // the time they run.
            var reportButtonTexts = new List<ISelmerelBarCommandLink>();

            foreach (ISelmerelBarCommandLink link in commands)
            {
                // Links whose command is not a toolbar button, such as labels or combos, get no
                // show/hide entry.
                if (link.CommandCore is not IToolBarButton button) continue;

                // field verification commands must stay switchable when the Field Verification button is dropped
                if(button.Command is TextReportFieldVerificationCommandStop)
                    continue;

                // Each entry gets the whole collection, the shared list, the button's command and
                // its own link, so it can find and toggle that link.
                var c = new TextReportCommandShowHideToolbarCommand(commands, reportButtonTexts, button.Command, link)
                {
                    UdLayoutViewer = textReport,
                };

                // With StaysOpenOnClick set, the dropdown stays open, so several buttons can be
                // toggled in one visit.
                var sub = new ToolBarButtonCommand(c) {StaysOpenOnClick = true};
                popup.DefaultCommandLinks.Add(sub.CreateCommandLink());
            }

            //populate the commands with all the available buttons
            reportButtonTexts.AddRange(commands.ToArray());

            // The reset command is shown as text only at the bottom of the dropdown.
            var cmd = MakeReportLink(textReport, typeof(TextReportCommandResetToolbar));
            cmd.DisplayStyle = SelmerelBarCommandLinkDisplayStyle.TextOnly;
            popup.DefaultCommandLinks.Add(cmd);

            // The dropdown link is added after the snapshot above was taken, so it is not part of
            // the shared list itself.
            commands.Add(popup.CreateCommandLink());
        }

        /// <summary>
        /// Commands for a fixed-width region that has no field selected. The group flags split them
        /// into three groups: naming, moving all fields, and deleting.
        /// </summary>
        private void AddExistingRegionCommands(PopupMenuBase menu)
        {
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoDetermineFieldNames), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandMoveAllLeft), true, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandMoveAllRight), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandRegionDelete), true, barManager);
        }

        /// <summary>
        /// Region commands for delimited layouts. The single-field auto-create command is added
        /// only in debug runs or when the license item is granted.
        /// </summary>
        private void AddExistingDelimitedRegionCommands(PopupMenuBase menu, bool fieldItemAdded)
        {
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoCreateFields), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoDetermineFieldNames), false, barManager);
            if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoCreateFieldsSingle), false, barManager);
            }
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandRegionDelete), false, barManager);
        }

        /// <summary>
        /// Adds the existing field commands.
        /// </summary>
        /// <param name="menu">The menu.</param>
        private void AddExistingFieldCommands(PopupMenuBase menu)
        {
            // These are the same six field commands that GetFieldCommands returns as toolbar
            // links, here added to a popup menu.
            var links = menu.CommandLinks;

            // Field
            AddPopupMenuLink(links, typeof(TextReportCommandMoveFieldLeft), false, barManager);
            AddPopupMenuLink(links, typeof(TextReportCommandMoveFieldRight), false, barManager);
            AddPopupMenuLink(links, typeof(TextReportCommandDecreaseLength), false, barManager);
            AddPopupMenuLink(links, typeof(TextReportCommandIncreaseLength), false, barManager);

            AddPopupMenuLink(links, typeof(TextReportCommandAutoDetermineFieldSize), false, barManager);

            AddPopupMenuLink(links, typeof(TextReportCommandFieldDelete), false, barManager);
        }

        /// <summary>
        /// Adds two links, one for each side of the field, when verification commands are
        /// requested. For each side the flag picks exactly one of them. For example, a field that
        /// ignores verification on its left but not on its right gets Verify Left and Ignore Right.
        /// </summary>
        private void AddIgnoreFieldVerificationCommands(ReportLayoutField field, PopupMenuBase menu, bool includeFieldVerificationCommands)
        {
            // When the caller excludes verification commands, the field's flags are not read at
            // all.
            if(!includeFieldVerificationCommands) return;

            var links = menu.CommandLinks;

            if(!field.IgnoreFieldVerificationLeft)
            {
                AddPopupMenuLink(links, typeof(TextReportFieldVerificationCommandIgnoreLeft), true, barManager);
            }
            if(field.IgnoreFieldVerificationLeft)
            {
                AddPopupMenuLink(links, typeof(TextReportFieldVerificationCommandVerifyLeft), false, barManager);
            }
            if(!field.IgnoreFieldVerificationRight)
            {
                AddPopupMenuLink(links, typeof(TextReportFieldVerificationCommandIgnoreRight), false, barManager);
            }
            if(field.IgnoreFieldVerificationRight)
            {
                AddPopupMenuLink(links, typeof(TextReportFieldVerificationCommandVerifyRight), false, barManager);
            }
        }

        /// <summary>
        /// Adds the existing field commands.
        /// </summary>
        /// <param name="menu">The menu.</param>
        private void AddExistingDelimitedFieldCommands(PopupMenuBase menu)
        {
            // Delete is the only field operation offered for delimited layouts.
            var links = menu.CommandLinks;

            AddPopupMenuLink(links, typeof(TextReportCommandFieldDelete), false, barManager);
        }

        /// <summary>
        /// Adds the new region commands.
        /// </summary>
        /// <param name="menu">The menu.</param>
        private void AddNewRegionCommands(PopupMenuBase menu)
        {
            // Commands offered on a fixed-width selection outside any layout. The selection can
            // become one of four region kinds, or a table.
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddDataRegion), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddPageHeaderRegion), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddPageFooterRegion), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddAppendRegion), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAutoCreateTable), false, barManager);
        }

        /// <summary>
        /// Adds the new region commands.
        /// </summary>
        /// <param name="menu">The menu.</param>
        private void AddNewRegionCommandsDelimited(PopupMenuBase menu)
        {
            // Delimited selections can only become a data region or a container region.
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddDataRegion), false, barManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddContainerRegion), false, barManager);
        }

        /// <summary>
        /// Builds the region menu.
        /// </summary>
        /// <returns></returns>
        public PopupMenuBase BuildRegionMenu()
        {
            // This menu and the three selection menus below use the two-argument AddPopupMenuLink,
            // and none of them is added to barManager.PopupMenus.
            var menu = PopupMenuBase.CreateInstance("TextReportRegionMenu", IdeManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandRegionDelete));

            return menu;
        }

        public PopupMenuBase BuildSelectedRectangleMenuDelimited()
        {
            // This menu has the same name as the one BuildSelectedRectangleMenu creates, but it
            // only holds the two delimited region kinds.
            var menu = PopupMenuBase.CreateInstance("TextReportSelectedRectangleMenu", IdeManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddDataRegion));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddContainerRegion));

            return menu;
        }

        public PopupMenuBase BuildSelectedRectangleMenu()
        {
            var menu = PopupMenuBase.CreateInstance("TextReportSelectedRectangleMenu", IdeManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddDataRegion));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddPageHeaderRegion));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddPageFooterRegion));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddAppendRegion));

            return menu;
        }

        /// <summary>
        /// Builds the field menu.
        /// </summary>
        /// <returns></returns>
        public PopupMenuBase BuildFieldMenu()
        {
            var menu = PopupMenuBase.CreateInstance("TextReportFieldMenu", IdeManager);
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandFieldDelete));
            return menu;
        }

        public PopupMenuBase BuildSelectedRectangleInRegionMenu()
        {
            var menu = PopupMenuBase.CreateInstance("TextReportSelectedRectangleInRegionMenu", IdeManager);
            // These are the four field-creation commands that BuildPopupMenuDelimited offers for a
            // multi-cell selection.
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddField));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddAddressField));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddNameField));
            AddPopupMenuLink(menu.CommandLinks, typeof(TextReportCommandAddTwoNamesField));
            return menu;
        }

        /// <summary>
        /// The type needs a parameterless constructor and must derive from CommandBaseWPF.
        /// Otherwise Activator throws, or the cast throws InvalidCastException.
        /// </summary>
        public CommandBaseWPF CreateCommand(Type commandClass) => (CommandBaseWPF)Activator.CreateInstance(commandClass);

        /// <summary>
        /// Gets all the commands relative to the Region level
        /// </summary>
        /// <param name="control"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        internal ISelmerelBarCommandLink[] GetRegionCommands(IUdLayoutViewer control, ISelmerelBarManager manager = null)
        {
            // The region command set is just the five pattern commands, copied into a fresh array.
            var buttons = new List<ISelmerelBarCommandLink>();
            buttons.AddRange(GetPatternCommands(control, manager));

            return buttons.ToArray();
        }

        /// <summary>
        /// Gets all the commands relative to the Region level
        /// </summary>
        /// <param name="control"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        internal ISelmerelBarCommandLink[] GetRegionRelatedCommands(IUdLayoutViewer control, ISelmerelBarManager manager)
        {
            // The MoveAllLeft and AutoDetermineFieldNames links start groups, which splits the
            // toolbar into move, naming and delete sections.
            List<ISelmerelBarCommandLink> buttons = new()
            {
                MakeReportLink(control, typeof(TextReportCommandMoveAllLeft), true),
                MakeReportLink(control, typeof(TextReportCommandMoveAllRight)),

                MakeReportLink(control, typeof(TextReportCommandAutoDetermineFieldNames), true),

                MakeReportLink(control, typeof(TextReportCommandRegionDelete))
            };

            return buttons.ToArray();
        }

        internal ISelmerelBarCommandLink[] GetDelimitedRegionCommands(IUdLayoutViewer control, ISelmerelBarManager manager)
        {
            // Delimited region links are the five pattern links followed by the region actions.
            // AutoCreateFields starts a new group after the patterns.
            var buttons = new List<ISelmerelBarCommandLink>();
            buttons.AddRange(GetPatternCommands(control, manager));

            buttons.Add(MakeReportLink(control, typeof(TextReportCommandAutoCreateFields), true));
            buttons.Add(MakeReportLink(control, typeof(TextReportCommandAutoDetermineFieldNames), true));
            // The same debug or license check as in AddExistingDelimitedRegionCommands, so the
            // toolbar and the popup menu offer the same commands.
            if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                buttons.Add(MakeReportLink(control, typeof(TextReportCommandAutoCreateFieldsSingle), true));
            }
            buttons.Add(MakeReportLink(control, typeof(TextReportCommandRegionDelete)));

            return buttons.ToArray();
        }

        /// <summary>
        /// Gets all commands relative to the field level
        /// </summary>
        /// <param name="control"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        internal ISelmerelBarCommandLink[] GetFieldCommands(IUdLayoutViewer control, ISelmerelBarManager manager)
        {
            // Links are grouped into move, resize and then size detection and delete. The first
            // link of each pair starts a group.
            List<ISelmerelBarCommandLink> buttons = new()
            {
                MakeReportLink(control, typeof(TextReportCommandMoveFieldLeft), true),
                MakeReportLink(control, typeof(TextReportCommandMoveFieldRight)),

                MakeReportLink(control, typeof(TextReportCommandDecreaseLength), true),
                MakeReportLink(control, typeof(TextReportCommandIncreaseLength)),

                MakeReportLink(control, typeof(TextReportCommandAutoDetermineFieldSize)),

                MakeReportLink(control, typeof(TextReportCommandFieldDelete))
            };

            return buttons.ToArray();
        }

        internal ISelmerelBarCommandLink[] GetDelimitedFieldCommands(IUdLayoutViewer control, ISelmerelBarManager manager)
        {
            List<ISelmerelBarCommandLink> buttons = new()
            {
                MakeReportLink(control, typeof(TextReportCommandFieldDelete))
            };

            return buttons.ToArray();
        }


        /// <summary>
        /// Returns the five character-class pattern links: alpha, digit, alpha-digit, non-blank and
        /// whitespace. Only the first link starts a group, which separates the set from whatever
        /// comes before it.
        /// </summary>
        internal ISelmerelBarCommandLink[] GetPatternCommands(IUdLayoutViewer textReport, ISelmerelBarManager manager)
        {
            var items = new List<ISelmerelBarCommandLink>();
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandAlpha), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandDigit), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandAlphaDigit), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandNonBlank), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandWhitespace), barManager);
            // Index 0 is always present because five links were added just above.
            items[0].BeginAGroup = true;

            return items.ToArray();
        }

        /// <summary>
        /// The type must derive from TextReportPatternCommandBase. The viewer is set before the
        /// link is made, so the command is tied to the right report.
        /// </summary>
        private void AddPatternLink(List<ISelmerelBarCommandLink> links, IUdLayoutViewer textReport, Type type, ISelmerelBarManager barManager)
        {
            var cmd = (TextReportPatternCommandBase)Activator.CreateInstance(type);
            cmd.UdLayoutViewer = textReport;
            links.Add(ToolBarBuilderBase.MakeLink(cmd, barManager));
        }

        /// <summary>
        /// Builds the pattern bar's context menu and registers it with the bar manager before
        /// filling it.
        /// </summary>
        public PopupMenuBase PatternBarBuildPopupMenu(IUdLayoutViewer textReport)
        {
            var menu = PopupMenuBase.CreateInstance("PatternBarPopupMenu", IdeManager);

            barManager.PopupMenus.Add(menu);

            GetPatternPopUpCommands(menu, textReport);

            return menu;
        }

        /// <summary>
        /// Adds the five character-class patterns and then the clear, copy, paste, add and remove
        /// pattern commands. No group flags are set here.
        /// </summary>
        private void GetPatternPopUpCommands(PopupMenuBase menu, IUdLayoutViewer textReport)
        {
            var items = new List<ISelmerelBarCommandLink>();
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandAlpha), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandDigit), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandAlphaDigit), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandNonBlank), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandWhitespace), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandClearPattern), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandCopyPattern), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandPastePattern), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandAddPattern), barManager);
            AddPatternLink(items, textReport, typeof(TextReportPatternCommandRemovePattern), barManager);

            // Indexes 0 to 9 cover all ten links created above. Adding another pattern type needs
            // this bound raised as well.
            for (int i = 0; i <= 9; i++)
            {
                menu.CommandLinks.Add(items[i]);
            }
        }

        /// <summary>
        /// Adds the main report toolbar links in order: refresh, find, fix types and sizes,
        /// preview, the license-gated auto layout command, and edit mode. Find starts a new group.
        /// </summary>
        internal void buildReportToolbar(ISelmerelBarCommandLinkCollection commands, IUdLayoutViewer textReport, bool beginGroup = false)
        {
            AddReportLink(commands, textReport, typeof(TextReportCommandRefreshSource), false);
            AddReportLink(commands, textReport, typeof(TextReportCommandFind), true);
            AddReportLink(commands, textReport, typeof(TextReportCommandFixTypesAndSizes), false);            
            AddReportLink(commands, textReport, typeof(TextReportCommandPreview), false);
            // The auto layout command is offered only in debug runs or when the license item is
            // granted.
            if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddReportLink(commands, textReport, typeof(ReportTreeCommandAutoLayoutCreate), false);
            }

            AddReportLink(commands, textReport, typeof(TextReportCommandEnableEditMode));
        }

        /// <summary>
        /// Gives links whose command Name is "Undo" or "Redo" the report-specific 16-pixel icons.
        /// All other links keep their image, because the default case assigns the existing image
        /// back.
        /// </summary>
        private void UpdateUndoRedoIcons(ISelmerelBarCommandLinkCollection commands)
        {
            foreach (var link in commands)
            {
                link.Image = link.CommandCore.Name switch
                {
                    "Undo" => IconManager.GetImage(Localizable.Images.RmUndo16),
                    "Redo" => IconManager.GetImage(Localizable.Images.RmRedo16),
                    _ => link.Image
                };
            }
        }

        /// <summary>
        /// Creates a viewer-bound link, sets its group flag and appends it to the collection. Links
        /// are added in call order, so the toolbar order follows the order of the calls.
        /// </summary>
        private void AddReportLink(ISelmerelBarCommandLinkCollection commands, IUdLayoutViewer reportControl, Type type, bool beginGroup = false)
        {
            var link = MakeReportLink(reportControl, type, beginGroup);
            link.BeginAGroup = beginGroup;
            commands.Add(link);

        }

        internal ISelmerelBarCommandLink[] GetStyleCommands(IUdLayoutViewer control, ISelmerelBarManager manager)
        {
            var buttons = new List<ISelmerelBarCommandLink>();

            // A text label placed before the skin combo box. It starts a group, so the style pair
            // is separated from the links before it.
            var commandComboLabel = new ToolBarLabelCommand("ReportMining", "Flow Colors Text Report Style", Localizable.Commands.TextReportPatternCommandTextReportSkinCombo.MenuItemText, -1);
            var style = commandComboLabel.CreateCommandLink();
            style.BeginAGroup = true;
            buttons.Add(style);

            // The wrapper is only used to reach its combo box command. The link is made from that
            // combo box.
            var commandSkin = new TextReportCommandSkinComboWrapper().ComboBox;
            var skin = commandSkin.CreateCommandLink();
            buttons.Add(skin);

            return buttons.ToArray();
        }

        /// <summary>
        /// The type must derive from ReportMiningCommandBase and have a parameterless constructor.
        /// The viewer is set before the link is made, and the group flag defaults to false.
        /// </summary>
        private ISelmerelBarCommandLink MakeReportLink(IUdLayoutViewer reportControl, Type type, bool beginAGroup = false)
        {
            var command = (ReportMiningCommandBase)Activator.CreateInstance(type);
            command.UdLayoutViewer = reportControl;
            var link = ToolBarBuilderBase.MakeLink(command, barManager);
            link.BeginAGroup = beginAGroup;
            return link;
        }

        /// <summary>
        /// Builds the toolbar shown in edit mode. Standard edit links come from AddLink, and save,
        /// revert and disable edit mode are viewer-bound report links. Cut starts the clipboard
        /// group.
        /// </summary>
        internal void BuildEditorToolbar(ISelmerelBarCommandLinkCollection commandLinks, IUdLayoutViewer textReport)
        {
            commandLinks.AddLink<StandardCommandEditUndo>();
            commandLinks.AddLink<StandardCommandEditRedo>();

            AddReportLink(commandLinks, textReport, typeof(TextReportCommandSaveEditedFile));

            commandLinks.AddLink<StandardCommandEditFind>();
            commandLinks.AddLink<CommandEditCut>(true);
            commandLinks.AddLink<CommandEditCopy>();
            commandLinks.AddLink<StandardCommandEditPaste>();

            AddReportLink(commandLinks, textReport, typeof(TextReportCommandRevertToOriginal));
            AddReportLink(commandLinks, textReport, typeof(TextReportCommandDisableEditMode));
        }

        /// <summary>
        /// Adds the verification toolbar links: start, stop, previous field, next field and adjust.
        /// Start begins a group. The Stop command is the one BuildToolbarCustomizeCommand leaves
        /// out of the show/hide list.
        /// </summary>
        internal void BuildFieldVerificationCommands(ISelmerelBarCommandLinkCollection commands, IUdLayoutViewer textReport)
        {
           AddReportLink(commands, textReport, typeof(TextReportFieldVerificationCommandStart), true);
           AddReportLink(commands, textReport, typeof(TextReportFieldVerificationCommandStop));
           AddReportLink(commands, textReport, typeof(TextReportFieldVerificationCommandPreviousField));
           AddReportLink(commands, textReport, typeof(TextReportFieldVerificationCommandNextField));
           AddReportLink(commands, textReport, typeof(TextReportFieldVerificationCommandAdjustFields));
        }

    }
}
