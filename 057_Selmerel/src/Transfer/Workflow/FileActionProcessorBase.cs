/*
 * Base for processors whose work is a FileCopy. CopyFile subscribes to the engine's completion
 * event and starts it, and the handler turns the final copy state into a job status before
 * signalling completion. UpdateMonitoringInfo adds the copy's percentage once a copy exists.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal abstract class FileActionProcessorBase : TaskProcessorBase
{
    protected FileCopy _Copy;

    public FileActionProcessorBase(WorkflowRuntimeContext context, IFlowItemData data) : base(context, data.Name)
    {
    }

    protected void CopyFile(FileCopy engine)
    {
        _Copy = engine;
        // Subscribing before Start means the completion is still seen if the engine finishes
        // during Start.
        _Copy.CopyCompleted += _Copy_CopyCompleted;
        _Copy.Start();
    }

    private void _Copy_CopyCompleted(object? sender, FileCopyEventArgs e)
    {
        // A recorded error wins over any state; a state other than Completed or Canceled leaves
        // the status unchanged.
        if (_Copy.ErrorInfo != null)
        {
            TaskMonitoringInfo.ErrorInfo = _Copy.ErrorInfo;
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
        else if (_Copy.State == CopyState.Completed)
        {
            TaskMonitoringInfo.Status = JobStatus.Completed;
        }
        else if (_Copy.State == CopyState.Canceled)
        {
            TaskMonitoringInfo.Status = JobStatus.AbortedByUser;
        }

        RaiseCompleted();
    }

    public override void UpdateMonitoringInfo(bool forceUpdate = false)
    {
        base.UpdateMonitoringInfo(false);
        if (_Copy != null)
        {
            ((TaskMonitoringInfo)TaskMonitoringInfo).NormalProgress = $"{_Copy.PercentCopied:###}% completed";
            TaskMonitoringInfo.PercentCompleted = _Copy.PercentCopied;
        }
    }
}
