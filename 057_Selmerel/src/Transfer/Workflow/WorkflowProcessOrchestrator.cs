/*
 * Controls the order in which workflow items start. OnStart starts the chain's starting items.
 * Each TaskCompleted message then sends the finished item on to its error or success successors.
 * StartItem marks an item skipped, runs a control-flow item inline, or asks the message pump to
 * start a task. Skipped and control-flow items announce completion at once, and that completion
 * loops back into TaskCompleted. Completion handling runs under Engine.EngineLocker, and after a
 * WorkflowTerminating message sets IsTerminating, no further items start.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowProcessOrchestrator : WorkflowHelperBase
{
	public WorkflowProcessOrchestrator(WorkflowEngine context, WorkflowRuntimeTaskManager taskManager) : base(context)
    {
    }

    protected override void OnStart()
    {
        // TakeWhile stops starting further items as soon as cancellation is requested partway
        // through the list.
        foreach (var item in WorkflowChain.StartingItems.TakeWhile(_ => !Engine.CancellationTokenSource.IsCancellationRequested))
        {
            StartItem(item);
        }
    }

    private void RunSubsequentTasks(WorkItem item)
    {
        // A user abort ends the whole workflow at once; no successor runs.
        if (item.Status == JobStatus.AbortedByUser)
        {
            MessagePump.UserAbortedWorkflow();
            RaiseCompleted();

			return; 
        }
		
		// A terminated item with no error branch ends the workflow and keeps the item's error.
		// Otherwise only the error successors that are ready are started.
		if (item.Status.HasTerminated())
        {
            if (item.FollowingErrorItems.Count == 0)
            {
                ErrorInfo = item.TaskMonitoringInfo.ErrorInfo;
                RaiseCompleted();

                return;
            }

            foreach (var task in item.ReadyToStartErrorItems)
            {
                StartItem(task);
            }

            return;
        }

        // The ready successors are copied into an array before any of them is started.
        var items = item.ReadyToStartSuccessItems.ToArray();
        StartItems(items);
    }

    private void StartItems(IEnumerable<WorkItem> items)
    {
        foreach (var task in items)
        {
            StartItem(task);
        }
    }

    /// <summary>
    /// Nothing starts once termination has begun. Skipped and control-flow items never reach the
    /// task manager.
    /// </summary>
    private void StartItem(WorkItem item)
    {
        if (IsTerminating)
        {
            return;
        }

        if (Engine.TaskWorkers.ShouldSkipTask(item))
        {
            item.Status = JobStatus.Skipped;
            Engine.AnnounceTaskCompletion(item, null);

            return;
        }

        if (item is WorkItemControlFlow cf)
        {
            cf.Process();
            Engine.AnnounceTaskCompletion(item, null);

            return;
        }

        Engine.MessagePump.StartTask(item);
    }

    private void TaskCompleted(WorkItem item, ErrorInfo? errorInfo)
    {
        // An item with a Parent belongs to a loop, and its completion is left to that loop.
        bool IsALoopItem() => item.Parent is not null;

        lock (Engine.EngineLocker)
        {
            // Following tasks are notified before the early return for loop items, so loops still
            // unblock their successors.
            item.NotifyFollowingTasks();

            if (IsALoopItem())
            {
                return;
            }

            // An item that has not reached a run status gets a final status chosen by errorInfo:
            // null gives Completed, anything else gives TerminatedDueToError.
            if (!item.Status.HasRun())
            {
                item.TaskMonitoringInfo.Status = item.TaskMonitoringInfo.Status = errorInfo is null ? JobStatus.Completed : JobStatus.TerminatedDueToError;
                item.TaskMonitoringInfo.ErrorInfo = item.TaskMonitoringInfo.ErrorInfo = errorInfo;
            }

            switch (item.Status)
            {
                case JobStatus.TerminatedDueToError or JobStatus.PendingError:
                    TraceWriter.WriteActionTrace(TraceEvent.Errored, item.Name, $"Task {item.Name} has terminated with error.", item.TaskMonitoringInfo.ErrorInfo?.Message ?? "none");

                    // When there is no error branch, the error is copied to the workflow's
                    // monitoring info and the workflow completes.
                    if (item.FollowingErrorItems.Count == 0)
                    {
                        MonitoringInfo.ErrorInfo = item.TaskMonitoringInfo.ErrorInfo;
                        RaiseCompleted();

                        break;
                    }

                    RunSubsequentTasks(item);

                    break;

                default:
                    if (IsTerminating)
                    {
                        break;
                    }

                    // Items that have not finished, and are neither control flow nor skipped,
                    // trigger nothing here.
                    if ((item is WorkItemControlFlow || 
                         item.Status.HasRun() || 
						 item.Status == JobStatus.Skipped))
                    {
                        // Workers get TaskEnded (for example output mapping) before successors
                        // start, so successors see the item's output.
                        Engine.TaskEnded(item);
                        RunSubsequentTasks(item);
                    }

                    break;
            }
        }
    }

    public bool IsWorkflowCompleted()
    {
        return WorkflowChain.IsWorkflowCompleted();
    }

    public override void ProcessMessage(WorkflowMessage message)
    {
        var errorInfo = message.WorkItem != null ? message.ErrorInfo : Engine.MonitoringInfo.ErrorInfo;
        var version = message.WorkItem != null ? $"task {message.WorkItem.Name}" : Engine.Name;

        switch (message.MessageType)
        {
            case WorkflowMessageType.TaskCompleted:
                // A completion from a loop child is sent to its parent loop instead of being
                // handled here.
                if (message.WorkItem?.Parent is { } parent)
                {
                    parent.ProcessMessage(message);

                    break;
                }

                TaskCompleted(message.WorkItem, message.ErrorInfo);

                break;

            case WorkflowMessageType.WorkflowTerminating:
                IsTerminating = true;

                break;

            default:
                base.ProcessMessage(message);

                break;
        }
    }
}
