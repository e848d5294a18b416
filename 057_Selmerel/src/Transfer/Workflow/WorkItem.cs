/*
 * Wraps one workflow action as a node of the run graph. It holds the items before and after it,
 * creates a task processor from the action and starts it. The processor's completion, termination
 * or unhandled exception is turned into one completed signal with final monitoring info. Each
 * preceding item reports its name and status through PrecedingItemCompleted, and once the number
 * of results equals the number of preceding items, NextItems releases the followers. Initialize
 * must run before OnStart, because OnStart subscribes to and starts the Processor that Initialize
 * sets. Reset clears the processor, the results, the completion flag and the verification messages
 * so the item can run again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

[DebuggerDisplay("{GetType().Name} {Name}")]
internal class WorkItem : Processor, INamed
{
    /// <summary>
    /// Cached monitoring info. The getter fills it lazily from the processor or with a fresh named
    /// instance, so Status never reads through null.
    /// </summary>
    private ITaskMonitoringInfo _taskMonitoringInfo;
    /// <summary>
    /// Holds 0 until the first read of CanSendCompletion and 1 after it; Reset puts it back to 0.
    /// </summary>
    private int _completionSent;
    /// <summary>
    /// Serializes UpdateMonitoringInfo so two threads can't interleave refreshing the processor's
    /// info and re-reading it.
    /// </summary>
    private readonly object _Locker = new object();

    /// <summary>
    /// Keyed by preceding item name. TryAdd ignores a second report under a name already present,
    /// so a duplicate report does not count twice toward AllPrecedingActionsCompleted.
    /// </summary>
    protected readonly ConcurrentDictionary<string, JobStatus> PrecedingActionResults = new();

    /// <summary>
    /// NextItems reads this array, which starts empty and is kept apart from FollowingSuccessItems
    /// and FollowingErrorItems, so NextItems yields nothing until it is assigned.
    /// </summary>
    public WorkItem[] AllFollowingItems = Array.Empty<WorkItem>();
    public Guid Id { get; } = Guid.NewGuid();
    public WorkflowWorkItemList PrecedingItems { get; } = new WorkflowWorkItemList();

    public WorkflowWorkItemList FollowingSuccessItems { get; } = new WorkflowWorkItemList();

    public WorkflowWorkItemList FollowingErrorItems { get; } = new WorkflowWorkItemList();

    public VerificationMessageList VerificationErrors { get; } = new VerificationMessageList();

    public VerificationMessageList VerificationWarnings { get; } = new VerificationMessageList();


    public WorkItem(FlowDocumentContext context, FlowDocumentItemAction task, IMessageProcessor parent = null)
    {
        Action = task;
        Name = task.Name;
        DocumentContext = context;
        Parent = parent;
    }

    public IMessageProcessor Parent { get; set; }
    public bool SkipMapping { get; set; }
    public FlowDocumentContext DocumentContext { get; }
    protected ITaskProcessor Processor { get; set; }

    public virtual string MetaName => Action?.Name;

    public FlowDocumentItemAction Action { get; }

    /// <summary>
    /// Yields the success followers first, then the error followers, and is built anew on each
    /// enumeration.
    /// </summary>
    public IEnumerable<WorkItem> FollowingItems
    {
        get { return FollowingSuccessItems.Concat(FollowingErrorItems); }
    }

    internal Reachability Reachability { get; set; }

    public ITaskMonitoringInfo TaskMonitoringInfo
    {
        get
        {
            // Before Initialize, Processor is null and the getter makes a new info named after the
            // item. Once a processor exists, the getter takes the processor's own info, so the
            // item and processor share one object.
            if (_taskMonitoringInfo is null)
            {
                var info = Processor?.TaskMonitoringInfo ?? new TaskMonitoringInfo()
                {
                    Name = Name
                };
                _taskMonitoringInfo = info;
            }
            return _taskMonitoringInfo;
        }
        internal set => _taskMonitoringInfo = value;
    }

    public WorkflowLoopOptions LoopOptions { get; set; }

    public JobStatus Status
    {
        // Status lives on the monitoring info, so replacing TaskMonitoringInfo, as ProcessSkipped
        // and Reset do, also replaces Status.
        get => TaskMonitoringInfo.Status;
        set => TaskMonitoringInfo.Status = value;
    }

    /// <summary>
    /// Reading this property has a side effect. The first read on any thread swaps in 1 and returns
    /// true, and every later read returns false until Reset. A read made only for logging or
    /// inspection therefore uses up the single true.
    /// </summary>
    public bool CanSendCompletion => Interlocked.Exchange(ref _completionSent, 1) == 0;

    public WorkItemState PriorState { get; set; }

    /// <summary>
    /// Compares counts, not names. With preceding items A and B, results for both give 2 == 2 and
    /// the item counts as complete; a result for A alone gives 1 != 2.
    /// </summary>
    protected bool AllPrecedingActionsCompleted => PrecedingActionResults.Count == PrecedingItems.Count;

    public IEnumerable<WorkItem> ReadyToStartSuccessItems => FollowingSuccessItems
        .Where(item => item.IsReadyToStart);

    public IEnumerable<WorkItem> ReadyToStartErrorItems => FollowingErrorItems
        .Where(item => item.IsReadyToStart);


    /// <summary>
    /// Until every preceding item has reported, no followers are offered, so a join does not
    /// release its followers early.
    /// </summary>
    protected virtual IEnumerable<WorkItem> NextItems => AllPrecedingActionsCompleted
        ? AllFollowingItems
        : Array.Empty<WorkItem>();

    /// <summary>
    /// Requires every predecessor to have reported and a status of Unknown, Ready or Skipped. Any
    /// other status, such as one already completed or failed, keeps the item from being started
    /// again.
    /// </summary>
    protected virtual bool IsReadyToStart => AllPrecedingActionsCompleted &&
                                             Status is JobStatus.Unknown or
                                                 JobStatus.Ready or
                                                 JobStatus.Skipped;


    public void SetJobStatus(JobStatus status)
    {
        // Only processors that implement IJobRunner take the status; for any other processor the
        // call does nothing.
        if (Processor is IJobRunner jobRunner)
        {
            jobRunner.SetJobStatus(status);
        }
    }

    /// <summary>
    /// Records a skipped result and raises completion without taking the processor's monitoring
    /// info, so the Skipped status is kept and following tasks are still notified.
    /// </summary>
    public void ProcessSkipped()
    {
        TaskMonitoringInfo = new TaskMonitoringInfo()
        {
            Name = Name,
            Status = JobStatus.Skipped
        };

        RaiseCompleted();
    }


    /// <summary>
    /// Builds the runtime context through the engine, then creates the processor before the
    /// monitoring info, since CreateMonitoringInfo reads Processor.
    /// </summary>
    public virtual void Initialize(WorkflowEngine engine)
    {
        var context = engine.CreateContext(this);

        Processor = Action.CreateTaskProcessor(context);
        CreateMonitoringInfo(context);
    }

    /// <summary>
    /// Works like the engine overload but with a context the caller supplies. It is not virtual, so
    /// subclass overrides of the engine overload do not run through it.
    /// </summary>
    public void Initialize(WorkflowRuntimeContext context)
    {
        Processor = Action.CreateTaskProcessor(context);
        CreateMonitoringInfo(context);
    }

    protected virtual void CreateMonitoringInfo(WorkflowRuntimeContext context)
    {
        // Takes the processor's own info when there is one, so later changes the processor makes
        // show through this item. Otherwise a fresh info carries the context's trace writer.
        TaskMonitoringInfo = Processor?.TaskMonitoringInfo ?? new TaskMonitoringInfo()
        {
            Name = this.Name,
            TraceWriter = context.TraceWriter
        };
    }

    public virtual void UpdateMonitoringInfo()
    {
        if (Processor is not null)
        {
            lock (_Locker)
            {
                // Refreshes the processor's info first and then re-reads the reference, since the
                // processor may now hold a different object. The item's name is forced onto it
                // afterwards.
                Processor.UpdateMonitoringInfo(false);
                TaskMonitoringInfo = Processor.TaskMonitoringInfo;
                TaskMonitoringInfo.Name = Name;
            }
        }
    }

    /// <summary>
    /// Handlers are attached before Initialize and Start, so no event raised early is lost; Start
    /// runs on the thread pool so the caller is not blocked, and a start that throws ends the item
    /// in error as an unhandled exception of the processor does.
    /// </summary>
    protected override void OnStart()
    {
        Processor.Completed += Process_ProcessCompleted;
        Processor.Terminated += UpdateMonitoringInfoAndTerminate;
        Processor.UnhandledException += UpdateMonitoringInfoAndTerminate;

        Processor.Initialize();

        Task.Run(() =>
        {
            try { Processor.Start(); }
            catch (Exception ex) { UpdateMonitoringInfoAndTerminate(Processor, new UnhandledErrorEventArgs(new ErrorInfo(ex))); }
        });
    }

    protected void UpdateMonitoringInfoAndTerminate(object sender, UnhandledErrorEventArgs e)
    {
        // Casts the sender, so the event must come from an ITaskProcessor. A null sender passes
        // through the null-conditional chain, and SetProcessErrorInfo then builds a new info.
        var process = (ITaskProcessor)sender;

        // The status is captured here, before SetProcessErrorInfo overwrites it with
        // TerminatedDueToError; read afterwards, it would never show a running state.
        var wasRunning = process?.TaskMonitoringInfo?.Status.IsRunning() == true;

        var info = SetProcessErrorInfo(process, e.ErrorInfo);

        // Only a processor that was still running is told to terminate; one that had already
        // stopped is left alone.
        if (wasRunning)
            process.Terminate();

        // The error info is assigned before RaiseCompleted so listeners read the error status and
        // details.
        TaskMonitoringInfo = info;

        RaiseCompleted();
    }

    private ITaskMonitoringInfo SetProcessErrorInfo(ITaskProcessor process, ErrorInfo errorInfo)
    {
        // Changes the processor's own info when there is one, so the processor and the item see
        // the same error state.
        var info = process?.TaskMonitoringInfo ?? new TaskMonitoringInfo();

        info.Name = Action.Name;
        info.ErrorInfo = errorInfo;
        // Missing times, which hold DateTime.MinValue, are filled with the current UTC time and
        // recorded times are kept. A processor that failed before it started therefore ends with
        // start and end times close together.
        info.StartTime = info.StartTime == DateTime.MinValue ? DateTime.UtcNow : info.StartTime;
        info.EndTime = info.EndTime == DateTime.MinValue ? DateTime.UtcNow : info.EndTime;
        info.Status = JobStatus.TerminatedDueToError;
        return info;
    }

    private void Process_ProcessCompleted(object sender, EventArgs e)
    {
        // Pulls the processor's final monitoring info before raising completion, so listeners see
        // its end state.
        UpdateMonitoringInfo();
        RaiseCompleted();
    }


    protected override void OnTerminate()
    {
        // Processor is null before Initialize and after Reset, and terminating then does nothing.
        Processor?.Terminate();
    }

    protected override void OnClose()
    {
        // Closes the processor before the base class's close logic runs.
        Processor?.Close();
        base.OnClose();
    }

    public object CreateOutput(ITaskMonitoringInfo info)
    {
        // The cast throws if the action's item data does not implement IWorkflowItemData.
        var itemData = (IWorkflowItemData)Action.ItemData;

        // When saved prior state exists, the output comes from that state and info is ignored;
        // otherwise the item data builds the output from the monitoring info.
        if (PriorState is not null)
        {
            return PriorState.GetOutput(itemData);    
        }
        
        return itemData.CreateOutput(info);
    }

    public virtual void AddProcessorDiagnosticsInfo(WorkItemDiagnosticsInfo info)
    {
        // Sets 0 when there is no processor or no monitoring info.
        info.JobId = Processor?.TaskMonitoringInfo?.Id ?? 0;
    }

    public virtual void SaveProcessorState(WorkItemState state)
    {
        // Leaves the state's JobId untouched when the processor has no monitoring info.
        if (Processor?.TaskMonitoringInfo is not null)
        {
            state.JobId = Processor.TaskMonitoringInfo.Id;
        }
    }

    public void PrecedingItemCompleted(WorkItem priorItem)
    {
        // Records the predecessor's status at the moment of the call, so that status must already
        // be final.
        PrecedingActionResults.TryAdd(priorItem.Name, priorItem.Status);
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposes the processor first, then tells a loop parent so it can drop this instance.
            Processor?.Dispose();

            if (Parent is IWorkflowLoopProcessor loopProcessor)
            {
                loopProcessor.DisposeLoopInance(this);
            }
        }

        base.Dispose(disposing);
    }


    public virtual void NotifyFollowingTasks()
    {
        //--Notify actions waiting for this action to complete
        FollowingSuccessItems.ForEach(item => item.PrecedingItemCompleted(this));
        // Error followers are notified as well as success followers; which branch actually runs is
        // decided by whoever reads the results.
        FollowingErrorItems.ForEach(item => item.PrecedingItemCompleted(this));
    }

    public override void Reset()
    {
        base.Reset();
        
        // With the processor dropped, Initialize must run again before the next start, and Dispose
        // and OnTerminate skip the processor while it is null.
        Processor = null;
        PrecedingActionResults.Clear();
        // Lets CanSendCompletion return true once more.
        Interlocked.Exchange(ref _completionSent, 0);

        // The new info carries only the name, so Status goes back to whatever a new
        // TaskMonitoringInfo starts with.
        TaskMonitoringInfo = new TaskMonitoringInfo { Name = Name };
        VerificationErrors.Clear();
        VerificationWarnings.Clear();
        Reachability = Reachability.Unknown;
    }
}
