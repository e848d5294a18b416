/*
 * Code-behind for a WPF panel that shows data-prep commands as collapsible recipe boxes under a
 * toolbar. The controller is looked up through the IDE's selected document on every access, so
 * each action goes to whichever dataprep document is selected now and does nothing when none is.
 * Each box's edit, remove, select and collapse events are hooked when the box loads and unhooked
 * when it unloads. Controller calls from the handlers run between InitializeAndAddObservers and
 * RemoveObserversFromDocument. PerformAction responds to a completed transaction by rebuilding the
 * auxiliary controller and, unless the action is a modification or a move is being processed,
 * asking for an audit-level script preview.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Selmerel.IDE;
using Selmerel.Core;
using System;
using System.Windows.Media;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel;
using Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel.ToolBarCommands;

namespace Selmerel.TransferFlowUI.Atl;

/// <summary>
/// Interaction logic for DataPrepScriptsPanelWPF.xaml
/// </summary>
public partial class DataPrepScriptsPanelWPF : BaseUserControlWPF, ICanSelectCommand
{
    /// <summary>
    /// Created and started once in ConfigureTimer and runs for the control's lifetime; only its
    /// Tick subscription follows Loaded and Unloaded.
    /// </summary>
    private DispatcherTimer _timer;
    /// <summary>
    /// Evaluated on every access and null when the selected document is not a dataprep window,
    /// which is why callers use null-conditional calls.
    /// </summary>
    private DocumentWindowDataprepWPF DocumentWindowDataprep => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;
    public AtlCommandEditorController Controller => DocumentWindowDataprep?.AtlCommandEditorController;
    /// <summary>
    /// Write-only; it stores a newly constructed controller built from the given value and ignores
    /// the value when no dataprep document is selected.
    /// </summary>
    private AtlCommandEditorController AuxController
    {
        set
        {
            if (DocumentWindowDataprep == null)
            {
                return;
            }

            DocumentWindowDataprep.AuxAtlCommandEditorController = new AtlCommandEditorController(value);
        }
    }

    public ObservableCollection<DataPrepUICommandInfo> UiCommandInfos
    {
        // The cast requires DataContext to be a UiCommandInfosModel; any other type throws, and a
        // null DataContext fails on member access.
        get => ((UiCommandInfosModel)DataContext).UiCommandInfos;
        private set => ((UiCommandInfosModel)DataContext).UiCommandInfos = value;
    }

    private readonly ScriptPanelToolBarBuilder ScriptPanelToolBarBuilder = new ScriptPanelToolBarBuilder();
    public bool IsObservingUndo { get; set; }
    public bool IsSelectingCommand { get; set; }
    /// <summary>
    /// True only while RemoveButtonWasClicked runs its controller calls, so code reached from the
    /// removal can tell that a deletion is in progress.
    /// </summary>
    public bool IsDeletingCommand { get; private set; }
    private static System.Windows.Media.Color WhitishGreenDecorationColor => System.Windows.Media.Color.FromRgb(244, 247, 249);
    private static System.Windows.Media.Color WhitishBlueDecorationColor => System.Windows.Media.Color.FromRgb(206, 236, 250);
    private static System.Windows.Media.Color WhitishRedDecorationColor => System.Windows.Media.Color.FromRgb(213, 218, 223);
    public bool IsMoveUpOrDownProcessing { get; set; }

    public DataPrepScriptsPanelWPF()
    {
        InitializeComponent();
        // Must come after InitializeComponent, because SetupToolbar uses selmerelToolbarControl,
        // which the XAML creates there.
        CustomInitialization();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void CustomInitialization()
    {
        ConfigureTimer();
        SetupToolbar();
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        SubscribeTimer();
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        UnsubscribeTimer();
    }

    #region Recipes Panel

    private void RecipeBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        if (sender is not DataPrepDescriptiveCollapsibleGroupBoxWPF dataPrepDescriptiveCollapsibleGroupBox)
        {
            return;
        }

        // Handlers are removed again in RecipeBox_Unloaded, so a box that loads, unloads and loads
        // again has one subscription rather than two.
        dataPrepDescriptiveCollapsibleGroupBox.EditButtonWasClicked += EditButtonWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.RemoveButtonWasClicked += RemoveButtonWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.BoxWasClicked += BoxWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.CollapseButtonWasClicked += CollapseButtonWasClicked;
    }

    private void RecipeBox_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        if (sender is not DataPrepDescriptiveCollapsibleGroupBoxWPF dataPrepDescriptiveCollapsibleGroupBox)
        {
            return;
        }

        dataPrepDescriptiveCollapsibleGroupBox.EditButtonWasClicked -= EditButtonWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.RemoveButtonWasClicked -= RemoveButtonWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.BoxWasClicked -= BoxWasClicked;
        dataPrepDescriptiveCollapsibleGroupBox.CollapseButtonWasClicked -= CollapseButtonWasClicked;
    }

    private void EditButtonWasClicked(object sender, object commandInfo)
    {
        if (commandInfo is not DataPrepUICommandInfo uiCommandInfoFromEditCommand)
        {
            return;
        }

        // A null-object command info stands for no command, so there is nothing to edit.
        if (uiCommandInfoFromEditCommand.IsNullCommandInfo())
        {
            return;
        }

        // With a command named Filter this gives "Modify 'Filter' command", the summary stored on
        // the transaction.
        var editCommandSummary = $"Modify '{uiCommandInfoFromEditCommand.CommandName}' command";
        var dataPrepTransaction = uiCommandInfoFromEditCommand.BuildDataPrepTransaction(DataPrepUICommandInfo.GetNullCommandInfo(), DataPrepActionType.ModifyCommand, editCommandSummary);

        if (DocumentWindowDataprep == null)
        {
            return;
        }

        // Tells the properties control that the command being edited comes from an existing box
        // rather than from a toolbar add.
        DocumentWindowDataprep.DataPrepMainPanel.PropertiesControl.WasThisCommandAddedFromToolBar = false;
        Controller?.InitializeAndAddObservers();
        // The undo manager is detached while the transaction is deposited and reattached
        // afterwards, so it is not an observer during the deposit.
        Controller?.RemoveUndoManagerFromObservers();
        Controller?.DepositTransaction(dataPrepTransaction, -1);
        Controller?.AddUndoManagerToObservers();
        Controller?.RemoveObserversFromDocument();
    }

    private void RemoveButtonWasClicked(object sender, object payload)
    {
        if (payload is not DataPrepUICommandInfo uiCommandInfo)
        {
            return;
        }

        IsDeletingCommand = true;
        Controller?.InitializeAndAddObservers();
        Controller?.RemoveCurrentCommand(uiCommandInfo);
        Controller?.RemoveObserversFromDocument();
        IsDeletingCommand = false;
    }

    private void BoxWasClicked(object sender, object eventArgs)
    {
        if (sender is not DataPrepDescriptiveCollapsibleGroupBoxWPF)
        {
            return;
        }

        if (eventArgs is not DataPrepUICommandInfo uiCommandInfo)
        {
            return;
        }

        // A click on the box that is already selected is ignored, which avoids a second selection
        // pass through the controller.
        if (uiCommandInfo.IsSelected)
        {
            return;
        }

        SelectCommand(uiCommandInfo);
    }

    private void CollapseButtonWasClicked(object sender, object eventArgs)
    {
        if (sender is not DataPrepDescriptiveCollapsibleGroupBoxWPF)
        {
            return;
        }

        if (eventArgs is not DataPrepUICommandInfo uiCommandInfo)
        {
            return;
        }

        // Looks the item up by its own CommandIndex, so CommandIndex must match its position in
        // UiCommandInfos; for example, index 2 flips the item at position 2. An index outside the
        // collection throws.
        UiCommandInfos[uiCommandInfo.CommandIndex].IsCollapsed = !UiCommandInfos[uiCommandInfo.CommandIndex].IsCollapsed;
    }
    #endregion

    private void ConfigureTimer()
    {
        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(100)
        };
        // The timer ticks even before the panel loads, but those ticks do nothing until OnLoaded
        // attaches TimerTick.
        _timer.Start();
    }

    private void SetupToolbar()
    {
        ScriptPanelToolBarBuilder.BuildCommandPropertiesToolBar(selmerelToolbarControl);
    }

    private void SubscribeTimer()
    {
        _timer.Tick += TimerTick;
    }

    private void UnsubscribeTimer()
    {
        _timer.Tick -= TimerTick;
    }

    private void TimerTick(object sender, EventArgs eventArgs)
    {
        // Polls every 100 ms, re-evaluating which toolbar command links are enabled and then
        // redrawing the toolbar.
        IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbarControl.CommandLinks);
        selmerelToolbarControl.Refresh();
    }

    public void PerformAction(DataPrepTransaction dataPrepTransaction, bool shouldSwitchToScriptPanel)
    {
        var command = dataPrepTransaction.ActionType;
        var existingCommand = dataPrepTransaction.Current;
        var editedCommand = dataPrepTransaction.Before;

        // Only AddCommand does extra work here, bringing the properties panel forward; the other
        // action types go straight on to the sync below.
        switch (command)
        {
            case DataPrepActionType.AddCommand:
                ActivatePropertiesPanel();
                break;
            case DataPrepActionType.DeleteCommand:
                break;
            case DataPrepActionType.MoveUpOrDown:
                break;
        }

        SyncCommandControllerWithAuxInfo();

        // No preview for modifications, or while IsMoveUpOrDownProcessing is set by the move
        // logic.
        if (command != DataPrepActionType.ModifyCommand && !IsMoveUpOrDownProcessing)
        {
            DocumentWindowDataprep?.PerformAsyncScriptPreview(LogLevelType.Audit);
        }
    }

    private static void ActivatePropertiesPanel()
    {
        DockWindows.Activate("DataPrepProperties");
        DockWindows.Activate("SelmerelDeployedAgent", false);
    }

    private void SyncCommandControllerWithAuxInfo()
    {
        // The new controller is built from Controller even when that is null; the AuxController
        // setter then discards it if no dataprep document is selected.
        AuxController = new AtlCommandEditorController(Controller);
    }

    private void SelectCommand(DataPrepUICommandInfo uiCommandInfo)
    {
        // Stays true for the whole selection pass so that code reached from the controller can
        // tell it is a selection.
        IsSelectingCommand = true;

        Controller?.InitializeAndAddObservers();

        // Unless the panel is already observing undo, the document's undo observing is switched
        // off around the selection and switched back on afterwards.
        if (!IsObservingUndo)
        {
            DocumentWindowDataprep?.ToggleUndoObservingState(false);
        }

        Controller?.SelectCommand(uiCommandInfo, true);

        if (!IsObservingUndo)
        {
            DocumentWindowDataprep?.ToggleUndoObservingState(true);
        }

        Controller?.RemoveObserversFromDocument();
        IsSelectingCommand = false;
    }

    public void ToggleIsSelectingCommand(bool isSelectingCommand)
    {
        IsSelectingCommand = isSelectingCommand;
    }

    public void SwitchExpandCollapseRecipes(bool showExpand)
    {
        foreach (var uiCommandInfo in UiCommandInfos)
        {
            // Setting IsCollapsed to showExpand means that once every box is collapsed, the
            // toolbar shows its expand button, and the reverse.
            uiCommandInfo.IsCollapsed = showExpand;
        }

        ScriptPanelToolBarBuilder.SwitchCollapseOrExpandButton(selmerelToolbarControl, showExpand);
    }

    public void SwitchPreviewCancelButtonsHandler(bool showPreview)
    {
        // Runs directly on the UI thread; from any other thread, Invoke marshals the call and
        // blocks the caller until the toolbar has been updated.
        if (Dispatcher.CheckAccess())
        {
            SwitchPreviewOrCancelButton(showPreview);
            return;
        }

        Dispatcher.Invoke(() => SwitchPreviewOrCancelButton(showPreview));
    }

    public void SwitchPreviewOrCancelButton(bool showPreview)
    {
        // ShowExpand on the builder is set back to true every time the preview and cancel buttons
        // are swapped.
        ScriptPanelToolBarBuilder.ShowExpand = true;
        ScriptPanelToolBarBuilder.SwitchPreviewOrCancelButton(selmerelToolbarControl, showPreview);
    }

    public void UpdateUiCommandInfo()
    {
        if (Controller == null)
        {
            return;
        }
        // Replaces the whole collection through the model's setter, which raises PropertyChanged
        // so bindings rebind; assigning the same instance raises nothing.
        UiCommandInfos = Controller.UICommandList;
    }
    /// <summary>
    /// Clear works on the storage that RecipeList keeps through IContainItemStorage; it leaves
    /// UiCommandInfos unchanged.
    /// </summary>
    public void DisableRecipePanel()
    {
        ((IContainItemStorage)RecipeList).Clear();
    }
}
