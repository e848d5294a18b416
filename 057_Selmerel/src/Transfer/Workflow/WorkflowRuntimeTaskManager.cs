/*
 * Runs workflow tasks and tracks them while they are active. StartTask messages start items on the
 * thread pool, and each started item is recorded in ActiveItems under its name until its
 * TaskCompleted message removes and closes it. MonitorJobs polls the server for items that have a
 * server job id and announces completion for any that have finished. UpdateMonitoringInfo gathers
 * per-item snapshots into the engine's monitoring info and throttles how often this happens.
 * Termination and close wait until ActiveItems is empty.
 */
using System.Collections.Concurrent;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowRuntimeTaskManager : WorkflowHelperBase
{
	/// <summary>
	/// Number of polled jobs the server last reported as running. It is reset and recounted on
	/// every poll, using Interlocked.
	/// </summary>
	public int RunningJobsCount;

	/// <summary>
	/// Active items keyed by item name; the name key stops one item from being started twice.
	/// </summary>
	private readonly ConcurrentDictionary<string, WorkItem> ActiveItems = new();
	/// <summary>
	/// Latest copied monitoring snapshot for each item name, including items that have already
	/// finished.
	/// </summary>
	private readonly ConcurrentDictionary<string, TaskMonitoringInfo> MonitoringInfos = new();
	
	/// <summary>
	/// With MinValue, the first monitoring error is written to the event log at once.
	/// </summary>
	private DateTime LastEventWritten = DateTime.MinValue;
	/// <summary>
	/// Set to Now at construction, so the first server poll happens at least 100 ms later.
	/// </summary>
	private DateTime LastMonitored = DateTime.Now;
	private DateTime LastUpdated = DateTime.MinValue;
    
    public WorkflowRuntimeTaskManager(WorkflowEngine context) : base(context)
    {
		
    }

    private ITransferServerProxy Server => Host.Proxy;
    private WorkflowWorkers TaskWorkers => Engine.TaskWorkers;

    public bool IsIdle => ActiveItems.Count == 0;

    /// <summary>
    /// Runs on a thread-pool thread. The engine lock serializes it with completion handling.
    /// </summary>
    private void StartAction(WorkItem item)
    {
	    lock (Engine.EngineLocker)
	    {
		    try
		    {
				if (IsTerminating || Engine.CancellationTokenSource.IsCancellationRequested)
				{
					return;
				}
				
			    // A failed TryAdd means an item with this name is already active, so the request
			    // is ignored.
			    if (!ActiveItems.TryAdd(item.Name, item))
			    {
				    return;
			    }
			    
			    if (TaskWorkers.TaskStarting(item))
			    {
				    Start(item);
			    }
			    else
			    {
					// When a worker vetoes the start, the item is removed again. A recorded error
					// is thrown and then handled by HandleTaskStartFailure below; with no error,
					// completion is announced with a null error.
					TaskWorkers.TaskStartFailed(item);
					ActiveItems.TryRemove(item.Name, out _);
					
					if (item.TaskMonitoringInfo.ErrorInfo is not null)
					{
						throw item.TaskMonitoringInfo.ErrorInfo.BuildException();
					}

					Engine.AnnounceTaskCompletion(item, item.TaskMonitoringInfo.ErrorInfo);
			    }
		    }
		    catch (Exception e)
		    {
			    HandleTaskStartFailure(item, e);
		    }
	    }
    }        
        
    private void Start(WorkItem item)
    {
	    try
	    {
		    CreateContext(item);

		    item.TraceWriter = Engine.TraceWriter;                    
					
		    // Every way an item can end (completion, unhandled exception, termination) is routed
		    // into a TaskCompleted announcement.
		    item.Completed += (_, _) => Engine.AnnounceTaskCompletion(item, null);
		    item.UnhandledException += (_, args) => Engine.AnnounceTaskCompletion(item, args.ErrorInfo);
		    item.Terminated += (_, args) => Engine.AnnounceTaskCompletion(item, args.ErrorInfo);
					
		    item.Initialize(Engine);
		    item.Start();
		    
		    TaskWorkers.TaskStarted(item);
	    }
	    catch (Exception e)
	    {
		    HandleTaskStartFailure(item, e);
	    }
    }

    private void HandleTaskStartFailure(WorkItem item, Exception ex)
    {
	    // A failed start marks the item PendingError, traces it, forces a monitoring update and
	    // announces completion with the error, so the orchestrator can follow error branches.
	    item.Status = item.TaskMonitoringInfo.Status = JobStatus.PendingError;
	    item.ErrorInfo = item.TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
	    
	    TraceWriter.WriteActionTrace(TraceEvent.TaskInitializationFailure, item.Name, item.ErrorInfo);
	    MessagePump.UpdateMonitoringInfo(true);
	    
	    Engine.AnnounceTaskCompletion(item, new ErrorInfo(ex));
    }

    public override void ProcessMessage(WorkflowMessage message)
    {
	    switch (message.MessageType)
	    {
		    case WorkflowMessageType.StartTask:
			    // Starting is moved off the message-processing thread so that a slow start does
			    // not block other messages.
			    Task.Run(() => StartAction(message.WorkItem));
			    return;
		    case WorkflowMessageType.TaskCompleted:
			    ItemCompleted(message.WorkItem);
			    return;
	    }

	    base.ProcessMessage(message);
    }

    private void ItemCompleted(WorkItem item)
    {
	    // The final monitoring snapshot is taken before the item is disposed.
	    UpdateMonitoringInfo(item);
	    Engine.UpdateMonitoringInfo(true);
	    
	    item.Dispose();

	    // The item is closed only if this call was the one that removed it from ActiveItems.
	    if (!ActiveItems.TryRemove(item.Name, out var removedItem))
	    {
			return;
	    }
	    
	    removedItem.Close();
    }

    private WorkflowRuntimeContext CreateContext(WorkItem item)
    {
	    return new WorkflowRuntimeContext(Host, item, Instance, SharedResources)
	    {
		    ProcessId = MonitoringInfo.Id,
		    MonitoringInfo = MonitoringInfo,
		    SessionId = MonitoringInfo.SessionId,
		    Job = Engine.Job
	    };
    }
    
    protected override void OnTerminate()
    {
	    // Every active item is asked to terminate, then the method blocks until all of them have
	    // completed.
	    foreach (var item in ActiveItems.Values)
	    {
			item.Terminate();
	    }

	    WaitForItemsToComplete();

		base.OnTerminate();
    }

    private void WaitForItemsToComplete()
    {
	    // Checks every 100 ms, polling the server each time, until no item is active or the master
	    // cancellation token fires.
	    while (!ActiveItems.IsEmpty && !JaldaLinContext.MasterCancellationToken.IsCancellationRequested)
	    {
		    MonitorJobs();
		    Task.Delay(100).Wait();
	    }
    }

    public void MonitorJobs()
    {
	    try
	    {
		    // Calls that come less than 100 ms after the last poll do nothing.
		    if ((DateTime.Now - LastMonitored).TotalMilliseconds < 100)
		    {
			    return;
		    }

		    LastMonitored = DateTime.Now;

		    // Only items with a nonzero server job id are polled. ToDictionary throws if two items
		    // share an id, and that exception lands in the catch below.
		    var jobs = ActiveItems.Values
			    .Where(item => item.TaskMonitoringInfo.Id != 0)
			    .ToDictionary(item => item.TaskMonitoringInfo.Id);

		    if (jobs.Count == 0)
		    {
			    return;
		    }

		    var jobInfos = Server.GetJobInfosShort(jobs.Keys.ToArray());

		    if (jobInfos.Length == 0)
		    {
			    return;
		    }

		    lock (Engine.EngineLocker)
		    {
			    SetJobStatus(jobs, jobInfos.ToArray());
				LastMonitored = DateTime.Now;
			}
	    }
	    catch (Exception e)
	    {
		    // Errors are written to the event log at most once every five minutes; errors in
		    // between are dropped.
		    if ((DateTime.Now - LastEventWritten).TotalMinutes >= 5)
		    {
			    LastEventWritten = DateTime.Now;
			    Host.EventLogWriter?.Write(e);
		    }
	    }
    }

    private void SetJobStatus(Dictionary<long, WorkItem> jobs, IEnumerable<JobInfoShort> jobInfos)
    {
	    Interlocked.Exchange(ref RunningJobsCount, 0);

	    foreach (var jobInfo in jobInfos)
	    {
		    if (!jobs.TryGetValue(jobInfo.Id, out var item))
		    {
			    continue;
		    }

		    // The status is applied only to items that are still active, but a finished status is
		    // announced either way.
		    if (ActiveItems.ContainsKey(item.Name))
		    {
			    item.SetJobStatus(jobInfo.Status);
		    }

		    if (jobInfo.Status.HasRun())
		    {
			    Engine.AnnounceTaskCompletion(item, jobInfo.ErrorInfo);
		    }

		    if (jobInfo.Status.IsRunning())
		    {
			    Interlocked.Increment(ref RunningJobsCount);
		    }
	    }
    }

    protected override void OnClose()
    {
		WaitForItemsToComplete();	
		base.OnClose();
    }

	public void UpdateMonitoringInfo(WorkItem item)
	{
		item.UpdateMonitoringInfo();
		MonitoringInfos[item.Name] = new TaskMonitoringInfo(item.TaskMonitoringInfo);
	}

	/// <summary>
	/// Without force, calls that come within 250 ms of the last update return early, and the check
	/// and update run under the engine lock. A forced update skips both the throttle and the lock.
	/// </summary>
	public void UpdateMonitoringInfo(bool forceUpdate = false)
	{
		if (!forceUpdate)
		{
			lock (Engine.EngineLocker)
			{
				if ((DateTime.Now - LastUpdated).TotalMilliseconds < 250)
				{
					return;
				}
				
				ApplyUpdate();
			}
		}
		else
		{
			ApplyUpdate();
		}
	}

	private void ApplyUpdate()
	{
		// Snapshots of the active items are refreshed in parallel; MonitoringInfos is a
		// ConcurrentDictionary, so the parallel writes are allowed.
		Parallel.ForEach(ActiveItems.Values, UpdateMonitoringInfo);

		// TasksStarted is rebuilt from every stored snapshot, so items that have finished stay
		// listed.
		MonitoringInfo.TasksStarted.Clear();
		MonitoringInfo.TasksStarted.AddRange(MonitoringInfos.Values);

		var parameterProcessors = DataflowChain.AllItems
			.Where(i => i.Action.ItemData is DataflowItemDataParameter)
			.Where(p => p.Processor is ParameterProcessor);

		// For each dataflow parameter item that has a ParameterProcessor, the monitoring info's
		// input and output variables are overwritten. If there are several, the last one wins.
		foreach (var p in parameterProcessors)
		{
			var h = (JobMonitoringInfo) MonitoringInfo;

			var processor = (ParameterProcessor) p.Processor!;
			h.OutputVariables = processor.GetNameValues(ParameterDirection.Output)!;
			h.InputVariables = processor.GetNameValues(ParameterDirection.Input)!;
		}

		LastUpdated = DateTime.Now;
	}

	public void AddWorkItemsRunning(WorkflowEngineDiagnosticsInfo info)
	{
		var items = ActiveItems.Values.Select(item => item.CreateDiagnosticsInfo());

		foreach (var item in items)
		{
			info.ItemsStarted.Add(item);
		}
	}

	/// <summary>
	/// Runs the end single tasks of every dataflow item that is a context parameter or singleton
	/// action.
	/// </summary>
	internal void RunContextAndSingletonActions()
	{
		foreach (var item in DataflowChain.AllItems.Where(item => item.Action.IsContextParameterOrSingleton))
		{
			RunDanglingSingleProcessors(item.Name);
		}
	}

	internal void RunDanglingSingleProcessors(string name)
	{
		// Names that are not in the dataflow chain are ignored.
		if (!DataflowChain.AllItems.Contains(name))
		{
			return;
		}

		var dataflowChainItem = (DataflowChainItem)DataflowChain.AllItems[name];
		var dataflowTask      = new DataflowTask() { Instance = Instance, Processed = Instance };

		// Every end single task found from this item is processed against the same task, which
		// uses the shared document instance as both input and output.
		var endSingleTasks = dataflowChainItem.FindEndSingleTasks()
			.Select(following => (DataflowChainItem)DataflowChain.AllItems[following.Name]);

		foreach (var following in endSingleTasks)
		{
			following.Process(dataflowTask);
		}
	}
}
