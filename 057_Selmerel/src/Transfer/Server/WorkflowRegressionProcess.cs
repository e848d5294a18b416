/*
 * Runs a workflow job in regression mode and records its outcome as files located through the
 * job's regression properties. Initialization sets and creates the log directory. Closing or
 * terminating writes the error info at once, then starts a background task that waits five seconds
 * before writing the error info again, the trace and the status, and finally running a regression
 * diff. Monitoring data for those files comes from the transfer server proxy, and the error, trace
 * and status writes each log their own failure to the trace instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

internal class WorkflowRegressionProcess : WorkflowServerProcess
{
    /// <summary>
    /// Set on the first RunRegressionDiff call, so the diff runs at most once per process even when
    /// both close and terminate start WriteTask.
    /// </summary>
    private bool _DiffBuildCalled;
    
    private ITransferServerProxy _ProxyServer => this.Host.Proxy;

    public WorkflowRegressionProcess(IServerComponentHost host, Job job) : base(host, job) { }

    protected override void OnInitialize()
    {
        var monitoringInfo = (JobMonitoringInfo)MonitoringInfo;
        // The log directory is assigned before base.OnInitialize runs.
        monitoringInfo.LogDirectory = Job.RegressionProperties.GetDirectory(Job.FilePathResolved.UncPath, Job.RegressionType);

        // A blank path skips creating the directory.
        if (!string.IsNullOrWhiteSpace(monitoringInfo.LogDirectory))
        {
            FilePath.CreateDirectory(monitoringInfo.LogDirectory);
        }
        
        base.OnInitialize();
    }

    protected override void OnClose()
    {
        base.OnClose();
        WriteErrorInfo();
        // Not awaited, so closing returns while the delayed writes run in the background.
        Task.Run(WriteTask);
           
    }
    
    protected override void OnTerminate()
    {
        base.OnTerminate();
        WriteErrorInfo();
        Task.Run(WriteTask);
    }

    private void RunRegressionDiff()
    {
        // The flag is set before the regression type check, so a non-Current job also passes this
        // point only once.
        if (_DiffBuildCalled)
        {
            return;
        }

        _DiffBuildCalled = true;

        if (Job.RegressionType != RegressionType.Current)
        {
            return;
        }

        // this is executed by the server
        // as the monitoring job contains the server path and not
        // the traveller path, which is what we need for the diff
        try
        {
            MonitoringInfo.TraceHelper.Add(Messages.StartingRegressionDiffProcessor.Text, TraceSeverity.Standard, TraceEvent.JobInformation);

            var diffBuilder = new RegressionWorkflowDocumentDiffBuilder(Host, Job.FilePathResolved.UncPath, Job.RegressionProperties);
            var diffOutputFileName = diffBuilder.BuildDiffFile();

            MonitoringInfo.TraceHelper.WriteTraceWithFilePath(Messages.RegressionDiffInformationWrittenTo.Text, diffOutputFileName);
            MonitoringInfo.TraceHelper.Add(Messages.RegressionDiffProcessorCompleted.Text, TraceSeverity.Standard, TraceEvent.JobInformation);
        }
        catch (Exception ex)
        {
            MonitoringInfo.TraceHelper.Add(Messages.RegressionDiffProcessorTerminatedWithError.Text, TraceSeverity.Standard, TraceEvent.JobInformation);
            // Diff failures are traced and then reported through the unhandled-exception event
            // rather than thrown.
            RaiseUnhandledException(new ErrorInfo(ex));
        }
    }

    private IJobMonitoringInfo GetMonitoringInfo()
    {
        // Asks the proxy for this process and session with action-level info and at most 50 trace
        // items, taken from the end of the trace.
        var monitioringInfo = _ProxyServer.GetJobMonitoringInfo(new MonitoringRequestInfo()
        {
            ProcessId = Id,
            SessionId = SessionId,
            ReturnActionLevelInfo = true,
            TraceFilter = new TraceItemFilter
            {
                JobId = Id,
                SessionId = SessionId,
                Orientation = FilterOrientation.End,
                MaxTraceId = 0,
                MinTraceId = 0,
                MaxItems = 50
            }
        });
        
        return monitioringInfo;
    }

    private void WriteErrorInfo()
    {
        try
        {
            var errFile = Job.RegressionProperties
                .GetErrorFilePath(Job.RegressionType, Job.FilePathResolved.UncPath);

            // Prefers the proxy's error info for the job and falls back to the monitoring info's;
            // when both are null, no file is written.
            var errorInfo = GetJobErrorInfo() ?? GetMonitoringInfo()?.ErrorInfo;

            errorInfo?.Save(errFile);
        }
        catch (Exception ex)
        {
            MonitoringInfo.TraceHelper.Add("Error writing error info file: " + ex.Message, TraceSeverity.Standard, TraceEvent.JobInformation);
        }
    }

    private ErrorInfo GetJobErrorInfo()
    {
        var errorInfo = _ProxyServer.GetJobErrorInfo(Job.Id);
        return errorInfo;
    }

    private void WriteStatus()
    {
        try
        {
            var info = GetMonitoringInfo();

            var statusFile = Job.RegressionProperties
                .GetStatusFilePath(Job.RegressionType, Job.FilePathResolved.UncPath);

            info.Save(statusFile);
        }
        catch (Exception ex)
        {
            MonitoringInfo.TraceHelper.Add("Error writing status file: " + ex.Message, TraceSeverity.Standard, TraceEvent.JobInformation);
        }

    }

    private async void WriteTask()
    {
        // The five-second wait comes before the second round of writes, so the error info written
        // in OnClose or OnTerminate is written again here.
        var task = Task.Delay(5000);
        await task;
        
        WriteErrorInfo();
        WriteTrace();
        WriteStatus();
        RunRegressionDiff();
    }

    private void WriteTrace()
    {
        try
        {
            IJobMonitoringInfo info = GetMonitoringInfo();            
            // Writes the fetched monitoring info as the trace output for this regression type and
            // job path.
            Job.RegressionProperties.WriteMonitoringInfo(info, Job.RegressionType, Job.FilePathResolved.UncPath);
        }
        catch (Exception ex)
        {
            MonitoringInfo.TraceHelper.Add("Error writing trace file: " + ex.Message, TraceSeverity.Standard, TraceEvent.JobInformation);
        }
    }
}
