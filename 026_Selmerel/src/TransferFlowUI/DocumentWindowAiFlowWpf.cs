/*
 * Document window for AI flow files that hosts an AiDiagramView, writes the view's diagram state
 * into the flow document before saving and restores it when the instance changes. The constructor
 * creates the view before building the toolbar, then subscribes to IDE document changes and, on a
 * managed server with a server list, to server and connectivity changes; Close removes the same
 * handlers. Starting a run clears the diagram document's running and error node lists, and server
 * events clear the running flag. GoToItem waits until the diagram has loaded and the file is
 * ready, then navigates on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Newtonsoft.Json;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI;

public class DocumentWindowAiFlowWpf : DocumentWindowDiagramWpf, ISupportsVerify, ISupportsCutCopyPaste, ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem
{
    private bool isRunning = false;

    public bool IsRunning
    {
        get { return this.isRunning; }
        set
        {
            // Lists are reset only on a change from not running to running; setting true again
            // while running keeps them.
            if (value && value != this.isRunning)
            {
                // Reset the running and error node lists when a run starts
                if (this.DiagramDocument is AiDiagramDocument diagramDocument)
                {
                    diagramDocument.RunningNodes = new List<string>();
                    diagramDocument.ErrorNodes = new List<string>();
                }
            }   
            this.isRunning = value;
        }
    }
    public DocumentWindowAiFlowWpf(IDocumentWindow holder) : base(holder)
    {
        // The view must exist before BuildToolbar, which receives DiagramView.
        InitializeDiagramControl();
        FileType = Localizable.DocDesc.AiFlow.DocWinStr;
        FileTypes = new[] { Core.FileType.Aif };
        MruTag = "AiFlow";
        BuildToolbar(DiagramView);
        IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
        if (JaldaLinContext.ProductType is ProductType.ManagedServer && JaldaLinContext.Client.Servers is not null)
        {
            JaldaLinContext.Client.Servers.CurrentServerChanged += Servers_CurrentServerChanged;
            JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += Servers_ServerConnectivityStateChanged;
        }
    }

    private void Servers_ServerConnectivityStateChanged(object sender, ServerConnectivityEventArgs e)
    {
        // Writes the field directly; since the setter only resets lists when a run starts,
        // clearing the flag has the same effect either way.
        this.isRunning = false;
    }

    private void Servers_CurrentServerChanged(object? sender, EventArgs e)
    {
        this.isRunning = false;
    }
    
    private void Instance_SelectedDocumentChanged(object? sender, DocumentWindowsEventArgs e)
    {
        AiDiagramView?.RefreshTestRunCommandsToMainToolbar();
    }
    
    /// <summary>
    /// The cast throws if the view's flow document is not an AiFlowDocument; with no view the
    /// result is null.
    /// </summary>
    public AiFlowDocument AiDocument => (AiFlowDocument)AiDiagramView?.FlowDocument!;
    public override IDiagramFlowDocument DiagramDocument => AiDiagramView?.DiagramDocument!;
    protected AiDiagramView AiDiagramView => DiagramView as AiDiagramView;

    private void InitializeDiagramControl()
    {
        DiagramView = new AiDiagramView();
    }

    protected override DiagramToolbarBuilder GetToolbarBuilder()
    {
        return new AiFlowToolbarBuilder();
    }

    protected override IObjectPersister CreatePersister()
    {
        return new AiFlowPersister();
    }

    public override bool Save()
    {
        // The view's diagram state is written into the flow document before the base save, so the
        // saved file carries it.
        var flowDocument = AiDiagramView?.AiDocument.FlowDocument;
        var diagramModel = new FlowDiagramPersister();
        diagramModel.Save(flowDocument, AiDiagramView);
        return base.Save();
    }

    public void RefreshInstance()
    {
        // Same view-to-document step as Save, without writing the file.
        var diagramModel = new FlowDiagramPersister();
        diagramModel.Save(AiDiagramView?.AiDocument?.FlowDocument, AiDiagramView);
    }
    
    public void GoToItem(string itemName)
    {
        var diagram = DiagramDocument as DiagramDocumentFlowModel;
        // While the diagram control is loading, the call is queued to run again after loading
        // instead of navigating now.
        if (diagram?.DiagramControl?.IsLoading == true)
        {
            diagram?.DiagramControl.AddActionToPostLoadQueue(() => { GoToItem(itemName); });
            return;
        }
        // The wait runs on a separate thread so the UI thread is not blocked for up to 30 seconds.
        var thread = new Thread(() => { GoToItemDelegate(itemName); });
        thread.Start();
    }
    
    private void GoToItemDelegate(string itemName)
    {
        try
        {
            // Waits up to 30 seconds for no file change in progress and a set file path; on
            // timeout, or when the application is terminating, navigation is dropped without a
            // message.
            var result = SpinWait.SpinUntil(() => !ChangingFile && FilePath is not null, new TimeSpan(0, 0, 0, 30));
            if (!result)
                return;

            if (JaldaLinContext.TerminationRequested)
                return;

            // Navigation and messages run on the UI thread; a false result shows the not-found
            // message with the item name, while a missing view shows nothing.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if(AiDiagramView?.GoToItem(itemName) == false)
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.P0NotFound.Text, itemName));
                }
            });
        }
        catch (Exception ex)
        {
            // Exceptions are shown to the user instead of ending the background thread silently.
            InfoBoxWPF.ShowError(ex);
        }
    }
    protected override void OnCurrentInstanceChanged()
    {
        try
        {
            // A current instance that is not an AiFlowDocument becomes null here.
            var aiFlowDocument = CurrentInstance as AiFlowDocument;
            if (AiDiagramView != null)
            {
                AiDiagramView.AiDocument.FlowDocument = aiFlowDocument;
            }
            // Order matters: the view gets the new document, its diagram is restored from it,
            // invalid maps are removed, and only then does the base class react; an exception
            // stops the remaining steps and is shown as an error.
            var diagramModel = new FlowDiagramPersister();
            diagramModel.Restore(aiFlowDocument, AiDiagramView);
            aiFlowDocument?.RemoveInvalidMaps();
            base.OnCurrentInstanceChanged();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    public AiFlowDocument AiFlowDocument => (AiFlowDocument)AiDiagramView?.AiDocument?.FlowDocument;

    public object VerifyObject
    {
        get
        {
            return GetPersister().CloneObject(this.AiFlowDocument);
        }
    }

    public override void NewObject()
    {
        this.CurrentInstance = AiFlowDocument;
    }

    protected override void AttachCommonCommands()
    {
        base.AttachCommonCommands();
        AttachCommand("Wizard.RunSetting", "AI.RunAiFlow");
    }

    public override void Close(TabbedMdiWindowCloseReason reason)
    {
        base.Close(reason);

        // Removal repeats the constructor's managed-server check, so only handlers that condition
        // allowed are detached.
        IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
        if (JaldaLinContext.ProductType is ProductType.ManagedServer && JaldaLinContext.Client.Servers is not null)
        {
            JaldaLinContext.Client.Servers.CurrentServerChanged -= Servers_CurrentServerChanged;
            JaldaLinContext.Client.Servers.ServerConnectivityStateChanged -= Servers_ServerConnectivityStateChanged;
        }
    }

    /// <summary>
    /// Explicit interface members forward to the base implementations without added behaviour.
    /// </summary>
    bool ISupportsCutCopyPaste.CanCut => CanCut;
    bool ISupportsCutCopyPaste.CanPaste => CanPaste;
    void ISupportsCutCopyPaste.Cut() => Cut();
    void ISupportsCutCopyPaste.SelectAll() => SelectAll();
    void ISupportsCutCopyPaste.Delete() => Delete();

    bool ISupportsCopy.CanCopy => CanCopy;
    void ISupportsCopy.Copy() => Copy();

    bool ISupportsUndoRedo.CanUndo => CanUndo;
    bool ISupportsUndoRedo.CanRedo => CanRedo;
    void ISupportsUndoRedo.Undo(int commandCount) => Undo(commandCount);
    void ISupportsUndoRedo.Redo(int commandCount) => Redo(commandCount);
}
