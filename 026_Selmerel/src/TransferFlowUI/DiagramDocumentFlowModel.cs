/*
 * Rebuilds a flow diagram from its FlowDocument and passes undo, redo and node search through to
 * the document. A refresh starts on the UI thread: it marks the control as loading, turns off
 * observation and opens a RefreshDiagram transaction. An empty document commits at once; otherwise
 * a worker task adds actions, then links, maps and relationships, in batches of 50 that the
 * dispatcher runs on the UI thread. Errors from single items are collected so the rest still load,
 * then raised together and shown in an error box, and the transaction is committed and observation
 * resumed on the UI thread in every case.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Diagram = Northwoods.GoXam.Diagram;

namespace Selmerel.TransferFlowUI;

internal class DiagramDocumentFlowModel : DiagramDocumentModelBase
{
    public bool AllowSingletonModeSwitching => FlowDocument.IsSingletonModeSwitchingAllowed;

    public bool IsSubflowInputChangeAllowed => FlowDocument.IsSubflowInputChangeAllowed;
    /// <summary>
    /// Makes overlapping refresh tasks run ProcessActions one at a time, so one clear-and-add pass
    /// finishes before another clears the diagram.
    /// </summary>
    private readonly object _lock = new object();

    public DiagramDocumentFlowModel(Northwoods.GoXam.Diagram diagram) : base(diagram)
    {
    }

    /// <summary>
    /// The component must be a DiagramControl, or the cast throws. The component is kept for later
    /// use as DiagramViewComponent.
    /// </summary>
    public DiagramDocumentFlowModel(IDiagramViewComponent diagramViewComponent) :
        this(((DiagramControl)diagramViewComponent).myDiagram)
    {
        DiagramViewComponent = diagramViewComponent;
    }

    protected bool IsViewUnavailable
    {
        get
        {
            // True when there is no default view, when the dispatcher is shutting down, or when
            // the control has no parent. A null DiagramControl also counts as unavailable through
            // the last test.
            return (DefaultView is null || DiagramControl?.Dispatcher?.HasShutdownStarted == true
                || DiagramControl?.Parent == null);
        }
    }

    public override void RefreshDiagram(bool needsLayoutRefresh = false)
    {
        // Off the UI thread, the refresh is run again on the UI thread and this call ends.
        if (!EnsureUIThread())
            return;

        InitializeRefresh();

        if (IsEmptyDocument())
        {
            CompleteEmptyRefresh();
            return;
        }

        // Rebuilding runs on a thread-pool task, so this method returns before the diagram is
        // filled.
        Task.Run(() => ProcessDiagramRefresh());
    }

    protected bool EnsureUIThread()
    {
        // Marshals back by calling RefreshDiagram with false, so the caller's needsLayoutRefresh
        // value is not carried over. The Invoke blocks until that call returns.
        if (!DiagramControl.Dispatcher.CheckAccess())
        {
            DiagramControl.Dispatcher.Invoke(() => RefreshDiagram(false));
            return false;
        }
        return true;
    }

    protected void InitializeRefresh()
    {
        DiagramControl.IsLoading = true;

        if (!DiagramControl.IsFullyLoaded)
            HideDiagram();

        // Observation stays off until CompleteRefresh or CompleteEmptyRefresh turns it back on.
        IsObserving = false;
        StartTransaction(nameof(RefreshDiagram));
    }

    protected bool IsEmptyDocument()
    {
        return FlowDocument == null || FlowDocument.Actions.Count == 0;
    }

    public void CompleteEmptyRefresh()
    {
        // The commit is queued rather than run now, while the flags and visibilities are reset
        // immediately.
        DiagramControl.Dispatcher.BeginInvoke(new Action(CommitRefreshTransaction));
        IsObserving = true;
        DiagramControl.IsLoading = false;
        DiagramControl.LoadingScreen.Visibility = Visibility.Hidden;
        DiagramControl.myDiagram.Visibility = Visibility.Visible;
        DiagramControl.HideLoadingScreen = true;
    }

    protected void ProcessDiagramRefresh()
    {
        try
        {
            var refreshErrors = new List<Exception>();

            // Actions are added first, so the nodes are in place before the links, maps and
            // relationships that follow.
            ProcessActions(refreshErrors);
            ProcessDiagramItems<FlowDocumentItemLink>(FlowDocument.Links, refreshErrors, AddToDiagram);
            ProcessDiagramItems<FlowDocumentItemMap>(FlowDocument.Maps, refreshErrors, AddToDiagram);
            ProcessDiagramItems<FlowDocumentItemRelationship>(FlowDocument.Relationships, refreshErrors, AddToDiagram);

            ThrowIfErrors(refreshErrors);
        }
        catch (ObjectDisposedException)
        {
            return;
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
        finally
        {
            CompleteRefresh();
        }
    }

    private void ProcessActions(List<Exception> refreshErrors)
    {
        lock (_lock)
        {
            // Clear runs synchronously at Send priority before any node of this pass is added.
            DiagramControl.Dispatcher.Invoke(() => Clear(), DispatcherPriority.Send);

            // Filtering and SetupNode run lazily: ToList below runs them on this worker thread
            // before any batch reaches the UI. For example, 120 matching actions make batches of
            // 50, 50 and 20, which means three Invoke calls.
            var actions = FlowDocument.Actions.Where(item => ContainedInSubjectArea(item))
                .Select(action => new { Action = action, Node = SetupNode(action) })
                .Chunk(50);

            foreach (var batch in actions.ToList())
            {
                DiagramControl.Dispatcher.Invoke(() =>
                {
                    foreach (var item in batch)
                    {
                        try
                        {
                            // The first action with a given name wins and later duplicates are
                            // skipped. A failing add is recorded without stopping the rest of the
                            // batch.
                            if (!NodeDictionary.ContainsKey(item.Action.Name))
                            {
                                NodeDictionary[item.Action.Name] = item.Node;
                                AddNode(item.Node);
                            }
                        }
                        catch (Exception ex)
                        {
                            refreshErrors.Add(ex);
                        }
                    }
                }, DispatcherPriority.Background);

                // Each Invoke waits until its batch is done; the short sleep gives up the worker
                // thread before the next batch is queued.
                Thread.Sleep(1);
            }
        }
    }

    private void ProcessDiagramItems<T>(IEnumerable<T> items, List<Exception> refreshErrors, Action<T> addAction)
    {
        // Uses the same batching as for actions, but without the lock or the duplicate check.
        foreach (var batch in items.Chunk(50))
        {
            DiagramControl.Dispatcher.Invoke(() =>
            {
                foreach (var item in batch)
                {
                    try
                    {
                        addAction(item);
                    }
                    catch (Exception ex)
                    {
                        refreshErrors.Add(ex);
                    }
                }
            }, DispatcherPriority.Background);

            Thread.Sleep(1);
        }
    }

    private void ThrowIfErrors(List<Exception> refreshErrors)
    {
        if (refreshErrors.Count > 0)
        {
            // A single error is rethrown as it is; two or more are wrapped in an
            // AggregateException.
            if (refreshErrors.Count > 1)
                throw new AggregateException(refreshErrors);
            throw refreshErrors[0];
        }
    }

    private void ShowError(Exception ex)
    {
        // Does nothing when DiagramControl is null; otherwise the error box is shown on the UI
        // thread.
        DiagramControl?.Dispatcher.Invoke(() =>
        {
            Selmerel.WindowsControls.InfoBoxWPF.ShowError(DiagramControl, ex);
        });
    }

    private void CompleteRefresh()
    {
        // Every batch Invoke has already returned, so the commit runs after the rebuild. Only
        // HideLoadingScreen is set here, not IsLoading or the visibilities.
        DiagramControl?.Dispatcher.BeginInvoke(new Action(() =>
        {
            CommitTransaction("RefreshDiagram");
            DiagramControl.HideLoadingScreen = true;
            IsObserving = true;
        }));
    }

    void MyDiagramOnInitialLayoutCompleted(object sender, DiagramEventArgs e)
    {
        // Unsubscribes before refreshing, so the handler runs once for each subscription.
        DiagramControl.myDiagram.InitialLayoutCompleted -= MyDiagramOnInitialLayoutCompleted;
        RefreshDiagram();
    }

    public void AddToDiagram(FlowDocumentItemMap itemLink)
    {
        if (IsViewUnavailable)
            return;
        PerformAddMapToDiagram(itemLink);
    }

    public virtual void AddToDiagram(FlowDocumentItemRelationship itemLink)
    {
        if (IsViewUnavailable)
            return;

        // A call from a worker thread is marshalled to the UI thread; the map overload above has
        // no such check.
        if (!DiagramControl.Dispatcher.CheckAccess())
        {
            DiagramControl.Dispatcher.Invoke(new Action<FlowDocumentItemRelationship>(PerformAddRelationshipToDiagram), itemLink);
            return;
        }

        PerformAddRelationshipToDiagram(itemLink);
    }

    void PerformAddMapToDiagram(FlowDocumentItemMap itemLink)
    {
        AddMap(itemLink);
    }

    void PerformAddRelationshipToDiagram(FlowDocumentItemRelationship itemLink)
    {
    }

    public void AddToDiagram(IFlowDocumentLink itemLink)
    {
        if (!DiagramControl.Dispatcher.CheckAccess())
        {
            DiagramControl.Dispatcher.Invoke((LoadLink)PerformAddLinkToDiagram, itemLink);
            return;
        }

        PerformAddLinkToDiagram(itemLink);
    }

    void PerformAddLinkToDiagram(IFlowDocumentLink itemLink)
    {
        // Only FlowDocumentItemLink instances are added, and other link kinds are ignored.
        if (itemLink is FlowDocumentItemLink fLink)
        {
            AddLink(fLink);
        }
    }

    protected virtual bool ContainedInSubjectArea(FlowDocumentItemAction item)
    {
        FlowDiagramView subjectArea = GetSubjectArea();
        // With no subject area, or one without a name, every action is included.
        return subjectArea?.Name == null || subjectArea.Contains(item.Name);
    }

    private NodeBounds GetCorrectNodeBounds(FlowDocumentItemAction item)
    {
        // Bounds saved for the item in the view named after DefaultView take precedence; otherwise
        // the item's own bounds are used.
        NodeBoundsInfo nodeBoundsInfo = (FlowDocument.Views.Contains(DefaultView.Name)
            ? (FlowDocument.Views[DefaultView.Name].Contains(item.Name)
                ? FlowDocument.Views[DefaultView.Name][item.Name].BoundsInfo
                : item.NodeBounds)
            : item.NodeBounds);
        return GetCorrectNodeBounds(nodeBoundsInfo);
    }

    private NodeBounds GetCorrectNodeBounds(NodeBoundsInfo nodeBoundsInfo)
    {
        // A null NormalBounds falls back to a fixed box placed at 0, 0.
        return nodeBoundsInfo.NormalBounds ?? new NodeBounds(0f, 0f, 40f, 150f);
    }

    public bool CanUndo()
    {
        // Returns false when there is no document or no undo manager. Undo and Redo below have no
        // such guard and expect both to exist.
        return FlowDocument?.UndoManager != null && FlowDocument.UndoManager.CanUndo;
    }

    public bool CanRedo()
    {
        return FlowDocument?.UndoManager != null && FlowDocument.UndoManager.CanRedo;
    }

    public void Undo(int commandCount)
    {
        FlowDocument.UndoManager.Undo(commandCount);
    }

    public void Redo(int commandCount)
    {
        FlowDocument.UndoManager.Redo(commandCount);
    }

    internal IEnumerable<BaseNodeData> SearchFlowNode(string actionName)
    {
        // Matches a case-insensitive substring through ToLower, so "read" finds "ReadCustomers"; a
        // null or empty name returns every task. The result is lazy and reflects Tasks at the time
        // it is enumerated.
        return Tasks.Where(task =>
            string.IsNullOrEmpty(actionName) || task.Item.Name.ToLower().Contains(actionName.ToLower()));
    }

    public void HideDiagram()
    {
        // Shows the loading screen over a hidden diagram; CompleteEmptyRefresh reverses all three
        // settings.
        DiagramControl.HideLoadingScreen = false;
        DiagramControl.LoadingScreen.Visibility = Visibility.Visible;
        DiagramControl.myDiagram.Visibility = Visibility.Hidden;
    }

    private void CommitRefreshTransaction()
    {
        CommitTransaction("RefreshDiagram");
    }

    private delegate void LoadAction(FlowDocumentItemAction item);

    private delegate void LoadLink(FlowDocumentItemLink link);

    private delegate void LoadMap(FlowDocumentItemMap map);
}
