/*
 * Registers the report-mining module with the IDE: two popup menus for selected rectangles, the
 * commands found by reflection for ReportMiningCommandBase, a link under the New-object expander,
 * an MRU entry, and two dockable windows. AddCommands fills Commands first and only then calls
 * AddCommandsToMenuItems. A nested document template describes report model files, and it creates,
 * verifies and loads them through a new UdDocumentPersister on each call.
 */
using System;
using System.Reflection;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class ReportMiningModule : DiagramModuleBase, ILicensedModule
    {
        /// <summary>
        /// Same name that AddCommandsToMenuItems passes to MakeLink, so the menu link and the
        /// new-document command refer to one command.
        /// </summary>
        protected override string NewCommandName => "ReportMining.NewReportModel";

        protected override Type CommandType => typeof (ReportMiningCommandBase);

        #region Licensing
        public string LicenseCode
        {
            get { return "DataScraper"; }
        }

        #endregion

        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.ReportModels, "ReportMiningDefinition16", Localizable.Strings.ReportModels);

        protected override void AddPopupMenus()
        {
            // The builder gets null here and is used only to build the two popup menus.
            var builder = new ReportMiningToolbarBuilder(null);
            PopupMenus.Add(builder.BuildSelectedRectangleMenu());
            PopupMenus.Add(builder.BuildSelectedRectangleInRegionMenu());
        }

        protected override void AddCommands()
        {
            //// instantiate commands
            var cmdList = new CommandList();
            // Instantiates the commands in this assembly that are matched against
            // ReportMiningCommandBase, and then copies them into Commands.
            cmdList.InstantiateCommands(Assembly.GetExecutingAssembly(), typeof(ReportMiningCommandBase));

            Commands.AddRange(cmdList);

            AddCommandsToMenuItems();
        }

        protected override void AddCommandsToMenuItems()
        {
            var ide = IdeManager.Instance;

            // Add the NewReportModel menu/button item.
            var expanderButtonCommand = (ISelmerelBarExpanderButtonCommand) ide.BarManager.Commands["File.NewObjectExpander"];
            expanderButtonCommand.CommandLinks.Add(ide.MakeLink("ReportMining.NewReportModel"));

            // Each read of ModuleMruInfo builds a new FileMruInfo with the report-model icon and
            // the localized captions.
            AddMruTag(ModuleMruInfo);
        }

        protected override void AddDockableWindows()
        {
            // Left-docked schema browser, opened with Ctrl+Alt+R. Both windows share the Report
            // group and the report miner submenu.
            var ReportBrowser = new DockableWindowProperties("ReportBrowser",
                Localizable.DockWin.ReportSchemaBrowser, DockPosition.Left, typeof (ReportMiningBrowserWPF), AKeys.Control | AKeys.Alt | AKeys.R)
            {
                GroupName = "Report",
                SubMenuName = Localizable.DockWin.ReportMinerGroup
            };
            DockableWindows.Add(ReportBrowser);

            // Right-docked properties pane, opened with Ctrl+Alt+I. CanBecomeDocument is false, so
            // the pane cannot be turned into a document window.
            var ReportOptions = new DockableWindowProperties("ReportOptions",
                Localizable.DockWin.ReportProperties, DockPosition.Right, typeof (ReportSideViewControl), AKeys.Control | AKeys.Alt | AKeys.I)
            {
                GroupName = "Report", CanBecomeDocument = false, SubMenuName = Localizable.DockWin.ReportMinerGroup
            };
            DockableWindows.Add(ReportOptions);
        }

        /// <summary>
        /// Template for report model files (FileType.Rmd). It sets the display name, icon, window
        /// class and new-file prefix, and marks the documents as processable.
        /// </summary>
        private class DocumentTemplateReportModel : DocumentTemplateFlowBase
        {
            public DocumentTemplateReportModel()
            {
                Name = "Report Model";
                Description = Localizable.DocDesc.ReportModel.Description;
                ImageName = "ReportMiningDefinition16";
                FileType = FileType.Rmd;
                DocumentWindowClass = typeof(DocumentWindowReportMiningWPF);
                NewFileNamePrefix = Localizable.DocDesc.ReportModel.NewFilePrefix;
                TemplateFlags = DocumentTemplateFlags.Processable;
            }

            public override void CreateAndSaveEmptyDocument(string filePath)
            {
                var persister = new UdDocumentPersister();
                persister.CreateAndSaveInstance(filePath);
            }

            /// <summary>
            /// Loads the file, runs Verify on it with a new context, and returns every message the
            /// context collected. Nothing is kept between calls.
            /// </summary>
            public override VerificationMessageList Verify(string filePath)
            {
                var persister = new UdDocumentPersister();
                var item = persister.LoadXmlFromFile(filePath);

                var ctx = new VerificationContext();
                item.Verify(ctx);

                var verificationMessageList = new VerificationMessageList();
                verificationMessageList.AddRange(ctx.AllMessages);
                return verificationMessageList;
            }

            public override object Load(string filePath)
            {
                return new UdDocumentPersister().LoadXmlFromFile(filePath);
            }
        }
    }
}
