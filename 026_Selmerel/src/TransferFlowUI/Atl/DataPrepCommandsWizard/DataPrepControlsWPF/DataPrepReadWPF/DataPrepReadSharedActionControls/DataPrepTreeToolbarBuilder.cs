/*
 * Builds the right-click menus for a metadata tree: menus for the top node, for object (region)
 * nodes and for field nodes. Each menu item comes from a command type that is created by
 * reflection and added as a popup link, and a flag can start a new group. Which items appear
 * depends on license checks and, for object nodes, on the region type. Every builder except
 * BuildTopObjectMenuDelimited also registers its menu with the IDE bar manager before returning
 * it.
 */
using System;
using Selmerel.IDE;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.Core;
using Selmerel.TransferControls.TextReport;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls
{
    public class DataPrepTreeCommandBase : CommandBase
    {
        public DataPrepTreeCommandBase()
        {
            // Commands built on this base report the "MetaTree" category.
            Category = "MetaTree";
        }

        public override bool PopupEnabled
        {
            // The command is enabled in popup menus exactly when it is enabled at all.
            get { return Enabled; }
        }
    }

    public class DataPrepTreeToolbarBuilderWPF:ToolBarBuilderBase
    {
        void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks,
            System.Type commandClass, bool beginAGroup = false)
        {
            // Types that do not produce a DataPrepTreeCommandBase are skipped silently, so the
            // menu simply lacks that item.
            var command = CreateCommand(commandClass) as DataPrepTreeCommandBase;

            if (command == null)
                return;

            var link = MakePopupMenuLink(command);
            // When true, the link starts a new group in the popup.
            link.BeginAGroup = beginAGroup;
            commandLinks.Add(link);
        }

        CommandBase CreateCommand(System.Type commandClass)
        {
            // Activator.CreateInstance needs a public parameterless constructor and throws when
            // there is none. The as cast yields null for types that are not CommandBase.
            return Activator.CreateInstance(commandClass) as CommandBase;
        }

        public PopupMenuBase BuildTopObjectMenuDelimited()
        {
            var popupMenu = PopupMenuBase.CreateInstance("TopObjectNodePopupMenu", IdeManager);
            // In debug builds the auto-layout items appear without the "AGL" license check.
            if (JaldaLinContext.IsDebug ||
                JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion));
            }
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AIPoweredDataExtraction"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAutoLayoutAi),true);
            }

            // This menu is returned without being added to BarManager.PopupMenus, so the caller
            // must handle it.
            return popupMenu;
        }

        public PopupMenuBase BuildTopObjectNodeMenu()
        {
            var popupMenu = PopupMenuBase.CreateInstance("TopObjectNodePopupMenu", IdeManager);
            var barManager = IdeManager.BarManager;
            // The data-region item begins the menu's first group. The licensed auto-layout items
            // follow, then footer, append, the export items starting a new group, and the copybook
            // import.
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddDataRegion),true);  
            if (JaldaLinContext.IsDebug ||
                JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AGL"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAutoLayoutRegion),true);
            }
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("AIPoweredDataExtraction"))
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAutoLayoutAi));
            }  
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddFooterRegion));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddAppendRegion));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToExcel),true);
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToCSV));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToDbTable));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandImportCOBOLCopybook));

            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

       

        public PopupMenuBase BuildObjectNodeMenuDelimited(RegionType regionType)
        {
            // FOR DELIMITED
            var popupMenu = BuildObjectNodeMenu(regionType);
            if (regionType == RegionType.Data)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddContainerRegion));
            }
            return popupMenu;
        }

        public PopupMenuBase BuildObjectNodeMenu(RegionType regionType)
        {
            var popupMenu = PopupMenuBase.CreateInstance("ObjectNodePopupMenu", IdeManager);
            var barManager = IdeManager.BarManager;
            // Table regions get no calculated-field item. Page-footer and append regions can also
            // switch to a data region. For example, an Append region's menu lists: add calculated
            // field, change to data region, export to data prep, delete.
            if (regionType != RegionType.Table)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddCalculatedField));
                if (regionType == RegionType.PageFooter || regionType == RegionType.Append)
                {
                    AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandChangeToDataRegion), true);
                }
            }
            // Only Data regions get the referenced, child and append-conversion items and the
            // three export items.
            if (regionType == RegionType.Data)
            {
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddReferenced), true);
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddChild));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandChangeToAppendRegion));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToExcel), true);
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToCSV));
                AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandAddExportSettingAndExportToDbTable));
            }
            // Every region type ends with export to data prep and delete, and delete starts its
            // own group.
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandExportToDataPrep));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandDeleteMeta), true);
            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        public PopupMenuBase BuildFieldNodeMenu()
        {
            var popupMenu = PopupMenuBase.CreateInstance("FieldNodePopupMenu", IdeManager);
            var barManager = IdeManager.BarManager;
            // Field nodes offer only edit and delete.
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandEditField));
            AddPopupLink(popupMenu.CommandLinks, typeof(ReportTreeCommandDeleteField));
            barManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }
    }
}
