/*
 * Registers what this IDE module contributes to the host by filling collections inherited from
 * IdeModuleBase during construction: commands, dockable tool windows, toolbars, document window
 * types and templates, and bar manager modes. Most dockable windows go through AddDockableWindow,
 * which builds their properties, adds them and raises a DockableWindowAddedEvent timed from the
 * start of that call. Some windows depend on conditions: the AI chat windows need an AI licence,
 * and the getting-started browser needs a non-desktop cloud deployment.
 */
using System;
using System.Reflection;
using System.Windows;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.Browser;
using Selmerel.TransferFlowUI.Chat;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class BaseModule : IdeModuleBase
    {
        /// <summary>
        /// Each registration step runs once per instance, in this order, when the module is
        /// constructed.
        /// </summary>
        public BaseModule()
        {
            AddCommands();
            AddDockableWindows();
            AddToolbars();
            AddDocumentWindowTypes();
            AddBarManagerModes();
        }

        private void AddCommands()
        {
            // Commands are instantiated from the assembly that defines WizardCommandBase, with
            // that type passed as the second argument, and the results are appended to the
            // module's Commands.
            var commands = new CommandList();
            commands.InstantiateCommands(Assembly.GetAssembly(typeof(WizardCommandBase)), typeof(WizardCommandBase));

            Commands.AddRange(commands);

            commands = new CommandList();
        }

        private void AddDockableWindows()
        {
            var pack = JaldaLinContext.Client.LicenseManager.CurrentPackage;

            AddDockableWindow("VerifyOutput", Localizable.DockWin.Verify, DockPosition.Right,
                typeof(VerificationMessagesControlWPF), AKeys.F10, "All", Localizable.DockWin.JobsGroup);

            AddDockableWindow("TransferProgressAndLog", Localizable.DockWin.JobProgress, DockPosition.Right,
                typeof(JobMonitoringTabControl), AKeys.F12, "All", Localizable.DockWin.JobsGroup);

            // Data preview is built and added directly rather than through AddDockableWindow, so
            // no DockableWindowAddedEvent is raised for it and no WindowSize is set.
            var dataPreview = new DockableWindowProperties("DataPreview", Localizable.DockWin.DataPreview,
                DockPosition.Right, typeof(DataPreviewTabControlWPF), AKeys.F11)
            {
                CanBecomeDocument = true,
                GroupName = "All",
                SubMenuName = Localizable.DockWin.TransferGroup
            };
            DockableWindows.Add(dataPreview);

            AddDockableWindow("DataStatistics", Localizable.DockWin.QuickProfile, DockPosition.Right,
                typeof(DataStatisticsControlWPF), AKeys.CtrlShiftS, "All", Localizable.DockWin.TransferGroup);
            AddDockableWindow("DiagramOverview", Localizable.DockWin.ThumbNail, DockPosition.Right,
                typeof(DiagramOverviewWPF), AKeys.CtrlT, "All", Localizable.DockWin.TransferGroup, false);
            AddDockableWindow("SQLPreview", Localizable.DockWin.QueryPreview, DockPosition.Right,
                typeof(QueryPreviewWPF), AKeys.ShiftF5, "Transfer", Localizable.DockWin.TransferGroup);
            AddDockableWindow("RawDataPreview", Localizable.DockWin.PreviewRawData, DockPosition.Right,
                typeof(RawDataPreviewControlWPF), AKeys.CtrlShiftF3, "All", Localizable.DockWin.TransferGroup);

            // The notifications window docks at the bottom with a width of 366 and a height of
            // int.MaxValue, and it cannot become a document.
            AddDockableWindow("NotificationsControl", Localizable.DockWin.NotificationsGroup, DockPosition.Bottom,
                typeof(NotificationsControlWPF), AKeys.CtrlShiftN, "All", Localizable.DockWin.NotificationsControl,
                false,
                new Size(366, int.MaxValue));

            // The AI chat windows are added only when the current package licenses AiModule or
            // AiPromptAgentModule; comparing with == true makes a null LicenseManager count as
            // unlicensed.
            if (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true)
            {
                AddDockableWindow(
                    "SelmerelInsights",
                    Localizable.DockWin.SelmerelInsights,
                    DockPosition.Bottom,
                    typeof(AgentChatControlWPF),
                    AKeys.None,
                    "All",
                    Localizable.DockWin.SelmerelInsights,
                    canBecomeDocument: false,
                    size: new Size(470, int.MaxValue));

                AddDockableWindow(
                    "SelmerelDeployedAgent",
                    Localizable.DockWin.SelmerelDeployedAgent,
                    DockPosition.Bottom,
                    typeof(DeployedAgentChatControlWPF),
                    AKeys.None,
                    "All",
                    Localizable.DockWin.AiAgents,
                    canBecomeDocument: false,
                    size: new Size(470, int.MaxValue));
            }

            // The documentation chat window is added with no licence check.
            AddDockableWindow(
                "DocumentationChatBotControl",
                Localizable.DockWin.DocumentationChatBotControl,
                DockPosition.Bottom,
                typeof(DocumentationChatControlWPF),
                AKeys.None,
                "All",
                Localizable.DockWin.AiAgents,
                canBecomeDocument: false,
                size: new Size(470, int.MaxValue));

            // Both conditions must hold: any product type other than Desktop, and a cloud
            // deployment.
            if (JaldaLinContext.ProductType != ProductType.Desktop && JaldaLinContext.IsCloudDeployment)
            {
                AddDockableWindow(
                    "GettingStartedBrowser",
                    Localizable.DockWin.GettingStartedBrowser,
                    DockPosition.Bottom,
                    typeof(GettingStartedSteps),
                    AKeys.None,
                    "All",
                    Localizable.DockWin.GettingStartedBrowser2,
                    canBecomeDocument: false,
                    size: new Size(470, int.MaxValue));
            }
        }

        /// <summary>
        /// Started is the time captured at the beginning of AddDockableWindow and Ended is taken
        /// here, so the event's Elapsed covers building and adding the properties; the module name
        /// is recorded as the place the window was loaded from.
        /// </summary>
        private void RaiseDockableWindowAddedEvent(DockableWindowProperties windowProperties, DateTime start)
        {
            JaldaLinContext.EventManager.RaiseEvent(new DockableWindowAddedEvent(windowProperties, nameof(BaseModule))
                { Started = start, Ended = DateTime.Now });
        }

        /// <summary>
        /// Three toolbars are added in this order: standard, login and notifications; only the
        /// login toolbar has its options button turned off.
        /// </summary>
        public void AddToolbars()
        {
            var builder = new StandardToolbarBuilder();

            Toolbars.Add(builder.BuildStandardToolBar());

            var loginToolBar = builder.BuildLoginToolBar();
            loginToolBar.HasOptionsButton = SelmerelDefaultableBoolean.False;
            Toolbars.Add(loginToolBar);
            Toolbars.Add(builder.BuildNotificationsToolBar());
        }

        /// <summary>
        /// Profile documents are registered twice: as a window type tied to FileType.profile and as
        /// a hidden template. The formats, sequence and package windows each get a plain window
        /// type and a template without flags, while the Git history window gets only a window type.
        /// </summary>
        public void AddDocumentWindowTypes()
        {
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowProfileWPF),
                new[] { FileType.profile }, "Profile", "LogFile"));

            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDataFormatsWPF)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowSequencesWPF)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowPackageInstallWPF)));

			DocumentTemplates.Add("Profile", typeof(DocumentWindowProfileWPF), FileType.profile, DocumentTemplateFlags.Hidden,
                "Profile16");

            DocumentTemplates.Add("Formats", typeof(DocumentWindowDataFormatsWPF));
            DocumentTemplates.Add("Sequence", typeof(DocumentWindowSequencesWPF));
            DocumentTemplates.Add("Package", typeof(DocumentWindowPackageInstallWPF));

            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(Selmerel.QueryEditor.Git.DocumentWindowGitHistoryWPF)));
        }

        public void AddBarManagerModes()
        {
            // Mode names are appended as plain strings; "Transfer" is also the group name given to
            // the SQLPreview window.
            BarManagerModes.AddRange(
            [
                "Transfer",
                "ProfileViewer",
                "TransferSettingWizard"
            ]);
        }

        /// <summary>
        /// Docks the given menu bar at row 0, column 0 and activates it, then returns the same
        /// instance rather than a new one.
        /// </summary>
        private ISelmerelMenuBar BuildMainMenu(ISelmerelMenuBar menuBar)
        {
            menuBar.DockedRow = 0;
            menuBar.DockedColumn = 0;
            menuBar.Active = true;
            return menuBar;
        }

        /// <summary>
        /// Builds properties from the arguments and applies WindowSize only when a size is
        /// supplied, so windows without one keep the default. It then adds the properties to
        /// DockableWindows and raises the added event. The start time is read first, so the event's
        /// duration covers this whole call.
        /// </summary>
        private void AddDockableWindow(string window, string title, DockPosition position, Type controlType,
            AKeys shortcut, string groupName, string subMenuName = null, bool canBecomeDocument = true,
            Size? size = null)
        {
            var start = DateTime.Now;

            var properties = new DockableWindowProperties(window, title, position, controlType, shortcut)
            {
                GroupName = groupName,
                SubMenuName = subMenuName,
                CanBecomeDocument = canBecomeDocument
            };

            if (size.HasValue)
            {
                properties.WindowSize = size.Value;
            }

            DockableWindows.Add(properties);
            RaiseDockableWindowAddedEvent(properties, start);
        }
    }
}
