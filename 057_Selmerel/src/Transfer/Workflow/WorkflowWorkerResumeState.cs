using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Links the prior run's state to the work items, marks the items the run options leave out as
/// skipped, and writes resume info as each task moves on.
/// </summary>
class WorkflowWorkerResumeState : WorkflowWorker
{
    public WorkflowWorkerResumeState(WorkflowEngine context) : base(context)
    {
    }

    public override bool EngineStarting()
    {
        // Resume info goes first, because Skip reads PriorState to choose which followers to
        // notify.
        ApplyResumeInfo();
        ApplyRunOptions();
        return true;
    }

    private void ApplyRunOptions()
    {
        var runOptions = Engine.RunOptions;

        // Items flagged IsSkip are skipped on every run, whatever the run type, and this happens
        // before the early return below.
        WorkflowChain.AllItems.Values
            .Where(item => item.Action.IsSkip || item is WorkItemLoop { Action.IsSkip: true })
            .ForEach(Skip);

        void Skip(WorkItem item)
        {
            item.Status = JobStatus.Skipped;

            // A skipped item whose prior run failed hands off to its error followers; otherwise it
            // hands off to its success followers.
            if (IsStatusError(item))
            {
                item.FollowingErrorItems.ForEach(follower => follower.PrecedingItemCompleted(item));
            }
            else
            {
                item.FollowingSuccessItems.ForEach(follower => follower.PrecedingItemCompleted(item));
            }
        }

        bool IsStatusError(WorkItem item)
            => item.PriorState?.Status is JobStatus.TerminatedDueToError or JobStatus.ReadFailed or JobStatus.WriteFailed
                or JobStatus.ProductionVerificationError;

        if (runOptions == null
            || runOptions.RunType == WorkflowRunType.Normal)
        {
            return;
        }
        
        switch (runOptions.RunType)
        {
            // StartAtAction keeps only the named action and the items that depend on it, and skips
            // everything else.
            case WorkflowRunType.StartAtAction:
                var dependents = WorkflowChain.GetDependents(runOptions.ActionName, true);
                WorkflowChain.AllItems.Values
                    .Where(item => !dependents.ContainsKey(item.Name))
                    .ForEach(Skip);
                break;
            // RunUptoAction skips each item that GetDependents returns with false, and leaves the rest
            // to run.
            case WorkflowRunType.RunUptoAction:
                var upstreamItems = WorkflowChain.GetDependents(runOptions.ActionName, false);
                WorkflowChain.AllItems.Values
                    .Where(item => upstreamItems.ContainsKey(item.Name))
                    .ForEach(Skip);
                break;
            case WorkflowRunType.RunThisAction:
                WorkflowChain.AllItems.Values
                    .Where(item => item is WorkItemLoop loop
                        ? loop.Action?.Name != runOptions.ActionName
                        : item.Name != runOptions.ActionName)
                    .ForEach(Skip);
                break;
            case WorkflowRunType.Normal:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ApplyResumeInfo()
    {
        var priorWorkflowState = Engine.PriorState as WorkflowState;
        if (priorWorkflowState == null)
            return;

        foreach (WorkItemState info in priorWorkflowState.Actions)
        {
            // Every action saved in the prior state must still be in the chain; if one is gone the
            // resume stops instead of going on with a partial mapping.
            if (!WorkflowChain.AllItems.TryGetValue(info.Name, out var item))
            {
                throw new TransferException(string.Format(
                    Localizable.Messages.ActionP0WasNotFoundInWorkflow_WorkflowDocumentHasChanged_CannotResumeThisJob
                        .Text,
                    info.Name));
            }

            item.PriorState = info;
        }
    }

    public override bool ShouldSkipTask(WorkItem item)
    {
        if (item.Action.IsSkip)
        {
            SkipItem();
            return true;
        }

        if (item.PriorState == null)
            return false;

        if (item.PriorState.Status == JobStatus.Skipped)
        {
            SkipItem();
            return true;
        }

        // Actions that completed before return true without calling ProcessSkipped or writing a
        // trace.
        if (item.PriorState.Status == JobStatus.Completed)
            return true;

        // A loop that did not complete always runs again.
        if (item is WorkItemLoop)
            return false;

        // A prior job that was started but did not complete is skipped only when a later item
        // already has prior state, which means the run got past it.
        if (item.PriorState.JobId != 0
            && !IsJobCompleted(item.PriorState.JobId))
        {
            var skip = item.AllFollowingItems.Any(x => x.PriorState != null);
            if (skip)
            {
                WriteSkipTrace();
            }

            return skip;
        }

        // This is reached when there is no job id, so the action runs again, or when the prior job
        // is shown as completed, so it is skipped.
        return item.PriorState.JobId != 0;

        void WriteSkipTrace()
        {
            MonitoringInfo.TraceWriter.Write(new TraceItem(string.Format(Localizable.Strings.ActionP0Skipped, item.Name)));
        }

        void SkipItem()
        {
            WriteSkipTrace();
            item.ProcessSkipped();
        }

        bool IsJobCompleted(long jobId) =>
            new JobInfoPersister(Engine.Host).GetJobStatus(jobId) is JobStatus.Completed;
    }

    /// <summary>
    /// Resume info is saved on start, end and skip, so a run that fails can resume from the latest
    /// point.
    /// </summary>
    public override void TaskStarted(WorkItem item)
    {
        Engine.UpdateResumeInfo(item);
    }

    public override void TaskEnded(WorkItem item)
    {
        Engine.UpdateResumeInfo(item);
    }

    public override void TaskSkipped(WorkItem item)
    {
        Engine.UpdateResumeInfo(item);
    }
}
