using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow;

class WorkflowWorkerTraceWriter : WorkflowWorker
{
    public WorkflowWorkerTraceWriter(WorkflowEngine context) : base(context)
    {
    }

    public override void EngineVerificationFailed(IEnumerable<VerificationMessage> messages)
    {
        MonitoringInfo.TraceHelper.AddJobVerificationFailedEntry(messages);
    }

    public override bool TaskStarting(WorkItem item)
    {
        var jobItemName = string.Format(Localizable.Strings.Starting1, item.Name);

        var traceItem = new TraceItem(jobItemName, Engine.Name + "." + item.Name)
        {
            TraceEvent = TraceEvent.WorkflowActionStarted
        };
        MonitoringInfo.TraceWriter.Write(traceItem);
        return true;
    }

    public override void TaskStartFailed(WorkItem item)
    {
        // When there are verification errors they are traced in place of the general error info.
        if (item.VerificationErrors.Count > 0)
        {
            MonitoringInfo.TraceHelper.AddItemVerificationFailed(item.Name, item.VerificationErrors, item.VerificationWarnings);
            return;
        }

        if (item.TaskMonitoringInfo?.ErrorInfo != null)
        {
            var errorInfo = item.TaskMonitoringInfo.ErrorInfo;
            MonitoringInfo.TraceWriter.WriteJobTrace($"{Engine.Name}.{item.Name} could not be started. Reason: {errorInfo.Message}", TraceSeverity.Error, TraceEvent.Transfer_WorkflowActionFailed);
        }
    }

    public override void TaskSkipped(WorkItem item)
    {
        // ActionName is the monitoring info name here, not the item name.
        var message = string.Format(Localizable.Messages.ActionP0WasSkipped_ThisActionWasCompletedInAPriorRun.Text,
            Engine.Name + "." + item.Name);
        var traceItem = new TraceItem(message)
        {
            ActionName = MonitoringInfo.Name
        };
        MonitoringInfo.TraceWriter.Write(traceItem);
    }

    /// <summary>
    /// The selected run option is traced only when a partial run was asked for.
    /// </summary>
    public override bool EngineStarting()
    {
        if (Engine.RunOptions != null
            && Engine.RunOptions.RunType != WorkflowRunType.Normal)
        {
            var message = string.Format(
                Localizable.Messages.WorkflowRunOptionP0_ActionP1.Text,
                Engine.RunOptions.RunType,
                Engine.RunOptions.ActionName);
            MonitoringInfo.TraceWriter.WriteJobTrace(message, TraceSeverity.Info);
        }

        return base.EngineStarting();
    }

    public override void EngineStarted()
    {
        MonitoringInfo.TraceHelper.AddLicenseWarning(Host.LicenseManager);
    }

    public override void TaskStarted(WorkItem item)
    {
        string message = Localizable.Strings.Started1;
        var jobItemName = message;
        // jobId is null when there is no monitoring info; that is not equal to 0, so the message
        // says "Job Id: " with nothing after it.
        var jobId = item?.TaskMonitoringInfo?.Id;

        // A task with job id 0 gets no started trace.
        if (jobId == 0)
            return;

        jobItemName += $" Job Id: {jobId}";

        var traceItem = new TraceItem(jobItemName, Engine.Name + "." + item.Name)
        {
            TraceEvent = TraceEvent.WorkflowActionStarted
        };
        MonitoringInfo.TraceWriter.Write(traceItem);
    }

    public override void TaskEnded(WorkItem item)
    {
        MonitoringInfo.TraceHelper?.AddItemEndedTraceEntry(item.TaskMonitoringInfo, MonitoringInfo.UserInfo,
            Engine.Name, (item as WorkItemLoop)?.LoopCount ?? -1);
    }
}
