/*
 * Assembles the IDE's dockable toolbars, panel toolbars, split and popup buttons, context menus
 * and main-menu entries by creating command objects and adding their links to command-link
 * collections in sequence. Which links appear is decided at build time from license checks on
 * JaldaLinContext.Client.LicenseManager.CurrentPackage, the product and product type, cloud
 * deployment, QA/experimental and debug flags, and one user option. Shared pieces such as the
 * standard edit group and the add-data-source popup come from private helpers reused by several
 * public builders. AddItemsToMainMenu fills placeholders found through
 * IdeManager.FindMainMenuCommandLink and hooks IdeManager.BarManager.CommandPopup so the File
 * menu's recent-items list is rebuilt when it opens. The order of the calls in each method is the
 * order in which links are appended to each collection.
 */
using System;
using System.Linq;
using System.Drawing;
using Selmerel.Core;
using static Selmerel.Core.SecurableResources;
using Selmerel.Dataprep;
using Selmerel.ServerManager;
using Selmerel.Transfer.UiSupport;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;
using Selmerel.ServerManager;
using Selmerel.ServerManager.Controls;
using Selmerel.TransferControls.TextReport;
using Selmerel.UserInterface.Factory;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;


namespace Selmerel.QueryEditor
{
    public class StandardToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Fills a regression-results toolbar. Every control except the two labels gets
        /// documentWindowRegressionResults, and links are appended as status label, status filter,
        /// search label, search box, show, clear, refresh, result-count label. The two labels'
        /// links and the refresh link pass beginAGroup: true, giving four groups: status, search,
        /// refresh and count. The local bar manager is created first but is assigned to
        /// toolBar.BarManager only after all links are in place.
        /// </summary>
        public void BuildRegressionResultToolBar(ISelmerelToolBar toolBar, DocumentWindowRegressionResultsWpf documentWindowRegressionResults)
        {
            var barManager = BaseControlFactory.CreateBarManager();

            var toolbarRegressionResultStatusLabel = new ToolbarRegressionResultStatusLabel();
            AddLink(toolBar.CommandLinks, toolbarRegressionResultStatusLabel.CreateCommandLink(),
                beginAGroup: true);

            // Sized in the initializer: Width and DropDownWidth are both 200, the same width given
            // to the search box below.
            var toolBarButtonRegressionResultStatusFilter =
                new ToolBarButtonRegressionResultStatusFilter(documentWindowRegressionResults)
                {
                    Width = 200,
                    DropDownWidth = 200
                };
            AddLink(toolBar.CommandLinks, toolBarButtonRegressionResultStatusFilter.CreateCommandLink());

            var toolbarSearchLabel = new ToolbarSearchLabel();
            AddLink(toolBar.CommandLinks, toolbarSearchLabel.CreateCommandLink(), beginAGroup: true);

            var toolbarSearchTextBox = new ToolbarSearchTextBox(documentWindowRegressionResults)
            {
                Width = 200
            };
            AddLink(toolBar.CommandLinks, toolbarSearchTextBox.CreateCommandLink());

            var toolbarButtonShowSearchResults = new ToolbarButtonShowSearchResults(documentWindowRegressionResults);
            AddLink(toolBar.CommandLinks, toolbarButtonShowSearchResults.CreateCommandLink());
            // The clear button is handed the same search box and status filter instances created
            // above, so both must exist before it is built.
            var toolbarButtonClearSearchResults =
                new ToolbarButtonClearSearchResults(documentWindowRegressionResults)
                {
                    ToolbarSearchTextBox = toolbarSearchTextBox,
                    ToolBarButtonRegressionResultStatusFilter = toolBarButtonRegressionResultStatusFilter
                };
            AddLink(toolBar.CommandLinks, toolbarButtonClearSearchResults.CreateCommandLink());
            toolbarButtonClearSearchResults.ToolbarSearchTextBox = toolbarSearchTextBox;
            toolbarButtonClearSearchResults.ToolBarButtonRegressionResultStatusFilter =
                toolBarButtonRegressionResultStatusFilter;

            // Refresh receives the same two control references as the clear button; its link is
            // appended after those assignments and begins a new group.
            var toolbarButtonRefreshResults = new ToolbarButtonRefreshResults(documentWindowRegressionResults)
                {
                    ToolbarSearchTextBox = toolbarSearchTextBox,
                    ToolBarButtonRegressionResultStatusFilter = toolBarButtonRegressionResultStatusFilter
                };
            toolbarButtonRefreshResults.ToolbarSearchTextBox = toolbarSearchTextBox;
            toolbarButtonRefreshResults.ToolBarButtonRegressionResultStatusFilter =
                toolBarButtonRegressionResultStatusFilter;
            AddLink(toolBar.CommandLinks, toolbarButtonRefreshResults.CreateCommandLink(), beginAGroup: true);

            var toolbarNumberOfRegressionResultsLabel = new ToolbarNumberOfRegressionResultsLabel();
            AddLink(toolBar.CommandLinks, toolbarNumberOfRegressionResultsLabel.CreateCommandLink(),
                beginAGroup: true);

            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Builds the UI-automation variant: the same search, show, clear and refresh pattern but
        /// with UI-specific control types bound to documentWindowUIRegressionResults, no status
        /// filter, and the result-count label placed first without starting a group. The search box
        /// gets no explicit width here.
        /// </summary>
        public void BuildUIAutomationRegressionResultToolBar(ISelmerelToolBar toolBar,
            DocumentWindowUiRegressionResultsWpf documentWindowUIRegressionResults)
        {
            var barManager = BaseControlFactory.CreateBarManager();

            var toolbarNumberOfRegressionResultsLabel = new ToolbarNumberOfRegressionResultsLabel();

            AddLink(toolBar.CommandLinks, toolbarNumberOfRegressionResultsLabel.CreateCommandLink());


            var toolbarSearchLabel = new ToolbarSearchLabel();
            AddLink(toolBar.CommandLinks, toolbarSearchLabel.CreateCommandLink(), beginAGroup: true);

            var toolbarSearchTextBox = new ToolbarUIAutomationSearchTextBox(documentWindowUIRegressionResults);
            AddLink(toolBar.CommandLinks, toolbarSearchTextBox.CreateCommandLink());

            var toolbarButtonUIShowSearchResults = new ToolbarButtonUIShowSearchResults(documentWindowUIRegressionResults);
            AddLink(toolBar.CommandLinks, toolbarButtonUIShowSearchResults.CreateCommandLink());

            // Clear and refresh below take only the UI search box, because this toolbar has no
            // status filter to hand over.
            var toolbarButtonUIClearSearchResults =
                new ToolbarButtonUIClearSearchResults(documentWindowUIRegressionResults)
                {
                    ToolbarUIAutomationSearchTextBox = toolbarSearchTextBox,
                };
            AddLink(toolBar.CommandLinks, toolbarButtonUIClearSearchResults.CreateCommandLink());

            var toolbarButtonUIRefreshResults =
                new ToolbarButtonUIRefreshResults(documentWindowUIRegressionResults) {ToolbarUIAutomationSearchTextBox = toolbarSearchTextBox};
            AddLink(toolBar.CommandLinks, toolbarButtonUIRefreshResults.CreateCommandLink(), beginAGroup: true);
            toolBar.BarManager = barManager;
        }


        /// <summary>
        /// Fills a query-editor command collection through its generic AddLink&lt;T&gt;(bool):
        /// execute, cancel, connect, disconnect, change connection, then the connection label and
        /// combo added from instances via CreateCommandLink, then find/replace, go-to and indent
        /// increase/decrease. The flag is true for connect, change connection, find/replace, go-to
        /// and increase indent, and false everywhere else.
        /// </summary>
        public void BuildQueryToolBar(ISelmerelBarCommandLinkCollection commands)
        {
 
            commands.AddLink<QueryEditorCommandExecute>(false);
            commands.AddLink<QueryFormCommandCancelQuery>(false);
            commands.AddLink<QueryEditorCommandConnect>(true);
            commands.AddLink<QueryEditorCommandDisconnect>(false);
            commands.AddLink<QueryEditorCommandChangeConnection>(true);
            var queryFormLabelCommandConnection = new QueryFormLabelCommandConnection();
            commands.Add(queryFormLabelCommandConnection.CreateCommandLink());
            var queryFormComboCommandConnection = new QueryFormComboCommandConnection();
            commands.Add(queryFormComboCommandConnection.CreateCommandLink());
            commands.AddLink<StandardCommandEditFindReplace>(true);

            commands.AddLink<StandardCommandEditGoTo>(true);

            commands.AddLink<QueryEditorCommandIncreaseIndent>(true);
            commands.AddLink<QueryEditorCommandDecreaseIndent>(false);

        }

        /// <summary>
        /// Shared edit group used by the standard, editor and XML editor toolbars: cut, copy,
        /// paste, then undo and redo. IdeManager.BarManager is read at call time and passed on, so
        /// if it is null the undo and redo commands are only linked, not registered.
        /// </summary>
        private void AddStandardEditCommands(ISelmerelBarCommandLinkCollection commands)
        {
            commands.AddLink<CommandEditCut>(true);
            commands.AddLink<CommandEditCopy>(false);
            commands.AddLink<StandardCommandEditPaste>(false);

            AddUndoRedoCommands(commands, IdeManager.BarManager);
        }

        /// <summary>
        /// Undo and redo are split buttons in category "Edit" wrapping the standard undo and redo
        /// commands. Each is added to barManager.Commands when barManager is not null, and a link
        /// to it goes into commandLinks; only the undo link begins a group, so undo and redo stay
        /// together after the clipboard commands.
        /// </summary>
        private void AddUndoRedoCommands(ISelmerelBarCommandLinkCollection commandLinks,
            ISelmerelBarManager barManager)
        {
            var undoButton = new ToolBarSplitButtonCommand(
                "Edit",
                "Undo",
                new StandardCommandEditUndo());

            barManager?.Commands.Add(undoButton);
            ISelmerelBarCommandLink undoCommandLink = undoButton.CreateCommandLink();
            undoCommandLink.BeginAGroup = true;
            commandLinks.Add(undoCommandLink);

            var redoButton = new ToolBarSplitButtonCommand(
                "Edit",
                "Redo",
                new StandardCommandEditRedo());

            barManager?.Commands.Add(redoButton);
            commandLinks.Add(redoButton.CreateCommandLink());
        }

        /// <summary>
        /// The plain editor toolbar consists of the shared edit group alone.
        /// </summary>
        internal void BuildEditorToolbar(ISelmerelBarCommandLinkCollection commands)
        {
            AddStandardEditCommands(commands);
        }

        /// <summary>
        /// XML editor toolbar: the shared edit group, then format (flag true), generate schema and
        /// clear schemas.
        /// </summary>
        internal void BuildXmlEditorToolbar(ISelmerelBarCommandLinkCollection commands)
        {
            AddStandardEditCommands(commands);
        
            commands.AddLink<XmlEditorCommandCommandFormat>(true);
            commands.AddLink<XmlEditorCommandGenerateSchema>();
            commands.AddLink<XmlEditorCommandClearSchemas>();
        }



        /// <summary>
        /// Builds the main "TransferToolBar" in mode "Transfer". Its first item depends on package
        /// and product: a New split button whose default item and drop-down list vary with licensed
        /// modules, or for one Product value a plain AgentBuilderCommandNew link. Open, optional
        /// cloud upload, save, save all, the edit group, format, verification, run, pushdown,
        /// AI-template conversion, help and start-page links follow.
        /// </summary>
        public ISelmerelDockableToolBar BuildStandardToolBar()
        {
            var toolBar = BaseControlFactory.CreateDockableToolBar("TransferToolBar");
            toolBar.Modes.Add("Transfer");
            toolBar.Text = Localizable.Strings.TransferToolBar;

            // Both start null. newFileCommand stays null in the branch that adds
            // AgentBuilderCommandNew, which is why the split button is added further down behind a
            // null check; verifyCommand is assigned later on every path.
            ToolBarSplitButtonCommand newFileCommand = null;
            ToolBarSplitButtonCommand verifyCommand = null;

            // The package-name test runs before the product test, so a package with this name gets
            // the text-report split button whatever the product. Its default command is a
            // TextReportCommandNewReport made through Activator.CreateInstance, which needs a
            // public parameterless constructor; the drop-down lists the new report again, then the
            // new-dataflow key.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.PackageName == "ReportMiner")
            {
                //add default command as new TextReport
                ICommand newTextReport = (ICommand)Activator.CreateInstance(typeof(TextReportCommandNewReport));
                newFileCommand = new ToolBarSplitButtonCommand("Main", "New Report Model", newTextReport);
                AddLink(newFileCommand.DefaultCommandLinks, typeof(TextReportCommandNewReport));
                AddLink(newFileCommand.DefaultCommandLinks, "Dataflow.NewDataflow");
            }
            else if (JaldaLinContext.Product == Product.FlowFusion)
            {
                toolBar.CommandLinks.AddLink<AgentBuilderCommandNew>(false);
            }
            else
            {
                // With the dataflow module licensed, the default is the IDE command registered
                // under "Dataflow.NewDataflow" and that key is also the first drop-down entry;
                // otherwise the default becomes "XmlEditor.NewText" and the drop-down starts with
                // whatever the license checks below add.
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDataflow"))
                {
                    var newDataflow = IdeManager.IdeCommands["Dataflow.NewDataflow"];
                    newFileCommand = new ToolBarSplitButtonCommand("Main", "New Transfer", newDataflow);
                    AddLink(newFileCommand.DefaultCommandLinks, "Dataflow.NewDataflow", true);
                }

                else
                {
                    var newTextFile = IdeManager.IdeCommands["XmlEditor.NewText"];
                    newFileCommand = new ToolBarSplitButtonCommand("Main", "New Text File", newTextFile);
                }

                //AI flows
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
                {
                    // Each licensed-module block below appends independently to the same
                    // drop-down, so the entries come out as the licensed subset in the order of
                    // these blocks.
                    AddLink(newFileCommand.DefaultCommandLinks, "AI.NewAiFlow");
                    AddLink(newFileCommand.DefaultCommandLinks, "AiToolFlow.NewAiToolFlow");
                }

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiTemplate"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, "AITemplate.NewAiTemplate");
                }

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiPromptAgent"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, "AITemplate.NewPromptAgent");
                }

                //subflow starts here
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSubflow"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, "Dataflow.NewSubDataflow");
                }

                // Two workflow entries share one license: "Workflow.NewWorkflow" also requires
                // UserOptions.Instance.EnableCreatingLegacyFlows, while "Workflow.NewWorkflow2"
                // needs only the license. Example: licensed with the option off yields only
                // NewWorkflow2; with it on, both appear, the legacy one first.
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow") &&
                    UserOptions.Instance.EnableCreatingLegacyFlows)
                {
                    AddLink(newFileCommand.DefaultCommandLinks, "Workflow.NewWorkflow");
                }

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, "Workflow.NewWorkflow2");
                }



                //new shared action
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSharedAction"))
                {
                    // From here entries are added by command type instead of IDE command key; the
                    // third argument is true for all of them except the data-model mapping and
                    // dataprep entries.
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(SharedActionCommandNew),true);
                }

                //new restful dataflow
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Data Services"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(RDataflowCommandNew),true);
                }

                //data model
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(DataModel2CommandNew),true);
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(DataModelMappingCommandNew));

                }

                //data scraper
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("DataScraper"))
                {
                    // The type added under the "DataScraper" license is the same
                    // TextReportCommandNewReport used as the default in the package-name branch
                    // above.
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(TextReportCommandNewReport),true);
                }

                //EDI custom repository
                if ((JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleEdi")))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(EdiMaintenanceCommandNewCustomRepository),true);
                }

                // dataprep
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("DataPrep"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks, typeof(DataprepCommandNew));
                }

                //scheduler
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleScheduler"))
                {
                    AddLink(newFileCommand.DefaultCommandLinks,typeof(SchedulerCommandNew),true);
                }

                // QA or experimental packages get an LLM-generation entry at the end of the module
                // entries.
                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    AddLink(newFileCommand.DefaultCommandLinks,typeof(LLMGenerationNew),true);
                }
            }
            // Guarded because one branch leaves newFileCommand null. When present, the popup from
            // GetFileNewCommands is appended last to the drop-down with beginAGroup, and then the
            // split button's link becomes the toolbar's first item.
            if (newFileCommand != null)
            {
                AddLink(newFileCommand.DefaultCommandLinks, GetFileNewCommands().CreateCommandLink(), beginAGroup: true);
                toolBar.CommandLinks.Add(newFileCommand.CreateCommandLink());
            }

            // Open follows the new-file item, so in the agent-builder product it comes directly
            // after AgentBuilderCommandNew.
            toolBar.CommandLinks.AddLink<QueryEditorCommandFileOpen>();

            // Cloud deployments get the upload split button between Open and Save.
            if (JaldaLinContext.IsCloudDeployment)
            {
                toolBar.CommandLinks.Add(BuildUploadCommandForMainToolbar().CreateCommandLink());
            }

            toolBar.CommandLinks.AddLink<StandardCommandSave>();
            toolBar.CommandLinks.AddLink<StandardCommandSaveAll>();

            // The shared edit group: cut, copy, paste, undo and redo, with undo and redo
            // registered on IdeManager.BarManager when it is set.
            AddStandardEditCommands(toolBar.CommandLinks);

            AddLink(toolBar.CommandLinks, typeof(FormatMaintenanceCommand), beginAGroup: true);
            // Find-all needs both QA/experimental status and the project module license.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental &&
                JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleProject"))
            {
                AddLink(toolBar.CommandLinks, typeof(ProjectCommandFindAll), beginAGroup: true);
            }

            // Verify start begins its own group and is followed at once by the data-model verify
            // split button built by AddDataModelVerifyCommands.
            AddLink(toolBar.CommandLinks, typeof(CommandVerifyStart), beginAGroup: true);
            AddDataModelVerifyCommands(toolBar.CommandLinks);

            // Run split button: its default is the IDE command under "Wizard.RunSetting", and that
            // same key is the first entry of its CommandLinks rather than the DefaultCommandLinks
            // used by the other split buttons here. The pushdown license result is kept in
            // enablePushdown because it gates both a drop-down entry here and two toolbar links
            // below.
            var runCommand = IdeManager.IdeCommands["Wizard.RunSetting"];
            verifyCommand = new ToolBarSplitButtonCommand("Wizard", "RunSetting", runCommand);
            AddLink(verifyCommand.CommandLinks, "Wizard.RunSetting");

            var enablePushdown = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown");
            if (enablePushdown)
            {
                AddLink(verifyCommand.CommandLinks, "Wizard.RunFlowPushDown");
            }

            // On cloud deployments the designer-file download link is placed before the run split
            // button, so the run button moves one position to the right.
            if (JaldaLinContext.IsCloudDeployment)
            {
                toolBar.CommandLinks.AddLink<DownloadDesignerFile>();
            }
                toolBar.CommandLinks.Add(verifyCommand.CreateCommandLink());
        
            // With pushdown licensed, the execute-on-all-tenants link appears only when
            // JaldaLinContext.IsQaOrDebugOrInstrumentationOn is set, and it precedes the pushdown
            // verification link; both begin groups.
            if (enablePushdown)
            {
                if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                {
                    AddLink(toolBar.CommandLinks, typeof(DataflowCommandExecuteOnAllTenants), beginAGroup: true
                    );
                }

                AddLink(toolBar.CommandLinks, typeof(CommandVerifyPushdownStart), beginAGroup: true);
            }

            AddLink(toolBar.CommandLinks, typeof(AiTemplateCommandConvertToStatelessAgent), beginAGroup: true);

            AddLink(toolBar.CommandLinks, typeof(HelpCommandContents), beginAGroup: true);

            // The null-conditional chain compared with == true treats a missing license manager or
            // package as not QA/experimental instead of throwing.
            if(JaldaLinContext.Client.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true)
            {
                AddLink(toolBar.CommandLinks, typeof(ToolCommandOpenFileFromClipboard));
            }

            // Start page is the last link, after help and the optional clipboard command.
            AddLink(toolBar.CommandLinks, typeof(StartupPageCommand));

            return toolBar;
        }

        /// <summary>
        /// Wraps the command stored in IdeManager.BarManager.Commands under "Wizard.RunAiSetting"
        /// in a responsive split button (category "AI"), with the Run16 icon resized to 20 by 20,
        /// tooltips enabled and the run-transfer menu text, then appends its link to the given
        /// collection.
        /// </summary>
        private void AddRunCommands(ISelmerelBarCommandLinkCollection toolBarCommandLinks)
        {

            ICommand runAiCommand = IdeManager.BarManager.Commands["Wizard.RunAiSetting"].Command;
            ResponsiveToolBarSplitButtonCommand runCommand = new ResponsiveToolBarSplitButtonCommand("AI",
                "RunAiSetting",
                runAiCommand);
            runCommand.Image = IconManager.ResizeImage(IconManager.GetImage(
                Localizable.Images.Run16), 20, 20);
            runCommand.ToolTipEnabled = true;
            runCommand.Text = Localizable.Commands.WizardCommandRunTransfer.MenuItemText;
            AddLink(toolBarCommandLinks, runCommand.CreateCommandLink());
        }

        /// <summary>
        /// Main-toolbar upload: the split button wraps a StandardCommandUpload whose error and
        /// success callbacks are the toast notification methods; its drop-down repeats that same
        /// instance, then a folder upload with the same callbacks. The button uses the
        /// UploadOnCloud image without resizing.
        /// </summary>
        private ToolBarSplitButtonCommand BuildUploadCommandForMainToolbar()
        {
            var uploadFlowCommand = new StandardCommandUpload()
            {
                ShowError = ToastNotification.ShowError,
                ShowSuccess = ToastNotification.ShowSuccess
            };
            var uploadSplitButton = new ToolBarSplitButtonCommand(uploadFlowCommand)
            {
                Image = IconManager.GetImage(Localizable.Images.UploadOnCloud),
            };

            AddLink(uploadSplitButton.CommandLinks, uploadFlowCommand);
            AddLink(uploadSplitButton.CommandLinks, new StandardCommandUploadFolder()
            {
                ShowError = ToastNotification.ShowError, 
                ShowSuccess = ToastNotification.ShowSuccess
            });

            return uploadSplitButton;
        }

        /// <summary>
        /// Verification split button with the CommandVerifyForFE menu text and the Verify16 icon at
        /// 20 by 20. Its default command is a read-and-write deployment verify instance, and its
        /// drop-down lists that type and the FE verify type, each beginning a group; the finished
        /// button's link is appended to the caller's collection.
        /// </summary>
        private void AddDataModelVerifyCommands(ISelmerelBarCommandLinkCollection toolBarCommandLinks)
        {
            var verifyCommand = new CommandVerifyStartForDataModelReadAndWriteDeployment();
            var verifySplitButton = new ToolBarSplitButtonCommand("Verification",
                "Verify",
                verifyCommand)
            {   Image = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.Verify16), 20, 20),
                ToolTipEnabled = true,
                Text = Localizable.Commands.CommandVerifyForFE.MenuItemText,
            };
            
            AddLink(verifySplitButton.DefaultCommandLinks, typeof(CommandVerifyStartForDataModelReadAndWriteDeployment), beginAGroup: true);
            AddLink(verifySplitButton.DefaultCommandLinks, typeof(CommandVerifyStartForDataModelFE), beginAGroup: true);

            toolBarCommandLinks.Add(verifySplitButton.CreateCommandLink());
        }


        /// <summary>
        /// User toolbar ("UserToolBar", mode "User"). Example: a trial on a cloud deployment shows
        /// the update checker but neither getting-started nor server status; a non-trial, non-cloud
        /// install shows server status only before the user-info button. The user-info button is
        /// the last item, and its drop-down holds a server-status label, then login (beginning a
        /// group), logout and change-password.
        /// </summary>
        public ISelmerelDockableToolBar BuildLoginToolBar()
        {
            var toolBar = BaseControlFactory.CreateDockableToolBar("UserToolBar");
            toolBar.Modes.Add("User");
            toolBar.Text = "User";

            if (JaldaLinContext.ProductType != ProductType.Trial  && JaldaLinContext.IsCloudDeployment)
            {
                var gettingStartedCommandLink = new GettingStartedCommand("GettingStarted", "GettingStarted").CreateCommandLink();
                toolBar.CommandLinks.Add(gettingStartedCommandLink);
            }

            if (JaldaLinContext.IsCloudDeployment)
            {
                // The update-checker link begins a group by setting BeginAGroup on the created
                // link itself.
                ISelmerelBarCommandLink updateChecker = new UpdateCheckerCommand("UpdateStatus", "Check for Updates").CreateCommandLink();
                updateChecker.BeginAGroup = true;
                toolBar.CommandLinks.Add(updateChecker);
            }
            if (JaldaLinContext.ProductType != ProductType.Trial)
            {
                toolBar.CommandLinks.Add(new ServerStatusCommand("ServerStatus", "ServerStatus").CreateCommandLink());
            }

            var loginInfoButtonCommand = new LoginInfoButtonCommand("UserInfo", "UserInfo");
            var serverStatusToolbarLabel = new ServerStatusToolbarLabel();
            AddLink(loginInfoButtonCommand.DefaultCommandLinks, serverStatusToolbarLabel.CreateCommandLink());
            AddLink(loginInfoButtonCommand.DefaultCommandLinks, typeof(ServerCommandUserLogin), beginAGroup: true);
            AddLink(loginInfoButtonCommand.DefaultCommandLinks, typeof(ServerCommandUserLogout));
            AddLink(loginInfoButtonCommand.DefaultCommandLinks, typeof(ServerCommandChangeUserPassword));

            AddLink(toolBar.CommandLinks, loginInfoButtonCommand.CreateCommandLink());
            
            return toolBar;
        }

        /// <summary>
        /// Notifications toolbar: it can be dragged, floated, closed and docked right or bottom,
        /// but not docked left; it has an options button and holds only the notifications command
        /// link, which begins a group.
        /// </summary>
        public ISelmerelDockableToolBar BuildNotificationsToolBar()
        {
            ISelmerelDockableToolBar toolBar = BaseControlFactory.CreateDockableToolBar("NotificationsToolBar");
            toolBar.Modes.Add("Notifications");
            toolBar.Text = "Notifications";
            toolBar.CanDockHostLeft = SelmerelDefaultableBoolean.False;
            toolBar.CanDrag = SelmerelDefaultableBoolean.True;
            toolBar.CanFloat = SelmerelDefaultableBoolean.True;
            toolBar.CanDockHostRight = SelmerelDefaultableBoolean.True;
            toolBar.CanDockHostBottom = SelmerelDefaultableBoolean.True;
            toolBar.CanClose = SelmerelDefaultableBoolean.True;
            toolBar.HasOptionsButton = SelmerelDefaultableBoolean.True;

            AddLink(toolBar.CommandLinks, typeof(NotificationsCommand), beginAGroup: true);
            return toolBar;
        }

        /// <summary>
        /// Builds the "Files" popup that ends the New split button's drop-down: new query, XML, XSD
        /// and text entries looked up by key through IdeManager.MakeLink, plus a project
        /// config-file command when the project module is licensed. The local named toolBarBuilder
        /// is IdeManager itself.
        /// </summary>
        public ToolBarPopupButtonCommand GetFileNewCommands()
        {
            var toolBarBuilder = IdeManager;
            var popupButton = new ToolBarPopupButtonCommand("XmlEditor", "NewFiles", Localizable.Menu.FilesAmp);

            popupButton.DefaultCommandLinks.Add(toolBarBuilder.MakeLink("QueryEditor.NewQuery"));
            popupButton.DefaultCommandLinks.Add(toolBarBuilder.MakeLink("XmlEditor.NewXml"));
            popupButton.DefaultCommandLinks.Add(toolBarBuilder.MakeLink("XmlEditor.NewXsd"));
            popupButton.DefaultCommandLinks.Add(toolBarBuilder.MakeLink("XmlEditor.NewText"));

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleProject"))
            {
                AddLink(popupButton.DefaultCommandLinks, typeof(ProjectExplorerCommandCreateConfigFile));
            }

            return popupButton;
        }

        

        /// <summary>
        /// File-connection panel toolbar: the shared add-data-source popup, then remove and
        /// refresh, both given the bar manager created at the start of this method; cloud
        /// deployments also get the data-source upload split button and a download link.
        /// </summary>
        public void BuildFileConnectionToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = BaseControlFactory.CreateBarManager();
            toolBar.CommandLinks.Add(BuildDataSourceBrowserGlobalCommands().CreateCommandLink());
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRemoveDataSource), barManager);
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRefresh), barManager);

            if (JaldaLinContext.IsCloudDeployment)
            {
                toolBar.CommandLinks.Add(BuildUploadCommandForDataSourceBrowser().CreateCommandLink());
                AddLink(toolBar.CommandLinks, typeof(DataSourceBrowerCommandDownload), barManager);
            }
        }

        /// <summary>
        /// Same shape as the main-toolbar upload button but for the data-source browser: the split
        /// button's default command instance is also its first drop-down link, followed by the
        /// folder-upload type.
        /// </summary>
        private ToolBarSplitButtonCommand BuildUploadCommandForDataSourceBrowser()
        {
            var uploadFile = new DataSourceBrowerCommandUpload();
            var uploadSplitButton = new ToolBarSplitButtonCommand(uploadFile)
            {
                Image = IconManager.GetImage(Localizable.Images.UploadOnCloud),
            };

            AddLink(uploadSplitButton.CommandLinks, uploadFile);
            AddLink(uploadSplitButton.CommandLinks, typeof(DataSourceBrowerCommandUploadFolder));

            return uploadSplitButton;
        }
        /// <summary>
        /// Context menu "FileConnectionContextMenu": open, download, copy, paste, delete, rename
        /// and copy path, each made from a new command instance through MakeLink, then added to
        /// IdeManager.BarManager.PopupMenus.
        /// </summary>
        public PopupMenuBase BuildFileConnectionPopupMenu()
        {
            var popupMenu = PopupMenuBase.CreateInstance("FileConnectionContextMenu", IdeManager);
            popupMenu.CommandLinks.Add(MakeLink(new DataSourceBrowerCommandOpen()));
            popupMenu.CommandLinks.Add(MakeLink(new DataSourceBrowerCommandDownload()));
            popupMenu.CommandLinks.Add(MakeLink(new FileBrowserCommandCopy()));
            popupMenu.CommandLinks.Add(MakeLink(new FileBrowserCommandPaste()));
            popupMenu.CommandLinks.Add(MakeLink(new FileBrowserCommandDelete()));
            popupMenu.CommandLinks.Add(MakeLink(new FileBrowserCommandRename()));
            popupMenu.CommandLinks.Add(MakeLink(new FileBrowserCommandCopyPath()));

            IdeManager.BarManager.PopupMenus.Add(popupMenu);
            if (popupMenu != null)
            {
                IdeManager.BarManager.PopupMenus.Add(popupMenu);
                return popupMenu;
            }

            return popupMenu;
        }

        /// <summary>
        /// Database-connection toolbar: the add-data-source popup plus remove and refresh, with no
        /// cloud-only items; BuildDataSourceBrowserToolBar below produces the same three links.
        /// </summary>
        public void BuildDatabaseConnectionToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = BaseControlFactory.CreateBarManager();

            toolBar.CommandLinks.Add(BuildDataSourceBrowserGlobalCommands().CreateCommandLink());

            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRemoveDataSource), barManager);
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRefresh), barManager);
        }

        public void BuildDataSourceBrowserToolBar(ISelmerelToolBar toolBar)
        {
            var barManager = BaseControlFactory.CreateBarManager();
            toolBar.CommandLinks.Add(BuildDataSourceBrowserGlobalCommands().CreateCommandLink());
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRemoveDataSource), barManager);
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRefresh), barManager);
        }
        /// <summary>
        /// Unlike the other panel builders, this one uses IdeManager.BarManager instead of a
        /// freshly created manager, passes it to the add, remove and refresh-engine links, and
        /// assigns it to toolBar.BarManager.
        /// </summary>
        public void BuildBrowserToolBar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            
            AddLink(toolBar.CommandLinks, typeof(DbBrowserCommandAddDataSource), barManager);
            AddLink(toolBar.CommandLinks, typeof(DbBrowserCommandRemoveDataSource), barManager);
            AddLink(toolBar.CommandLinks, typeof(DbBrowserCommandRefreshSelectedDatabaseEngine), barManager);

            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Project-source toolbar: add-data-source popup, refresh, an "Add Source" popup (Excel,
        /// CSV, database connection, report model) with its icon resized to 20 by 20, and finally
        /// the source-view filter split button.
        /// </summary>
        public void BuildProjectSourceToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = BaseControlFactory.CreateBarManager();

            toolBar.CommandLinks.Add(BuildDataSourceBrowserGlobalCommands().CreateCommandLink());
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRefresh), barManager);

            var addSource = new ToolBarPopupButtonCommand("AddSource", "Add Source", "Add Source");
            addSource.Image = 
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataSourceBrowserIconAddSource), 20, 20);
            AddLink(addSource.DefaultCommandLinks, new DbBrowserCommandAddExcel());
            AddLink(addSource.DefaultCommandLinks, new DbBrowserCommandAddCsv());
            AddLink(addSource.DefaultCommandLinks, new DbBrowserCommandAddDatabaseConnection());
            AddLink(addSource.DefaultCommandLinks, new DbBrowserCommandAddReportModel());
            toolBar.CommandLinks.Add(addSource.CreateCommandLink());

            toolBar.CommandLinks.Add(BuildFilterCommand().CreateCommandLink());
        }

        /// <summary>
        /// Resource catalog toolbar: add-data-source popup, catalog-view filter split button and
        /// refresh, with the newly created bar manager assigned to the toolbar at the end.
        /// </summary>
        public void BuildResourceCatalogToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = BaseControlFactory.CreateBarManager();

            toolBar.CommandLinks.Add(BuildDataSourceBrowserGlobalCommands().CreateCommandLink());
            toolBar.CommandLinks.Add(BuildCatalogViewFilterCommand().CreateCommandLink());
            AddLink(toolBar.CommandLinks, typeof(DataSourceBrowserCommandRefresh));

            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Split button whose default command filters to the data-artifact catalog view with the
        /// flag true; the drop-down then gets one filter per
        /// DataSourceBrowserResourceCatalogTreeView value with the flag false, in Enum.GetValues
        /// order (ascending underlying value), so the data-artifact view appears both as default
        /// and in the list.
        /// </summary>
        private ToolBarSplitButtonCommand BuildCatalogViewFilterCommand()
        {
            var dataArtifactCatalogViewFilters = new ToolBarSplitButtonCommand(new DataSourceBrowserCommandFilterCatalogViews(DataSourceBrowserResourceCatalogTreeView.DataArtifactResourceCatalogTreeView, true));
        
            foreach(var treeViewType in Enum.GetValues(typeof(DataSourceBrowserResourceCatalogTreeView))) 
            {
                AddLink(dataArtifactCatalogViewFilters.DefaultCommandLinks, 
                            new DataSourceBrowserCommandFilterCatalogViews((DataSourceBrowserResourceCatalogTreeView)treeViewType, false));
            }

            return dataArtifactCatalogViewFilters;
        }

        /// <summary>
        /// Shared "Add Data Source" popup with the add-dataset image at 20 by 20: database
        /// connection, file connection, project sources, and catalog sources only with the
        /// "Catalog" license. Each call creates a new popup, so every toolbar that uses it gets its
        /// own instance.
        /// </summary>
        private ToolBarPopupButtonCommand BuildDataSourceBrowserGlobalCommands()
        {
            var addDataSource = new ToolBarPopupButtonCommand("AddDataSource", "Add Data Source", "Add Data Source");
            addDataSource.Image = 
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataprepAddNewDataset), 20, 20);
            AddLink(addDataSource.DefaultCommandLinks, new DataSourceBrowserCommandAddDatabaseConnection());
            AddLink(addDataSource.DefaultCommandLinks, new DataSourceBrowserCommandAddFileConnection());
            AddLink(addDataSource.DefaultCommandLinks, new DataSourceBrowserCommandShowProjectSources(), true);
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
            {
                AddLink(addDataSource.DefaultCommandLinks, new DataSourceBrowserCommandShowCatalogSources());
            }

            return addDataSource;
        }

        /// <summary>
        /// Source-view filter split button defaulting to SourceView.All; the drop-down gets one
        /// filter per SourceView value except None, so All is both the default and a list entry.
        /// Example: an enum with None, All and two other members gives three drop-down entries.
        /// </summary>
        private ToolBarSplitButtonCommand BuildFilterCommand()
        {
            var dbBrowserCommandFilter = new ToolBarSplitButtonCommand(new DbBrowserCommandFilter(SourceView.All));

            foreach(var sourceType in Enum.GetValues(typeof(SourceView))) 
            {
                if (sourceType.Equals(SourceView.None)) continue;

                AddLink(dbBrowserCommandFilter.DefaultCommandLinks, new DbBrowserCommandFilter((SourceView)sourceType));
            }

            return dbBrowserCommandFilter;
        }

        /// <summary>
        /// Project-tree context menu "ProjectSourceMenu": edit source always, edit data context
        /// only for QA/experimental packages, then added to IdeManager.BarManager.PopupMenus.
        /// </summary>
        public PopupMenuBase BuildProjectTreePopupMenu()
        {
            var popupMenu = PopupMenuBase.CreateInstance("ProjectSourceMenu", IdeManager);
            popupMenu.CommandLinks.Add(MakeLink(new DataSourceBrowserCommandEditSource()));

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                popupMenu.CommandLinks.Add(MakeLink(new DataSourceBrowserCommandEditDataContext()));
            }

            IdeManager.BarManager.PopupMenus.Add(popupMenu);
            if (popupMenu != null)
            {
                IdeManager.BarManager.PopupMenus.Add(popupMenu);
                return popupMenu;
            }

            return popupMenu;
        }

        /// <summary>
        /// Builds a per-node context menu for the resource catalog, using node as a
        /// TreeNodeResourceCatalogArtifact. The two lists are matched differently:
        /// nonRefreshableArtifacts against the artifact's Name, refreshableArtifacts against
        /// ArtifactType.ToString().
        /// </summary>
        public PopupMenuBase BuildResourceCatalogTreePopupMenu(TreeViewNode node)
        {
            string[] refreshableArtifacts = {
                                                "DatabaseSource",
                                                "SharedAction",
                                                "ExcelSource",
                                                "DelimitedSource",
                                                "FixedLengthSource",
                                                "ReportModel",
                                            };

            string[] nonRefreshableArtifacts = {
                                                "LineChart",
                                                "PieChart",
                                                "BarChart",
                                                "PublishingLogsGrid", 
                                                "TotalRequest", 
                                                "AvgResponse", 
                                                "ReqPerSecond"
                                               };

            var popupMenu = PopupMenuBase.CreateInstance("ResourceCatalogMenu", IdeManager);

            var node2 = node as TreeNodeResourceCatalogArtifact;
            // Artifacts whose Name is in the non-refreshable list get the empty menu back at once,
            // before any link is added and before the bar manager registration below. Example: a
            // node whose artifact is named "PieChart" returns a menu with no links.
            if (nonRefreshableArtifacts.Contains(node2.Artifact.Name)) return popupMenu;

            // Every other artifact gets the overview link first.
            popupMenu.CommandLinks.Add(MakeLink(new DataArtifactOverviewOpenWebBrowserCommand(node2)));

            // The request-access link is shown only when the user is not an admin and did not
            // create the artifact, compared by user name; admins and creators do not get it.
            if (!JaldaLinContext.UserContext.IsAdminUser &&  node2.Artifact.CreatedBy != JaldaLinContext.UserContext.ToUserInfo().UserName)
            { 
                popupMenu.CommandLinks.Add(MakeLink(new DataArtifactRequestAccessOpenWebBrowserCommand(node2)));
            }

            // Profile and quality links are added only for artifact types in the refreshable list;
            // for example a DatabaseSource artifact gets overview followed by these two.
            if (refreshableArtifacts.Contains(node2.Artifact.ArtifactType.ToString()))
            {
                popupMenu.CommandLinks.Add(MakeLink(new DataProfileOpenWebBrowserCommand(node2)));
                popupMenu.CommandLinks.Add(MakeLink(new DataQualityOpenWebBrowserCommand(node2)));
            }
    
            // This menu goes into the PopupMenus of a bar manager returned by
            // BaseControlFactory.CreateBarManager, not into IdeManager.BarManager as in the other
            // popup builders.
            BaseControlFactory.CreateBarManager().PopupMenus.Add(popupMenu);

            if (popupMenu != null)
            {
                BaseControlFactory.CreateBarManager().PopupMenus.Add(popupMenu);
                return popupMenu;
            }

            return null;
        }

        /// <summary>
        /// Main-menu setup order: Tools, Development, Help (which also builds the social submenu),
        /// Window, then the File-menu recent-items hook and Governance. Help, Tools and Window use
        /// placeholder.CommandCore without a null check, so their placeholders must exist in the
        /// main menu.
        /// </summary>
        public void AddItemsToMainMenu()
        {
            AddToToolsMenu();
            AddToDeveloperMenu();
            AddToHelpMenu();
            AddToWindowMenu();
            AttachQueryFileMru();
            AddToGovernanceMenu();
        }

        /// <summary>
        /// Subscribes with +=, so calling this a second time would add a second handler and each
        /// File-menu opening would rebuild the list twice.
        /// </summary>
        void AttachQueryFileMru()
        {
            IdeManager.BarManager.CommandPopup += BarManager_CommandPopup;
        }

        /// <summary>
        /// Runs for every command popup but acts only when the opening command's FullName is
        /// "Main.File"; a null command is skipped by the null-conditional. It then looks up
        /// "File.FileMruList" in IdeManager.BarManager.Commands, casts it to an expander button,
        /// and has a new MruItemBuilder refresh its items.
        /// </summary>
        void BarManager_CommandPopup(object sender, Selmerel.UserInterface.EventHandlers.SelmerelBarCommandLinkEventArgs e)
        {
            var command = e.Command;
            if (command?.FullName == "Main.File")
            {
                var customMruCommand =
                    ((ISelmerelBarExpanderButtonCommand) (IdeManager.BarManager.Commands["File.FileMruList"]));
                var mruBuilder = new MruItemBuilder();
                mruBuilder.RefreshMrus(customMruCommand);
            }
        }

        /// <summary>
        /// Fills "Social.PlaceHolder" under "Main.Social" directly with support and knowledge-base
        /// links, then home (beginning a group) and three social-network links. AddToHelpMenu uses
        /// the overload below instead.
        /// </summary>
        void AddToCommunityMenu()
        {
            var placeHolder = IdeManager.FindMainMenuCommandLink("Main.Social", "Social.PlaceHolder");
            var helpPlaceHolder = ((ISelmerelBarExpanderButtonCommand)(placeHolder.CommandCore));

            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.Support");
            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.KnowledgeBase");

            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.Home", true);
            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.Twitter");
            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.LinkedIn");
            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.Facebook");
        }

        /// <summary>
        /// Builds a separate popup titled with the localized social menu text and attaches it as
        /// the last item of the given help placeholder: support, knowledge base, the chat-server
        /// entry for QA/experimental packages, home and three social-network links.
        /// </summary>
        private void AddToCommunityMenu(ISelmerelBarExpanderButtonCommand helpPlaceHolder)
        {
            var menu = new ToolBarPopupButtonCommand(Localizable.Menu.AmpSocial,Localizable.Menu.AmpSocial);
            AddLink(menu.DefaultCommandLinks, "QueryEditor.Support");
            AddLink(menu.DefaultCommandLinks, "QueryEditor.KnowledgeBase");
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddLink(menu.DefaultCommandLinks, "QueryEditor.Chat_Server_Interface", true);
            }

            AddLink(menu.DefaultCommandLinks, "QueryEditor.Home");
            AddLink(menu.DefaultCommandLinks, "QueryEditor.Twitter");
            AddLink(menu.DefaultCommandLinks, "QueryEditor.LinkedIn");
            AddLink(menu.DefaultCommandLinks, "QueryEditor.Facebook");
            helpPlaceHolder.CommandLinks.Add(menu.CreateCommandLink());
        }

        /// <summary>
        /// Development menu: unlike Help and Tools, a missing placeholder or CommandCore makes this
        /// return quietly through the null-conditional and null check. QA/experimental packages get
        /// the generator, color, diagnostics, URL, search-feature and AI tools; when
        /// JaldaLinContext.IsDebug is set the localization, reset, securable-resource, data-type
        /// and code-generation tools are added too. The two sets are independent, so a debug QA
        /// build shows both, the QA set first.
        /// </summary>
        private void AddToDeveloperMenu()
        {
            var placeHolder = IdeManager.FindMainMenuCommandLink("Main.Development", "Development.PlaceHolder");
            var helpPlaceHolder = ((ISelmerelBarExpanderButtonCommand)(placeHolder?.CommandCore));
            if (helpPlaceHolder == null) return;

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommunityCommandGenerateOpenApiJson));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugLoadNewColors), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugSaveNewColors));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugSaveAppInitFile));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommunityCommandSupportGenerateDiagnosticsFile));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugEncodeDecodeUrl), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(ProjectCommandEnableAdvancedSearchFeature), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(QueryFormUpdateAiPrompt));
                
                AddLink(helpPlaceHolder.CommandLinks, typeof(ServerCommandAddAiTable));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandLLMTemplateConverter));
            }
                
            if (JaldaLinContext.IsDebug)
            {
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteBuiltInFunctionXml), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteHelpHtml));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteFunctionLocalizationXml), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteWizardPagePropertiesLocalizationXml));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteEnumLocalizationXml));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteLocalizationXml));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteLocalizationXmlSkipTranslated));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugResetPackagePickerFlag), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugResetLanguagePickerFlag));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugGenerateXmlForUriSecurableResource), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugGenerateXmlForCommandSecurableResource));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugVerifyTranslatedFile), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(TestSharedConnectionCatalog), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(ServerCommandDeployRealTimeForStudioToolbar), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(ServerCommandViewServerReportsToolbar));
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugWriteDataTypesToExcel), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugReadDataTypesFromExcel), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandGenerateDescriptions), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugGeneratePythonStubs), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugGenerateMcpWrappers), true);
                AddLink(helpPlaceHolder.CommandLinks, typeof(CommandDebugGenerateMcpToolMarkdown), true);
            }
        }

        /// <summary>
        /// Help placeholder receives help, then about beginning a group, then the social popup
        /// built by the AddToCommunityMenu overload that takes the placeholder.
        /// </summary>
        private void AddToHelpMenu()
        {
            var placeHolder = IdeManager.FindMainMenuCommandLink("Main.Help", "Help.PlaceHolder");
            var helpPlaceHolder = ((ISelmerelBarExpanderButtonCommand)(placeHolder.CommandCore));


            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.Help");
            AddLink(helpPlaceHolder.CommandLinks, "QueryEditor.About", true);

            AddToCommunityMenu(helpPlaceHolder);
        }

        /// <summary>
        /// Tools placeholder: format maintenance and options, each beginning a group, and a
        /// language selector for QA/experimental packages.
        /// </summary>
        private void AddToToolsMenu()
        {
            var placeHolder = IdeManager.FindMainMenuCommandLink("Main.Tools", "Tools.PlaceHolder");
            var toolsPlaceHolder = ((ISelmerelBarExpanderButtonCommand)(placeHolder.CommandCore));

            AddLink(toolsPlaceHolder.CommandLinks, typeof(FormatMaintenanceCommand), true);
            AddLink(toolsPlaceHolder.CommandLinks, "QueryEditor.Options", true);

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                AddLink(toolsPlaceHolder.CommandLinks, typeof(QueryFormSelectLanguage));
            }

            // Replaces the command behind the File menu's "File.Open" button with the IDE command
            // registered as "QueryEditor.Open"; the cast requires that button's CommandCore to
            // implement IToolBarButton.
            var open = IdeManager.IdeCommands["QueryEditor.Open"];
            ((IToolBarButton)IdeManager.FindMainMenuCommandLink("Main.File", "File.Open").CommandCore).Command = open;

            // On cloud deployments the File menu's upload and folder-upload buttons receive fresh
            // command instances that report through toast notifications, like the main-toolbar
            // upload button.
            if (JaldaLinContext.IsCloudDeployment)
            {
                AssignCommandToButton("File.Upload", new StandardCommandUpload()
                {
                    ShowError = ToastNotification.ShowError, 
                    ShowSuccess = ToastNotification.ShowSuccess
                });

                AssignCommandToButton("File.UploadFolder", new StandardCommandUploadFolder()
                {
                    ShowError = ToastNotification.ShowError, 
                    ShowSuccess = ToastNotification.ShowSuccess
                });
            }

        }

        /// <summary>
        /// Looks the button up under "Main.File", "File.UploadCommands" and commandKey; if the link
        /// is missing or its CommandCore is not an IToolBarButton, the negated pattern match
        /// returns without assigning, so an absent button is skipped silently.
        /// </summary>
        void AssignCommandToButton(string commandKey, ICommand command)
        {
            if (!(IdeManager.FindMainMenuCommandLink("Main.File", "File.UploadCommands", commandKey)?.CommandCore is IToolBarButton commandLink))
                return;
            commandLink.Command = command;
        }

        /// <summary>
        /// Adds the change-canvas-color command to the Window menu placeholder through the
        /// bar-command AddLink overload below, which picks CommandLinks or DefaultCommandLinks from
        /// the placeholder's type.
        /// </summary>
        void AddToWindowMenu()
        {
            var windowMenu = IdeManager.FindMainMenuCommandLink("Main.Window", "Window.ChangeCanvasColorPlaceHolder");
            var command = windowMenu.CommandCore;
            AddLink(command, typeof(ChangeCanvasColorCommand), beginAGroup: true);
        }

        /// <summary>
        /// Same as the Window variant but looks under "Main.View" with the same placeholder key.
        /// </summary>
        void AddToViewMenu()
        {
            var viewMenu = IdeManager.FindMainMenuCommandLink("Main.View", "Window.ChangeCanvasColorPlaceHolder");
            var command = viewMenu.CommandCore;
            AddLink(command, typeof(ChangeCanvasColorCommand), beginAGroup: true);
        }

        /// <summary>
        /// Governance placeholder: the direct cast passes null through, so a missing link or
        /// CommandCore returns early, while a CommandCore of another type would throw
        /// InvalidCastException. Once found, four redirect commands are added, each beginning a
        /// group, and lineage-and-impact is added only for QA/experimental packages.
        /// </summary>
        void AddToGovernanceMenu()
        {
            var governanceMenu = IdeManager.FindMainMenuCommandLink("Main.Governance", "Governance.PlaceHolder");
            var tempCommand = (ToolBarExpanderButtonCommand)governanceMenu?.CommandCore;

            if (tempCommand == null) return;

            AddLink(tempCommand, typeof(CommandRedirectToDataGovernanceResourceCatalog), beginAGroup: true);
            AddLink(tempCommand, typeof(CommandRedirectToDataGovernanceGlossary), beginAGroup: true);
            AddLink(tempCommand, typeof(CommandRedirectToDataGovernanceScheduler), beginAGroup: true);
            AddLink(tempCommand, typeof(CommandRedirectToDataGovernanceAccessManagement), beginAGroup: true);
            if(JaldaLinContext.Client.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true)
            {
                AddLink(tempCommand, typeof(CommandRedirectToDataGovernanceLineageAndImpact), beginAGroup: true);
            }
        }

        /// <summary>
        /// Routes a type link into a bar command's list: an expander button gets it in
        /// CommandLinks, otherwise a command with default links gets it in DefaultCommandLinks, and
        /// any other command is left unchanged. The expander test runs first, so a command
        /// implementing both interfaces receives the link in CommandLinks.
        /// </summary>
        void AddLink(ISelmerelBarCommand command, Type type, bool beginAGroup = false)
        {
            if (command is ISelmerelBarExpanderButtonCommand command1)
            {
                AddLink(command1.CommandLinks, type, beginAGroup);
            }
            else if (command is IHasDefaultCommandLinks defaultLinks)
            {
                AddLink(defaultLinks.DefaultCommandLinks, type, beginAGroup);
            }
            else
            {
                return;
            }
        }
    }
}
