/*
 * Hosts a dataprep document in an IDE document window, tying together the ATL editor, the result
 * grid, the shared properties and scripts dock panels and a preview manager. The constructor sets
 * file-type properties and subscribes to editor, instance and IDE selection events. When this file
 * becomes the selected document, RefreshDocument checks project membership, reloads the panels and
 * starts a preview once. Each new document instance gets a command editor controller shared with
 * the query control and the document, whose undo manager drives undo and redo while navigation
 * mode is on. Closed unsubscribes and clears the controller references.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using QuaneniaSoftware.Text;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Persistence;
using Selmerel.Transfer;
using DataprepPersister = Selmerel.Transfer.DataprepPersister;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls.AtlEditor;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl;

/// <summary>
/// Interaction logic for DocumentWindowDataprepWPF.xaml
/// </summary>
public partial class DocumentWindowDataprepWPF : DocumentWindowPersistableBaseWPF, INeedSyntaxEditor, IAtlObserver, ISupportsUndoRedo, ISupportsCutCopyPaste, 
    ISupportsCopy, ISupportsFindReplace, ISupportsGoToLine, ISupportsOpenFromClipBoard, IProvidesDescriptor
{
    public DataPrepVisualizationBrowser VisualizationBrowser { get; private set; }
    private UndoManager UndoManager { get; set; }
    
    public readonly AtlCommandControlBaseDecorator ControlBaseDecorator = new AtlCommandControlBaseDecorator(new AtlNullCommand());

    private DataPrepPropertiesControlWPF PropertiesControl => DataPrepMainPanel.PropertiesControl;

    public DataPrepScriptsPanelWPF ScriptPanel => DataPrepMainPanel.ScriptsPanel;
    
    /// <summary>
    /// Every dataprep window resolves the same named dock window, so its contents must be refreshed
    /// whenever this document becomes selected.
    /// </summary>
    public DataPrepMainPanelWPF DataPrepMainPanel => (DataPrepMainPanelWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPrepProperties");

    /// <summary>
    /// Indicates whether a change of the selected document is currently being processed by this window.
    /// </summary>
    public bool IsProcessingSelectedDocumentChanged { get; private set; }

    public AtlPreviewManager PreviewManager { get; private set; }
    
    public bool ShouldRunPreview { get; set; } = true;

    public AtlResultGridControlWPF AtlResultGridControl => ExecutionControl.AtlResultGridControl;

    private bool? _isDocumentPartOfProject;
    /// <summary>
    /// The project lookup is cached and reset to null on each selection change and refresh, so a
    /// file removed from the project is noticed; with no project controller the result is false.
    /// </summary>
    public bool IsDocumentPartOfProject => _isDocumentPartOfProject ??= JaldaLinContext.ProjectController?.FileExists(FilePath) ?? false;

    public DataprepDocument Dataprep
    {
        get => (DataprepDocument)CurrentInstance;
        private set => CurrentInstance = value;
    }

    public bool HasPreviewBeenRun { get; set; }

    public bool CanOpenFromClipBoard
    {
        get { return false; }
    }

    public Selmerel.WindowsControls.Sql_Editor.EditorBaseWPF Editor
    {
        get { return AtlControl.Editor; }
    }

    public AtlEditorWPF AtlEditor
    {
        get { return (AtlEditorWPF)Editor; }
    }

    public AtlQueryControlWPF AtlControl => ExecutionControl.AtlQueryControl;

    public AtlResultsControlWPF AtlResult => AtlResultGridControl.atlResultControl;

    public AtlEditorManagerWPF AtlEditorManager
    {
        get { return (AtlEditorManagerWPF)Editor.EditorManager; }
    }

    private AtlCommandEditorController _AtlCommandEditorController;
    public AtlCommandEditorController AtlCommandEditorController
    {
        // The getter can still return null: the build returns early with no project, archive or
        // document, and the next read tries again.
        get
        {
            if (_AtlCommandEditorController == null)
            {
                BuildAndAssignEditorController();
            }

            return _AtlCommandEditorController;
        }
        private set { _AtlCommandEditorController = value; }
    }

    private AtlCommandEditorController _AuxAtlCommandEditorController;
    public AtlCommandEditorController AuxAtlCommandEditorController
    {
        get
        {
            // Built lazily but never handed to the inner controls; the setter ignores null, so
            // once built it cannot be cleared through this property.
            return _AuxAtlCommandEditorController ?? (_AuxAtlCommandEditorController = BuildAtlCommandEditor());
        }
        set
        {
            if (value == null)
            {
                return;
            }

            _AuxAtlCommandEditorController = value;
        }
    }
    
    public bool CanUndo => CanDocumentWindowUndo();

    public bool CanRedo => CanDocumentWindowRedo();

    public bool CanCut => false;

    public bool CanCopy => false;

    public bool CanDelete => false;

    public bool CanPaste => false;

    #region Initiliazer

    public DocumentWindowDataprepWPF(IDocumentWindow holder)
        : base(holder)
    {
        // InitializeComponent must run first, because the event wiring reaches AtlEditor through
        // controls created from the XAML.
        InitializeComponent();
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        SetProperties();
        SetEventsToControls();
    }

    private void SetEventsToControls()
    {
        CurrentInstanceChanged += OnCurrentInstanceChanged;
        AtlEditor.NavigationModePostSwitch += OnNavigationModePostSwitch;
        AtlEditor.NavigationModePreSwitch += OnNavigationModePreSwitch;
        AtlEditor.ControllerWasNotProperlyInstantiated += OnControllerWasNotProperlyInstantiated;
        AtlEditorManager.AtlEditorTextChanged += OnAtlEditorTextChanged;
        AtlEditor.ControllerWasNotProperlyInstantiated += OnControllerWasNotProperlyInstantiated;
        // This subscription to the IDE-wide event is removed in Closed; otherwise a closed window
        // would keep reacting to selection changes.
        IdeManager.Instance.SelectedDocumentChanged += OnSelectedDocumentChanged;
    }

    private void OnNavigationModePreSwitch(object sender, bool navigationMode)
    {
        PropertiesControl?.NavigationWillBeAltered(navigationMode);
    }

    private void OnSelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
    {
        // Selecting any non-dataprep document hides the shared panels; another dataprep window's
        // file is left to that window.
        if (IdeManager.Instance.SelectedDocument is not DocumentWindowDataprepWPF dataprepDocument)
        {
            ShowPanels(false);
            return;
        }
        
        if ((dataprepDocument?.FileName ?? string.Empty) != FileName) return;

        // Guards against selection events raised while RefreshDocument is itself activating
        // panels.
        if (IsProcessingSelectedDocumentChanged) return;

        _isDocumentPartOfProject = null;

        RefreshDocument();
    }

    public void RefreshDocument()
    {
        // Outside the project, only the recipe panel is disabled and a message shown; the
        // processing flag is never set on this path.
        if (!IsDocumentPartOfProject)
        {
            ScriptPanel?.DisableRecipePanel();
            MessageBoxWPF.Show(Messages.ADataprepFileNotFound.Text, Messages.FileNotFound.Text);
            return;
        }

        IsProcessingSelectedDocumentChanged = true;

        // Any running grid preview is stopped before the panels reload for this document.
        AtlResultGridControl.StopGridPreview(false);

        ShowPanels(true);
        _isDocumentPartOfProject = null;

        // Reading the property may build the controller first; if that fails, observer setup is
        // skipped.
        AtlCommandEditorController?.InitializeAndAddObservers();

        // Both panels stay collapsed while the main panel reloads and are made visible again
        // afterwards.
        SuspendInnerControlLayouts();
        DataPrepMainPanel.RefreshMainPanel();
        ResumeInnerControlLayouts();

        SetScriptPanel();
        // A preview starts only on the first refresh that finds commands; an empty command list
        // shows the import prompt, and a missing controller matches neither branch.
        RunPreviewIfAlreadyNotRunningAndPrintAppropriateMessage();

        IsProcessingSelectedDocumentChanged = false;
    }

    private void OnControllerWasNotProperlyInstantiated(object sender, EventArgs eventArgs)
    {
        BuildAndAssignEditorController();
    }

    private void OnAtlEditorTextChanged(object sender, EventArgs e)
    {
        UpdateQuery();
    }

    private void OnNavigationModePostSwitch(object sender, bool navigationMode)
    {
        // Both undo histories are cleared on a mode switch, so neither mode can undo steps
        // recorded before the switch.
        UndoManager?.Clear();
        Editor.SyntaxEditor.Document.UndoHistory.Clear();
    }

    private void OnCurrentInstanceChanged(object sender, EventArgs e)
    {
        // Each newly loaded document gets a fresh controller; if the build fails, the previous one
        // stays assigned.
        BuildAndAssignEditorController();
        ShowPanels(true);
    }

    private void SetScriptPanel()
    {
        if (Dataprep == null) return;
        Dataprep.ScriptPanel = ScriptPanel;
    }

    private void SetProperties()
    {
        FileType = Selmerel.Localization.Localizable.DocDesc.Dataprep.DocWinStr;
        FileTypes = [Selmerel.Core.FileType.Atl];
        MruTag = "Dataprep";
        VisualizationBrowser = new DataPrepVisualizationBrowser();
        PreviewManager = new AtlPreviewManager(this);
    }

    private void SuspendInnerControlLayouts()
    {
        DataPrepMainPanel.Visibility = Visibility.Collapsed;
        if (ScriptPanel != null)
            ScriptPanel.Visibility = Visibility.Collapsed;
    }
    private void ResumeInnerControlLayouts()
    {
        if (ScriptPanel != null)
            ScriptPanel.Visibility = Visibility.Visible;
        DataPrepMainPanel.Visibility = Visibility.Visible;
    }

    private void ShowPanels(bool shouldShowPanels)
    {
        if (shouldShowPanels)
        {
            DockWindows.Activate("DataPrepProperties");
            // Showing activates the properties panel and another dock window, while hiding closes
            // the properties and visualization panels.
            DockWindows.Activate("SelmerelDeployedAgent", false);
            return;
        }

        DockWindows.Hide("DataPrepProperties");
        DockWindows.Hide("DataPrepVisualization");
    }

    public override void Closed()
    {
        // Clears the controller from the window, editor, query control and document so none of
        // them keeps a reference after closing.
        IdeManager.Instance.SelectedDocumentChanged -= OnSelectedDocumentChanged;
        AtlResultGridControl.Unsubscribe();
        AtlControl.Unsubscribe();
        AtlCommandEditorController = null;
        AtlEditor.CommandEditorController = null;
        AtlControl.CommandEditorController = null;

        if (Dataprep != null)
            Dataprep.AtlCommandEditorController = null;

        base.Closed();
    }

    public void BuildAndAssignEditorController()
    {
        AtlCommandEditorController atlcommandEditorController = BuildAtlCommandEditor();
        if (atlcommandEditorController is null)
        {
            return;
        }
        AssignControllerToInnerControls(atlcommandEditorController);
    }

    private void AssignControllerToInnerControls(AtlCommandEditorController editorController)
    {
        // Dataprep is non-null here because BuildAtlCommandEditor returns null without a document.
        AtlCommandEditorController = editorController;
        AtlControl.CommandEditorController = editorController;
        Dataprep.AtlCommandEditorController = editorController;
        // Taking the document's undo manager makes navigation-mode undo and redo act on that
        // document's history.
        UndoManager = Dataprep.UndoManager;
    }

    /// <summary>
    /// Used by UI control to deposit transaction in this document after certain actions like dataset added, removed, modified etc.
    /// </summary>
    public void DepositTransaction(AtlCommand atlCommand)
    {
        // With no controller the transaction is silently dropped.
        AtlCommandEditorController?.DepositTransaction(atlCommand, -1);
    }

    private void RunPreviewIfAlreadyNotRunningAndPrintAppropriateMessage()
    {
        // Example: on the first refresh with three commands a preview runs and the flag is set, so
        // later refreshes skip it; with zero commands the import prompt is printed instead.
        if (HasPreviewBeenRun is false && AtlCommandEditorController?.UICommandList?.Count > 0)
        {
            PerformAsyncScriptPreview();
            HasPreviewBeenRun = true;
        }
        else if (AtlCommandEditorController?.UICommandList?.Count <= 0)
        {
            AtlResultGridControl.PrintMessageOnMainGrid(
                Strings.ImportDatasetToGetStartedWithDataprep
            );
        }
    }
    
    
    public void PrintMessageOnMainGrid(string Message)
    {
        AtlResultGridControl.PrintMessageOnMainGrid(Message);
    }

    public void PerformAsyncScriptPreview(LogLevelType type = LogLevelType.PreviewReadSize)
    {
        if (!IsDocumentPartOfProject)
        {
            MessageBoxWPF.Show(Messages.ADataprepFileNotFound.Text, Messages.FileNotFound.Text);
            return;
        }
        
        // The grid preview is stopped and the button reset before the ShouldRunPreview check, so
        // turning previews off still stops a running one.
        AtlResultGridControl.StopGridPreview(false);
        ScriptPanel?.SwitchPreviewOrCancelButton(false);

        if (!ShouldRunPreview) return;
        
        // The preview runs on a thread-pool task that is not awaited, so this method returns
        // before the preview ends.
        Task.Run(() => PreviewManager?.RunPreview(type));
    }

    #endregion Initiliazer

    /// <summary>
    /// Creates new dataprep document in a new document window.
    /// </summary>
    public override void NewObject()
    {
        Dataprep = new DataprepDocument();
    }

    /// <summary>
    /// Creates persister to load dataprep document to document window.
    /// </summary>
    protected override IObjectPersister CreatePersister()
    {        
        return new DataprepPersister(null, false);
    }

    public bool CloseDataprepDocument()
    {
        // When the window may not close, nothing is closed and the controller is kept.
        if (!CanCloseWindow)
        {
            return false;
        }                

        // Dispatcher.Invoke runs the close synchronously on the UI thread, so the controller is
        // cleared only after the holder has closed.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => CloseHolder());
        }
        else
        {
            CloseHolder();
        }

        AtlCommandEditorController = null;
        return true;
    }

    public override bool Save()
    {
        var document = Dataprep;
        return base.Save();
    }

    private AtlCommandEditorController BuildAtlCommandEditor()
    {
        // A controller is built only when a project with an archive is open and a document is
        // loaded; linking it to the controls happens in AssignControllerToInnerControls.
        var archive = JaldaLinContext.ProjectController?.GetArchive();

        if (JaldaLinContext.ProjectController == null || archive == null)
        {
            return null;
        }
        if (Dataprep == null)
        {
            return null;
        }

        return new AtlCommandEditorController();
    }

    public void TypeCheckerUpdated()
    {
        PreviewManager?.RunAutoPreviewIfNecessary();
    }

    public override void Initializing()
    {
        base.Initializing();

        // The project check here uses FileName, whereas IsDocumentPartOfProject uses FilePath.
        AtlResult.IsProjectOpen = JaldaLinContext.ProjectController?.FileExists(FileName) ?? false;
    }

    public override void Closing()
    {
        base.Closing();
    }

    private void UpdateQuery()
    {
        if (Dataprep is null)
        {
            return;
        }

        // Each editor text change copies the whole current snapshot into the document's Query.
        Dataprep.Query = Editor.Document.CurrentSnapshot.Text;
    }
    
    private bool CanDocumentWindowUndo()
    {
        // With navigation off the editor's text history decides; with it on, the document's undo
        // manager does, and a missing manager gives false.
        return AtlEditor.IsNavigationOn == false ? Editor.CanUndo : UndoManager?.CanUndo ?? false;
    }

    private bool CanDocumentWindowRedo()
    {
        return AtlEditor.IsNavigationOn == false ? Editor.CanRedo : UndoManager?.CanRedo ?? false;
    }

    public void ToggleUndoObservingState(bool shouldUndoObserve)
    {
        UndoManager?.ToggleObservingState(shouldUndoObserve);
    }

    public void Undo(int commandCount = 1)
    {
        if (AtlEditor.IsNavigationOn is true)
        {
            UndoManager?.Undo(commandCount);
            return;
        }

        Editor.Undo();
    }

    public void Redo(int commandCount = 1)
    {
        if (AtlEditor.IsNavigationOn is true)
        {
            UndoManager?.Redo(commandCount);
            return;
        }

        Editor.Redo();
    }

    public void Cut()
    {
        Editor.Cut();
    }
    public void Copy()
    {
        Editor.Copy();
    }
    public void Paste()
    {
        Editor.Paste();
    }

    public void SelectAll()
    {
        Editor.SelectAll();
    }

    public void Delete()
    {
        Editor.DeleteSelected();
    }

    public void FindReplace()
    {
        Editor.Replace();
    }

    public void GoToLine(int a = default)
    {
        // Uses the line count of the selected document's editor as the target, which places the
        // caret on its last line; the cast requires the selected document to be a dataprep window.
        int ScriptLength = ((DocumentWindowDataprepWPF)IdeManager.Instance.SelectedDocument).AtlEditor.Lines.Length;
        Editor.GoToLine(ScriptLength);
    }

    protected override void AttachCommonCommands()
    {
        base.AttachCommonCommands();
        AttachCommand("Wizard.RunSetting", "QueryEditor.ExecuteAtl");
    }

    public IDescriptor GetDescriptor()
    {
        // Each call creates a new descriptor around this window.
        return new DataprepDocumentWindowDescriptor(this);
    }

    public AiDataPrepWindowInfo GetDataPrepWindowInfo()
    {
        // The cast relies on GetDescriptor returning a DataprepDocumentWindowDescriptor.
        return ((DataprepDocumentWindowDescriptor)GetDescriptor()).GetAiDataPrepWindowInfo();
    }
        
}
