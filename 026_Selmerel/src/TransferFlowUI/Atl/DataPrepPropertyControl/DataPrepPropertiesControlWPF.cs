/*
 * Hosts the command-properties side panel of a data-preparation document. It shows an editor
 * control for the selected ATL command and turns the user's edits into add or modify transactions
 * on the document. Document transactions arrive through DocumentModified, which records the
 * command as held info and then either rebuilds the panel, reuses the existing control, or clears
 * it. Sending re-reads the panel's command, regenerates its code, and checks the text for syntax
 * and semantics before depositing through the editor controller. Failures raise
 * TransactionCannotBeSent. A 500 ms timer keeps the toolbar's enabled states current.
 */
#region Namespaces

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;
using Selmerel.WindowsControls;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

#endregion

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl
{
    public partial class DataPrepPropertiesControlWPF : BaseUserControlWPF, IAtlCommandObserver, Selmerel.Transfer.IDocumentObserver
    {
        #region Properties

        /// <summary>
        /// Created and started in the constructor, so it ticks from construction on; its Tick
        /// handler is attached only while the control is loaded.
        /// </summary>
        private DispatcherTimer TransactionFrequencyTimer;

        /// <summary>
        /// Working copy the panel edits; its CommandText is overwritten with the regenerated code
        /// just before a transaction is deposited.
        /// </summary>
        public DataPrepUICommandInfo CurrentCommandInfo { get; private set; } = new();

        /// <summary>
        /// Baseline for change detection: CanTransactionBeProcessed compares regenerated text
        /// against its CommandText, and it becomes the Before side of a modify transaction.
        /// </summary>
        private DataPrepUICommandInfo OriginalCommandInfo { get; set; }
        public IDataPrepCommandControl CurrentCommandControl { get; set; }

        /// <summary>
        /// Turned off only around SendModifyTransaction's deposit, so DocumentModified ignores
        /// transactions raised while it is off.
        /// </summary>
        public bool IsObserving { get; private set; } = true;

        /// <summary>
        /// Description of the last received transaction; ShouldPanelNotBeUpdated reads it to detect
        /// the navigation-off case.
        /// </summary>
        private string TransactionDescription { get; set; } = string.Empty;

        private DocumentModifiedCommandInfoHolder? DocumentModifiedCommandInfoHolder { get; set; }

        /// <summary>
        /// Falls back to DataPrepUICommandInfo.Null when nothing is held, so callers can read
        /// CommandText and CommandIndex without a null check.
        /// </summary>
        private DataPrepUICommandInfo HeldCommandInfo => DocumentModifiedCommandInfoHolder?.UiCommandInfo ?? DataPrepUICommandInfo.Null;
        /// <summary>
        /// Returns a fresh AtlNullCommand on each read when nothing is held, so its runtime type
        /// never matches a real command control's type.
        /// </summary>
        public AtlCommand HeldCommand => DocumentModifiedCommandInfoHolder?.Command ?? new AtlNullCommand();
        private bool Refreshing { get; set; }

        private bool IsPanelEmpty => ControlPanel.Children.Count == 0;

        public event EventHandler AtlCommandUpdated;

        private static Color WhitishGreenDecorationColor => Color.FromRgb((244), (247), (249));
        private static Color WhitishBlueDecorationColor => Color.FromRgb(206, 236, (250));
        private static Color WhitishRedDecorationColor => Color.FromRgb(213, (218), (223));

        /// <summary>
        /// MainPanel, Controller and AuxController are all null unless the IDE's selected document
        /// is a DocumentWindowDataprepWPF.
        /// </summary>
        private DataPrepMainPanelWPF MainPanel => DocumentWindowDataprep?.DataPrepMainPanel;

        public event EventHandler<SendTransactionDto> TransactionCannotBeSent;

        
        public bool WasThisCommandAddedFromToolBar { get; set; }

        private DocumentWindowDataprepWPF DocumentWindowDataprep =>
            IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        private AtlCommandEditorController Controller => DocumentWindowDataprep?.AtlCommandEditorController;
        private AtlCommandEditorController AuxController => DocumentWindowDataprep?.AuxAtlCommandEditorController;

        public bool IsApplyingChanges { get; set; }
        #endregion

        #region Events and UI

        /// <summary>
        /// Toolbar and timer are set up once here; event subscriptions follow Loaded and Unloaded
        /// so the IDE event handlers do not outlive the visual tree.
        /// </summary>
        public DataPrepPropertiesControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void CustomInitialization()
        {
            InitializeTimer();
            SetupToolbar();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SubscribeEvents();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
        }

        private void SubscribeEvents()
        {
            TransactionFrequencyTimer.Tick += VerifySyntacticalValidnessForTransaction;
            IdeManager.Instance.SelectedDocumentChanged += SelectedDocument_Changed;
        }

        private void UnsubscribeEvents()
        {
            TransactionFrequencyTimer.Tick -= VerifySyntacticalValidnessForTransaction;
            IdeManager.Instance.SelectedDocumentChanged -= SelectedDocument_Changed;
        }

        /// <summary>
        /// Runs every 500 ms while loaded and re-evaluates which toolbar command links are enabled.
        /// </summary>
        private void VerifySyntacticalValidnessForTransaction(object sender, EventArgs eventArgs)
        {
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbarControl.CommandLinks);
        }
        /// <summary>
        /// Any document switch empties the panel, since the shown command belongs to the previous
        /// document.
        /// </summary>
        private void SelectedDocument_Changed(object sender, DocumentWindowsEventArgs documentWindowArgs)
        {
            ClearControlPanel();
        }

        /// <summary>
        /// Regenerates the panel's command and deposits it when the DTO reports a transaction is
        /// required, choosing add or modify by the flag. Otherwise SendTransactionDto decides; on
        /// its false result TransactionCannotBeSent is raised. On the modify branch it returns
        /// false after switching to the script panel, so the event fires there as well.
        /// </summary>
        public SendTransactionDto SendTransactionIfSyntaxAndSemanticsAreValid(bool shouldSendAddTransaction)
        {
            var sendTransactionDto = ShouldProceedWithTransaction();

            if (!sendTransactionDto.IsTransactionRequired)
            {
                Refreshing = false;

                if (SendTransactionDto(shouldSendAddTransaction, sendTransactionDto))
                {
                    return sendTransactionDto;
                }

                SendTransactionCannotBeSent(sendTransactionDto);
                return sendTransactionDto;
            }

            // The regenerated text is written to the working copy before depositing, because
            // SendModifyTransaction passes CurrentCommandInfo as the transaction's Current.
            var currentControlCommandText = sendTransactionDto.CurrentControlCommandText;

            CurrentCommandInfo.CommandText = currentControlCommandText;

            if (shouldSendAddTransaction)
            {
                SendAddTransaction(sendTransactionDto);
            }
            else
            {
                SendModifyTransaction();
            }

            // Moving the baseline to the sent text means an unchanged panel compares equal on the
            // next check.
            OriginalCommandInfo.CommandText = currentControlCommandText;

            Refreshing = false;
            
            return sendTransactionDto;
        }

        /// <summary>
        /// Dry-run check: same evaluation as sending but nothing is deposited; success only shows a
        /// toast.
        /// </summary>
        public void VerifyTransactionSyntaxAndSemanticValidity()
        {
            var sendTransactionDto = ShouldProceedWithTransaction();
            var isTransactionRequired = sendTransactionDto.IsTransactionRequired;
            var valid = sendTransactionDto.IsTransactionValid();


            // The result of this call is not used here; the decision below rests on the required
            // and valid flags alone.
            sendTransactionDto.AreCurrentCommandLinguisticsValid();

            if (!isTransactionRequired || !valid)
            {
                Refreshing = false;
                SendTransactionCannotBeSent(sendTransactionDto);
                return;
            }

            ToastNotification.ShowSuccess("Verification was successful for the data preparation script.");
        }

        private void SendTransactionCannotBeSent(SendTransactionDto sendTransactionDto)
        {
            TransactionCannotBeSent?.Invoke(this, sendTransactionDto);
        }

        #endregion

        #region Start and End

        private void InitializeTimer()
        {
            TransactionFrequencyTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(500),
            };

            TransactionFrequencyTimer.Start();
        }

        /// <summary>
        /// Builds the properties toolbar into selmerelToolbarControl and registers it with the IDE,
        /// whose RefreshEnabledDisabled the timer later calls on its links.
        /// </summary>
        private void SetupToolbar()

        {
            var ideManager = IdeManager.Instance;

            var toolBarCommandBuilder = new PropertiesPanelToolBarBuilder();
            toolBarCommandBuilder.BuildCommandPropertiesToolBar(selmerelToolbarControl);

            ideManager.ToolBars.Add(selmerelToolbarControl);
        }

        #endregion

        #region Control Panel and Control Management

        /// <summary>
        /// No-op on an empty panel; otherwise the panel is disabled while its children are removed,
        /// then re-enabled.
        /// </summary>
        private void ClearControlPanel()
        {
            if (IsPanelEmpty)
            {
                return;
            }

            ControlPanel.IsEnabled = false;
            ControlPanel.Children.Clear();
            ControlPanel.IsEnabled = true;
        }

        /// <summary>
        /// Observer entry point for document transactions. The argument is cast directly to
        /// DataPrepTransaction, so any other transaction type throws InvalidCastException. The
        /// description is stored before the switch because ShouldPanelNotBeUpdated reads it. Action
        /// types not listed in the switch leave the panel as it is.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            if (!IsObserving)
            {
                return;
            }

            var dataPrepTransaction = (DataPrepTransaction)transaction;

            var actionType = dataPrepTransaction.ActionType;
            var current = dataPrepTransaction.Current;
            var before = dataPrepTransaction.Before;

            TransactionDescription = dataPrepTransaction.Description;

            switch (actionType)
            {
                case DataPrepActionType.AddCommand:
                case DataPrepActionType.AddRange:
                case DataPrepActionType.ModifyCommand:
                    ShowCommandPropertyPanel(current);
                    break;

                // On delete the panel either clears or shows the Before info, depending on whether
                // the deleted info or the controller's current info is the null info.
                case DataPrepActionType.DeleteCommand:
                    if (ShouldPanelBeClearedOnDeleteAction(before))
                    {
                        ClearControlPanelOnDeleteAction();
                    }
                    else
                    {
                        ShowCommandPropertyPanel(before);
                    }

                    break;
            }

            IfModifyCommandThenCheckForValidity(actionType);
        }
        /// <summary>
        /// After a modify, the rebuilt control re-runs its own validation; the result is discarded
        /// here.
        /// </summary>
        private void IfModifyCommandThenCheckForValidity(DataPrepActionType actionType)
        {
            if (actionType != DataPrepActionType.ModifyCommand)
            {
                return;
            }

            if (CurrentCommandControl is DataPrepBaseControlWPF currentCommandControl)
            {
                currentCommandControl.isPanelValid();
            }
        }

        /// <summary>
        /// The holder is replaced before any checks, so HeldCommand and HeldCommandInfo reflect
        /// this transaction even when the panel ends up cleared or unchanged.
        /// </summary>
        private void ShowCommandPropertyPanel(DataPrepUICommandInfo uiCommandInfo)
        {
            void MaintainCurrentHeldInfo() =>
                DocumentModifiedCommandInfoHolder = new DocumentModifiedCommandInfoHolder(uiCommandInfo);

            MaintainCurrentHeldInfo();

            if (ShouldPanelNotBeUpdated())
            {
                return;
            }

            ActivateSideViewControl();
            UpdateSidePropertyControl();
        }

        /// <summary>
        /// Checks run in this order and each stop returns true: navigation-off message, empty held
        /// text or index -1 clears, an in-place rebuild of the existing control, then a null
        /// control. A false result means a new control must be added to the panel.
        /// </summary>
        private bool ShouldPanelNotBeUpdated()
        {
            if (TransactionDescription.Equals("Navigation turned off"))
            {
                ProvideMessageToUser();
                return true;
            }

            if (string.IsNullOrEmpty(HeldCommandInfo.CommandText) || HeldCommandInfo.CommandIndex == -1)
            {
                ClearControlPanelOnDeleteAction();
                return true;
            }

            // UpdateInfoAndBuildControl returns false when the existing control was reused and
            // already rebuilt, so the panel must not be cleared and re-added.
            if (!UpdateInfoAndBuildControl())
            {
                return true;
            }

            return IsCurrentControlNullOrEmptyValidation();
        }

        private bool IsCurrentControlNullOrEmptyValidation()
        {
            if (CurrentCommandControl != null)
            {
                return false;
            }

            ClearControlPanel();
            return true;
        }

        /// <summary>
        /// Infos must be refreshed first: BuildControlFromFactory reads
        /// CurrentCommandInfo.CommandIndex for the new control.
        /// </summary>
        private bool UpdateInfoAndBuildControl()
        {
            UpdateCommandInfos();
            return BuildControlFromFactory();
        }

        private void SetContextAndControl()
        {
            SetDesignerContext();

            var currentCommandControl = CurrentCommandControl;
            BuildControl(HeldCommand, HeldCommandInfo, currentCommandControl);
        }

        /// <summary>
        /// True when the deleted info is the null info, when no controller exists, or when its
        /// Current is null or the null info.
        /// </summary>
        private bool ShouldPanelBeClearedOnDeleteAction(DataPrepUICommandInfo before)
        {
            return before.IsNullCommandInfo() || (Controller?.Current?.IsNullCommandInfo() ?? true);
        }

        /// <summary>
        /// Besides emptying the panel, resets the baseline to the null info and the holder to an
        /// empty one, so later sends hit the null-info guards.
        /// </summary>
        private void ClearControlPanelOnDeleteAction()
        {
            ClearControlPanel();

            OriginalCommandInfo = DataPrepUICommandInfo.GetNullCommandInfo();
            DocumentModifiedCommandInfoHolder = new DocumentModifiedCommandInfoHolder();
        }

        /// <summary>
        /// Deposits Original to Current as a ModifyCommand transaction. With IsObserving off,
        /// DocumentModified ignores any transaction that reaches this control during the deposit.
        /// Observers are set up before and removed after the deposit on the controller.
        /// </summary>
        private void SendModifyTransaction()
        {
            if (OriginalCommandInfo == null || OriginalCommandInfo.IsNullCommandInfo() ||
                CurrentCommandInfo == null || CurrentCommandInfo.IsNullCommandInfo())
            {
                return;
            }

            if (OriginalCommandInfo == null || CurrentCommandInfo == null)
            {
                return;
            }

            var description = $"Modify '{OriginalCommandInfo.CommandName}' command";
            var transaction = BuildDataPrepTransaction(OriginalCommandInfo, CurrentCommandInfo,
                DataPrepActionType.ModifyCommand, description);
            IsObserving = false;

            Controller?.InitializeAndAddObservers();
            Controller?.DepositTransaction(transaction);
            Controller?.RemoveObserversFromDocument();

            IsObserving = true;
        }

        private DataPrepTransaction BuildDataPrepTransaction(
            DataPrepUICommandInfo beforeCommandInfo,
            DataPrepUICommandInfo currentCommandInfo,
            DataPrepActionType actionType,
            string description)
        {
            return new DataPrepTransaction
            {
                Description = description,
                UniqueId = new Guid(),
                Before = beforeCommandInfo,
                Current = currentCommandInfo,
                ActionType = actionType
            };
        }

        /// <summary>
        /// Only wizard-page controls receive a designer context; others are skipped.
        /// </summary>
        private void SetDesignerContext()
        {
            if (CurrentCommandControl is not WizardPageFlowBaseWPF wizardPageBase) return;

            wizardPageBase.DesignerContext = GetDesignerContext();
        }

        /// <summary>
        /// Exceptions from activating the dock windows are swallowed so a failed activation does
        /// not stop the panel update that follows.
        /// </summary>
        void ActivateSideViewControl()
        {
            try
            {
                IdeManager.Instance.ActivateDockableWindow("DataPrepProperties", true);
                DockWindows.Activate("SelmerelDeployedAgent", false);
            }
            catch (Exception)
            {
                // Ignored as we have just tried
            }
        }

        /// <summary>
        /// Clear, add, then build: the control is placed in the panel before its content is built
        /// from the held command.
        /// </summary>
        void UpdateSidePropertyControl()
        {
            ClearControlPanel();
            AddCurrentToPanel();
            SetContextAndControl();
        }

        /// <summary>
        /// The cast throws if the control is not a BaseUserControlWPF. The toolbar is made visible
        /// whenever a control is shown.
        /// </summary>
        private void AddCurrentToPanel()
        {
            var currentControl = (BaseUserControlWPF)CurrentCommandControl;
            ControlPanel.Children.Add(currentControl);
            selmerelToolbarControl.Visible = true;
        }

        /// <summary>
        /// Builds a context over a new empty DataflowDocument. It clears its variable meta and
        /// fills it with each IMetaElement from the working copy's variables, wrapped in
        /// MetaElement. If there are no variables, the meta stays empty.
        /// </summary>
        private DesignerContext GetDesignerContext()
        {
            var designerContext = new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(new DataflowDocument(),
                    Selmerel.Localization.Localizable.Strings.FlowDocument591)
            };

            var variables = designerContext.DocumentContext.Variables;
            var variablesMeta = variables.Meta;

            var commandVariables = CurrentCommandInfo?.Variables?.Elements;

            variablesMeta.Elements.Clear();
            commandVariables?.OfType<IMetaElement>().ForEach(element => { variablesMeta.Elements.Add(new MetaElement(element)); });

            return designerContext;
        }

        /// <summary>
        /// Empty or whitespace text counts as valid, because no code is generated when the panel
        /// has no command. Otherwise, valid means the ATL parser reports zero messages. Example: ""
        /// returns true without parsing.
        /// </summary>
        private bool IsUpdateCommandSyntacticallyValid(string updatedCommandText)
        {
            var isTextNullOrEmpty = string.IsNullOrEmpty(updatedCommandText);
            var isCommandTextWhiteSpace = string.IsNullOrWhiteSpace(updatedCommandText);

            if (isTextNullOrEmpty ||
                isCommandTextWhiteSpace)
            {
                return true;
            }

            var parser = new AtlScriptParser(updatedCommandText);
            return parser.ParseScript().Messages.Count == 0;
        }

        /// <summary>
        /// The AtlCommandInfo is built before the type check; only DataPrepBaseControlWPF controls
        /// are painted.
        /// </summary>
        private void BuildControl(AtlCommand command, DataPrepUICommandInfo uiCommandInfo,
            IDataPrepCommandControl dataPrepCommandControl)
        {
            var atlCommandInfo = BuildAtlCommandInfo(command, uiCommandInfo);

            if (dataPrepCommandControl is not DataPrepBaseControlWPF dataPrepBaseControl)
            {
                return;
            }

            PaintControl(dataPrepBaseControl, atlCommandInfo);
        }
        private static AtlCommandInfo BuildAtlCommandInfo(
          AtlCommand command,
          DataPrepUICommandInfo uiCommandInfo)
        {
            // Missing variables become an empty AtlMetaObject, so the control always receives a
            // non-null variables object.
            return new AtlCommandInfo(
                command,
                uiCommandInfo.Dataset,
                uiCommandInfo.NamedDatasets,
                uiCommandInfo.Variables ?? new AtlMetaObject());
        }
        private void PaintControl(
            DataPrepBaseControlWPF dataPrepBaseControl,
            AtlCommandInfo atlCommandInfo)
        {
            // Nothing is painted when no data-prep document is selected or while it is still
            // processing a selected-document change.
            if (DocumentWindowDataprep?.IsProcessingSelectedDocumentChanged ?? true)
            {
                return;
            }

            void BuildNestedControl() => dataPrepBaseControl.BuildControl(atlCommandInfo);

            void SetVariableData() => dataPrepBaseControl.VariableData = BuildVariablesData();

            // Variable data is assigned before BuildControl so it is already set when the nested
            // control builds.
            SetVariableData();
            BuildNestedControl();
        }

        /// <summary>
        /// Falls back to an empty CDataObject when there is no controller.
        /// </summary>
        private Selmerel.Core.IDataObject BuildVariablesData() => Controller?.VariablesData ?? new CDataObject();

        /// <summary>
        /// Reuses the existing control when its command instance has the same runtime type as the
        /// held command and the panel is not empty. In that case it rebuilds in place and returns
        /// false. Otherwise it asks the factory for a new control and returns true, even if the
        /// factory returned null; the null case is handled later by
        /// IsCurrentControlNullOrEmptyValidation. Example: the panel shows a join control and
        /// another join arrives, so the control is reused.
        /// </summary>
        private bool BuildControlFromFactory()
        {
            var heldCommand = HeldCommand;

            var existingControlWPF = CurrentCommandControl as DataPrepBaseControlWPF;

            var existingControlType = existingControlWPF?.CurrentCommandInstance?.GetType();
            var heldCommandType = heldCommand.GetType();

            if (heldCommandType == existingControlType)
            {
                if (!IsPanelEmpty)
                {
                    if (existingControlWPF == null) return false;

                    BuildControl(HeldCommand, HeldCommandInfo, existingControlWPF);
                    return false;
                }
            }

            CurrentCommandControl = AtlCommandControlFactory.CreateCommandControl(heldCommand);

            if (CurrentCommandControl != null && CurrentCommandInfo != null)
            {
                if (CurrentCommandControl is DataPrepBaseControlWPF dataPrepBaseControl)
                {
                    // A new base control receives the editor's command list and the index of the
                    // command it edits.
                    dataPrepBaseControl.CommandList = DocumentWindowDataprep?.AtlCommandEditorController?.UICommandList;
                    dataPrepBaseControl.CommandIndex = CurrentCommandInfo.CommandIndex;
                }
            }

            return true;
        }

        /// <summary>
        /// Original refers to the held info itself, while Current is a separate object built from
        /// it, so writing Current.CommandText leaves Original's text as the comparison baseline.
        /// </summary>
        private void UpdateCommandInfos()
        {
            OriginalCommandInfo = HeldCommandInfo;
            CurrentCommandInfo = new DataPrepUICommandInfo(HeldCommandInfo);
        }

        /// <summary>
        /// Returns a copy of the panel's command, or null when there is no control or instance.
        /// AtlJoin, AtlUnion and AtlLookup are rebuilt from the live instance through their
        /// constructors, carrying over only the properties listed; every other type returns the
        /// deep copy.
        /// </summary>
        private AtlCommand? GetCurrentPropertyPanelCommand()
        {
            var currentAtlCommand = CurrentCommandControl?.CurrentCommandInstance;
            var currentPropertyPanelCommand = currentAtlCommand != null
                ? ObjectCopier.DeepCopy(currentAtlCommand)
                : null;

            if (currentPropertyPanelCommand is AtlJoin)
            {
               var atlJoin = (AtlJoin) CurrentCommandControl.CurrentCommandInstance;

                var clonedJoin = new AtlJoin(atlJoin.DataSource, atlJoin.JoinKeys, atlJoin.JoinType)
                {
                    DestinationDataset = atlJoin.DestinationDataset,
                    DataSourceCommandInfo = atlJoin.DataSourceCommandInfo
                };

                return  clonedJoin;

            }


            if (currentPropertyPanelCommand is AtlUnion)
            {
                var atlUnion = (AtlUnion)CurrentCommandControl.CurrentCommandInstance;
                var clonedUnion = new AtlUnion(atlUnion.RightDataset)
                {
                    ReturnType = atlUnion.ReturnType,
                    DestinationDataset = atlUnion.DestinationDataset
                };

                return clonedUnion;
            }

            if (currentPropertyPanelCommand is AtlLookup)
            {
                var atlLookup = (AtlLookup)CurrentCommandControl.CurrentCommandInstance;
                var clonedLookup = new AtlLookup(atlLookup.Source, atlLookup.Columns, atlLookup.LookupKeys)
                {
                    DestinationDataset = atlLookup.DestinationDataset
                };
                return clonedLookup;

            }

            return currentPropertyPanelCommand;
        }


        /// <summary>
        /// Defaults to true when the control is not a DataPrepBaseControlWPF, so destination
        /// patching happens only for base controls that report false.
        /// </summary>
        private bool DoesPanelSupportDestinationDataset()
        {
            return (CurrentCommandControl as DataPrepBaseControlWPF)?.SupportsDestinationDataset ?? true;
        }

        /// <summary>
        /// Checks only whether either info is null; Refreshing is not consulted.
        /// </summary>
        private bool IsRefreshingOrInfosAreNull()
        {
            bool AreInfosNull() => CurrentCommandInfo == null || OriginalCommandInfo == null;

            return AreInfosNull();
        }

        /// <summary>
        /// Resets to the cleared state and then shows a hint label, so the panel is no longer empty
        /// afterwards.
        /// </summary>
        private void ProvideMessageToUser()
        {
            ClearControlPanelOnDeleteAction();
            ControlPanel.Children.Add(GetNavigationOffInformationControl());
        }

        private static Label GetNavigationOffInformationControl()
        {
            return new Label
            {
                Content = "Turn on the navigation in the ATL editor to view the Command Properties panel"
            };
        }

        /// <summary>
        /// Drops the held info. Turning navigation on also drops the control, so the next show
        /// finds no matching type and builds a new control through the factory.
        /// </summary>
        public void NavigationWillBeAltered(bool navigationMode)
        {
            DocumentModifiedCommandInfoHolder = new DocumentModifiedCommandInfoHolder();

            if (navigationMode)
            {
                CurrentCommandControl = null;
            }
        }

        /// <summary>
        /// Pipeline for both send and verify: copy the panel command, patch its destination if
        /// needed, generate code, then evaluate change, syntax and semantics. Refreshing is set
        /// true here; CanTransactionBeProcessed resets it only when processable, and the callers
        /// reset it on their other paths.
        /// </summary>
        private SendTransactionDto ShouldProceedWithTransaction()
        {
            if (IsRefreshingOrInfosAreNull() || MainPanel == null || AuxController == null)
            {
                // Missing infos, or no data-prep panel and controller, yield a DTO built with
                // all-false flags and empty text, so callers take the cannot-send path.
                return new SendTransactionDto(false, false, false, "", null, true);
            }

            Refreshing = true;
            var currentPropertyPanelCommand = GetCurrentPropertyPanelCommand();

            if (!DoesPanelSupportDestinationDataset())
            {
                UpdateDestinationDataset(currentPropertyPanelCommand);
            }

            var currentControlCommandText = currentPropertyPanelCommand?.GenerateCode() ?? string.Empty;

            var canTransactionBeProcessed =
                CanTransactionBeProcessed(currentControlCommandText);
            canTransactionBeProcessed.CurrentControlCommandText = currentControlCommandText;
            canTransactionBeProcessed.CurrentCommandInstance = currentPropertyPanelCommand;

            return canTransactionBeProcessed;
        }

        /// <summary>
        /// Copies the original command's destination into the panel copy only when the copy has
        /// none and the original's token is non-empty. Example: original destination token "ds1"
        /// and panel destination null, so the copy gets the original's destination. A copy that
        /// does not implement ISupportsDestinationDataset is left unchanged.
        /// </summary>
        private void UpdateDestinationDataset(AtlCommand currentCommandInstance)
        {
            if (OriginalCommandInfo == null) return;

            var validDestinationDataset = OriginalCommandInfo.Command.GetDestinationDataset();
            var isPanelDestinationDatasetNull = currentCommandInstance?.GetDestinationDataset() == null;

            var isDestinationDatasetNotEmpty = !string.IsNullOrEmpty(validDestinationDataset?.Token);
            var updateDestinationDataset = isPanelDestinationDatasetNull && isDestinationDatasetNotEmpty;

            if (currentCommandInstance is not ISupportsDestinationDataset hasDestinationDataset) return;

            if (updateDestinationDataset)
            {
                hasDestinationDataset.DestinationDataset = validDestinationDataset;
            }
        }
        private SendTransactionDto CanTransactionBeProcessed(string currentControlCommandText)
        {
            /*
             * Before building a transaction, let's make sure if we are clean in the conditions mentioned below.
             *
             * 1. We the current command text should be different from the original command text.
             * 2. The command text should be valid on a linguistic level.
             * 3. It should be valid semantically as well.
             */
            var originalCommandText = OriginalCommandInfo?.CommandText;

            // Equals against a null original text returns false, so a missing baseline counts as
            // changed.
            var areCommandTextsUnequal = !currentControlCommandText.Equals(originalCommandText);

            var areSemanticErrorsAbsentDto = AreSemanticErrorsAbsent(currentControlCommandText);

            _ = areSemanticErrorsAbsentDto.SelectedCommandMessage?.HasErrors;

            var isCommandTextSyntacticallyValid = IsUpdateCommandSyntacticallyValid(currentControlCommandText);

            // Processable means syntactically valid and free of semantic errors; whether the text
            // changed is passed to the DTO separately.
            var canTransactionBeProcessed =
                isCommandTextSyntacticallyValid && areSemanticErrorsAbsentDto.AreSemanticErrorsAbsent;

            if (canTransactionBeProcessed)
            {
                Refreshing = false;
            }

            return new SendTransactionDto(areSemanticErrorsAbsentDto, canTransactionBeProcessed,
                isCommandTextSyntacticallyValid, areCommandTextsUnequal);
        }

        /// <summary>
        /// Uses the aux controller's current index and falls back to the main controller's when it
        /// is -1, or stays -1 without one. Example: aux -1, main 3 gives 3. The semantic check
        /// itself is delegated to the main panel.
        /// </summary>
        private AreSemanticErrorsAbsentDto AreSemanticErrorsAbsent(string commandText)
        {
            var currentCommandIndex = AuxController.CurrentCommandIndex;

            if (currentCommandIndex == -1)
            {
                currentCommandIndex = Controller?.CurrentCommandIndex ?? -1;
            }

            var inputDto =
                new AreSemanticErrorsAbsentInputDto(AuxController, currentCommandIndex, commandText);
            return MainPanel.AreSemanticErrorsAbsent(inputDto);
        }

        /// <summary>
        /// Non-base controls report invalid. An invalid panel also raises TransactionCannotBeSent
        /// with a DTO flagged as modified from the original.
        /// </summary>
        public bool IsPanelValid()
        {
            if (CurrentCommandControl is not DataPrepBaseControlWPF dataPrepBaseControlWpf)
            {
                return false;
            }

            var isPanelValid = dataPrepBaseControlWpf.isPanelValid();

            if (!isPanelValid)
            {
                SendTransactionCannotBeSent(new SendTransactionDto(false, false, false, "", null, true)
                    {IsPanelCommandModifiedFromOriginalCommand = true});
            }

            return isPanelValid;
        }

        /// <summary>
        /// Cancelling is delegated to the base control; other control kinds ignore it.
        /// </summary>
        public void OnCancelChanges()
        {
            if (CurrentCommandControl is not DataPrepBaseControlWPF dataPrepBaseControlWpf)
            {
                return;
            }

            dataPrepBaseControlWpf.OnCancelChanges();
        }

        /// <summary>
        /// The deposit uses only the editor, main panel and undo manager as observers, and all
        /// observers are removed again after the command instance is deposited.
        /// </summary>
        private void SendAddTransaction(SendTransactionDto sendTransactionDto)
        {
            Controller?.RemoveObserversFromDocument();
            Controller?.AddOnlyEditorAsObserver();
            Controller?.AddOnlyMainPanelAsObserver();
            Controller?.AddUndoManagerToObservers();
            Controller?.DepositTransaction(sendTransactionDto.CurrentCommandInstance);
            Controller?.RemoveObserversFromDocument();
        }

        /// <summary>
        /// Returns false for an invalid DTO. A valid add is deposited and switches to the script
        /// panel, returning true. A valid non-add only switches panels and returns false.
        /// </summary>
        private bool SendTransactionDto(bool shouldSendAddTransaction, SendTransactionDto sendTransactionDto)
        {
            if (!sendTransactionDto.IsTransactionValid())
            {
                return false;
            }

            if (shouldSendAddTransaction)
            {
                SendAddTransaction(sendTransactionDto);
                MainPanel?.SwitchPanelToScriptPanel(true);
                return true;
            }

            MainPanel?.SwitchPanelToScriptPanel(true);

            return false;
        }

        #endregion
    }
}
