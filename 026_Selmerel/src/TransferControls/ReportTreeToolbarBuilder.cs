/*
 * Builds the toolbars and right-click popup menus for a report tree. Each command is created from
 * its type by reflection and given the tree, the mining browser and the export settings browser.
 * Each Build method fills a toolbar or a named PopupMenuBase with links in a fixed order, starting
 * a separator group wherever beginAGroup is true, and most of them register the popup with the IDE
 * bar manager before returning it. Some entries depend on licence checks on the current package or
 * on the debug flag. The field menu also depends on the tree selection at build time.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.DataModel;
using Selmerel.UserInterface.Factory;
using Selmerel.IDE;
using Selmerel.BaseControls;
using Selmerel.TransferControls.TextReport;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    internal class ReportTreeToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// The tree assigned to every command this builder creates; it is set once by either
        /// constructor.
        /// </summary>
        private readonly ReportMiningTreeWPF _Tree;

        /// <summary>
        /// Leaves ReportExportSettingBrowser null, so commands built here get no export settings
        /// browser unless the property is assigned later.
        /// </summary>
        public ReportTreeToolbarBuilder(ReportMiningTreeWPF tree)
        {
            this._Tree = tree;
        }

        /// <summary>
        /// Use this constructor when export commands need the settings browser; ReportMiningBrowser
        /// still has to be assigned through its property.
        /// </summary>
        public ReportTreeToolbarBuilder(ReportExportSettingBrowserWPF exportSettingBrowser, ReportMiningTreeWPF tree)
        {
            this.ReportExportSettingBrowser = exportSettingBrowser;
            this._Tree = tree;
        }

        public ReportExportSettingBrowserWPF ReportExportSettingBrowser
        {
            get;
            set;
        }

        /// <summary>
        /// Copied into each command at the moment that command is created, so assign it before
        /// calling any Build method; changing it afterwards does not reach commands already built.
        /// </summary>
        public ReportMiningBrowserWPF ReportMiningBrowser { get; set; }

        protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass)
        {
            AddPopupLink(commandLinks, commandClass, false);
        }

        /// <summary>
        /// Instantiates the command and wires it to the same three collaborators as the toolbar
        /// links, then appends it as a popup menu item. The cast throws if commandClass does not
        /// derive from ReportTreeCommandBase.
        /// </summary>
        protected void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, bool beginAGroup)
        {
            var command = (ReportTreeCommandBase)this.CreateCommand(commandClass);
            command.ReportTree = _Tree;
            command.ReportMiningBrowser = ReportMiningBrowser;
            command.ExportSettingBrowser = ReportExportSettingBrowser;

            var newLink = MakePopupMenuLink(command);
            newLink.BeginAGroup = beginAGroup;

            commandLinks.Add(newLink);
        }

        /// <summary>
        /// Toolbar counterpart of AddPopupLink: the link is made through MakeLink with the bar
        /// manager instead of as a popup menu item.
        /// </summary>
        protected void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var ClassInstance = (ReportTreeCommandBase)this.CreateCommand(commandClass);

            ClassInstance.ReportTree = _Tree;
            ClassInstance.ReportMiningBrowser = ReportMiningBrowser;
            ClassInstance.ExportSettingBrowser = ReportExportSettingBrowser;

            var LastItem = MakeLink(ClassInstance, barManager);
            LastItem.BeginAGroup = beginAGroup;
            commandLinks.Add(LastItem);
        }

        /// <summary>
        /// Same steps as the collection overload, but appends to a plain List of links.
        /// </summary>
        protected void AddLink(List<ISelmerelBarCommandLink> commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var ClassInstance = (ReportTreeCommandBase)this.CreateCommand(commandClass);

            ClassInstance.ReportTree = _Tree;
            ClassInstance.ReportMiningBrowser = ReportMiningBrowser;
            ClassInstance.ExportSettingBrowser = ReportExportSettingBrowser;

            var LastItem = MakeLink(ClassInstance, barManager);
            LastItem.BeginAGroup = beginAGroup;
            commandLinks.Add(LastItem);
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on commandClass and
        /// throws without one; the result must also be a CommandBaseWPF or the cast fails.
        /// </summary>
        public CommandBaseWPF CreateCommand(Type commandClass)
        {
            return (CommandBaseWPF)Activator.CreateInstance(commandClass);
        }

        /// <summary>
        /// Goes through the base MakeLink(Type), so this class does not give the command behind
        /// this link the tree or either browser.
        /// </summary>
        public ISelmerelBarCommandLink MakeLink(Type commandClass, bool beginAGroup)
        {
            var link = MakeLink(commandClass);
            link.BeginAGroup = beginAGroup;

            return link;
        }

        /// <summary>
        /// Toolbar order: add referenced, add child, edit field, delete, then the optional data
        /// prep export starting a new group, and last the export settings drop-down, which also
        /// starts a group.
        /// </summary>
        public void BuildToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, typeof(ReportTreeCommandAddReferenced), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(ReportTreeCommandAddChild), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(ReportTreeCommandEditField), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(ReportTreeCommandDeleteMeta), barManager, false);

            // Only QA or experimental packages get the data prep link, so other packages see the
            // export settings drop-down directly after delete.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddLink(toolBar.CommandLinks, typeof(ReportTreeCommandExportToDataPrep), barManager, true);
            }
            AddLink(toolBar.CommandLinks, MakeExportSettingsCommandLink(barManager, true));

            // The toolbar is given the same bar manager that the links were made with.
            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Unlike BuildToolbar, the export settings drop-down comes first here with no separator.
        /// Preview starts the next group and open dataflow starts a final one.
        /// </summary>
        public void BuildExportToolbar(ISelmerelToolBar toolBar)
        {
            ISelmerelBarManager barManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, MakeExportSettingsCommandLink(barManager));

            AddLink(toolBar.CommandLinks, typeof(TextReportCommandRunExportPreview), barManager, true);
            AddLink(toolBar.CommandLinks, typeof(TextReportCommandRunExport), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(TextReportCommandEditExportSetting), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(TextReportCommandRemoveExportSetting), barManager, false);
            AddLink(toolBar.CommandLinks, typeof(TextReportCommandOpenDataflow), barManager, true);

            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Preview opens a group and remove opens a second one, which separates remove from run,
        /// edit and open dataflow. The menu is registered with the IDE bar manager before it is
        /// returned.
        /// </summary>
        public PopupMenuBase BuildExportPopoupMenu()
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("Exportpopup", IdeManager);
            ISelmerelBarManager barManager = IdeManager.BarManager;

            AddPopupLink(popupMenu.CommandLinks, typeof(TextReportCommandRunExportPreview), true);
            AddPopupLink(popupMenu.CommandLinks, typeof(TextReportCommandRunExport));
            AddPopupLink(popupMenu.CommandLinks, typeof(TextReportCommandEditExportSetting));
            AddPopupLink(popupMenu.CommandLinks, typeof(TextReportCommandOpenDataflow));
            AddPopupLink(popupMenu.CommandLinks, typeof(TextReportCommandRemoveExportSetting), true);
            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        /// <summary>
        /// Holds only licence-dependent entries: the auto-layout region links when debugging or
        /// when the AGL item is licensed, and the AI auto-layout link when that item is licensed.
        /// If neither check passes, the returned menu has no links.
        /// </summary>
        public PopupMenuBase BuildTopObjectMenuDelimited()
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("TopObjectNodePopupMenu", IdeManager);
            ISelmerelBarManager barManager = IdeManager.BarManager;

            if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion));
            }

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AIPoweredDataExtraction"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAutoLayoutAi), true);
            }
            return popupMenu;
        }

        /// <summary>
        /// Data region, auto-layout (debug or AGL licence), sort, the header/footer/append region
        /// trio and the export/import block each start their own group.
        /// </summary>
        public PopupMenuBase BuildTopObjectNodeMenu()
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("TopObjectNodePopupMenu", IdeManager);
            ISelmerelBarManager barManager = IdeManager.BarManager;

            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddDataRegion), true);
            if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion), true);
            }
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandSortTree), true);
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddHeaderRegion), true);
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddFooterRegion));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAppendRegion));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToExcel), true);
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToCSV));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToDbTable));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandImportCOBOLCopybook));


            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        /// <summary>
        /// BuildObjectNodeMenu has already registered this menu, so the container region link
        /// appended here is added after the delete link of the same menu object.
        /// </summary>
        public PopupMenuBase BuildObjectNodeMenuDelimited(RegionType regionType)
        {
            var popupMenu = BuildObjectNodeMenu(regionType);

            if (regionType == RegionType.Container)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddContainerRegion));
            }

            return popupMenu;
        }

        /// <summary>
        /// Items depend on the region type. Detail gets only the optional data prep link and
        /// delete. PageHeader or PageFooter get add calculated field, change to data region (new
        /// group) and delete. Container gets add calculated field, then referenced, child, change
        /// to append region, the three export links and delete.
        /// </summary>
        public PopupMenuBase BuildObjectNodeMenu(RegionType regionType)
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("ObjectNodePopupMenu", IdeManager);
            ISelmerelBarManager barManager = IdeManager.BarManager;

            if (regionType != RegionType.Detail)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddCalculatedField));
                if (regionType is RegionType.PageHeader or RegionType.PageFooter)
                {
                    AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandChangeToDataRegion), true);
                }
            }

            if (regionType == RegionType.Container)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddReferenced), true);
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddChild));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandChangeToAppendRegion));

                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToExcel), true);
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToCSV));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToDbTable));
            }

            // The data prep export is offered for any region type, but only in QA or experimental
            // packages.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandExportToDataPrep));
            }
            // Delete is added for every region type and starts its own group.
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandDeleteMeta), true);

            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        /// <summary>
        /// Has no links and is registered with a bar manager newly made by BaseControlFactory, not
        /// with IdeManager.BarManager.
        /// </summary>
        public PopupMenuBase BuildDatasetMenu()
        {
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("DatasetPopupMenu", IdeManager);

            BaseControlFactory.CreateBarManager().PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        public PopupMenuBase BuildFieldNodeMenu()
        {
            // The selection check runs once, when the menu is built, so the menu reflects the tree
            // state at that call. A null tree or a null ReportMiningBrowser just leaves the edit
            // link out, while delete field is always added.
            PopupMenuBase popupMenu = PopupMenuBase.CreateInstance("FeildNodePopupMenu", IdeManager);
            ISelmerelBarManager barManager = IdeManager.BarManager;

            // "Edit Field" is only offered when a non-object node is selected
            // and the current field of the document is calculated.
            var currentDocument = ReportMiningBrowser?.Report;
            bool isCalculatedField = _Tree?.SelectedNode != null &&
                                     !(_Tree?.SelectedNode is ObjectNode) &&
                                     currentDocument?.CurrentField != null &&
                                     currentDocument.CurrentField.IsCalculated;
            
            if (isCalculatedField)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandEditField));
            }
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandDeleteField));
            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        /// <summary>
        /// Same wiring as AddLink, but overwrites the link text after MakeLink so the entry shows
        /// the given caption.
        /// </summary>
        private void AddExportSettingLinkWithCustomText(string text, ISelmerelBarCommandLinkCollection commandLinks, Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var ClassInstance = (ReportTreeCommandBase)CreateCommand(commandClass);

            ClassInstance.ReportTree = _Tree;
            ClassInstance.ReportMiningBrowser = ReportMiningBrowser;
            ClassInstance.ExportSettingBrowser = ReportExportSettingBrowser;

            var LastItem = MakeLink(ClassInstance, barManager);
            LastItem.Text = text;


            LastItem.BeginAGroup = beginAGroup;
            commandLinks.Add(LastItem);
        }

        /// <summary>
        /// Builds a drop-down button around a ReportTreeCommandAddExportSetting that is wired like
        /// the other commands. The drop-down holds Excel, Delimited and Database entries bound to
        /// the matching add-and-export commands. Only the finished button link receives
        /// beginAGroup.
        /// </summary>
        private ISelmerelBarCommandLink MakeExportSettingsCommandLink(ISelmerelBarManager barManager, bool beginAGroup = false)
        {
            var exportSetting = new ReportTreeCommandAddExportSetting();
            ToolBarPopupButtonCommand command = new ToolBarPopupButtonCommand("ExportSettings", string.Empty, exportSetting);

            exportSetting.ReportTree = _Tree;
            exportSetting.ReportMiningBrowser = ReportMiningBrowser;
            exportSetting.ExportSettingBrowser = ReportExportSettingBrowser;

            // Each entry gets a localized caption and none starts a group, so the three appear as
            // one block in the drop-down.
            AddExportSettingLinkWithCustomText(
                Localizable.Strings.Excel, 
                command.DefaultCommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToExcel), 
                barManager, false);
            
            AddExportSettingLinkWithCustomText(
                Localizable.Strings.Delimited, 
                command.DefaultCommandLinks, 
                typeof(ReportTreeCommandAddExportSettingAndExportToCSV), 
                barManager, false);

            AddExportSettingLinkWithCustomText(
                Localizable.Strings.Database, 
                command.DefaultCommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToDbTable), 
                barManager, false);

            var link = command.CreateCommandLink();
            link.BeginAGroup = beginAGroup;

            return link;
        }
    }
}
