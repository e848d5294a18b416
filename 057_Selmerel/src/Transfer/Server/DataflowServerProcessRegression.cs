/*
 * Runs a dataflow job in regression mode and saves its results to files. Initialization resolves
 * the log directory and creates it when one is set. On close or termination, error info is written
 * at once. A background task then waits five seconds and writes error info again, the trace and
 * the status file. For Current regression runs it also builds a diff file and runs data
 * validation. The three file writers share one lock, and every step traces its own failure instead
 * of throwing.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class DataflowServerProcessRegression : DataflowServerProcess
{
    /// <summary>
    /// Set on the first call of RunRegressionDiff, so later calls return at once. Both OnClose and
    /// OnTerminate schedule WriteTask.
    /// </summary>
    private bool _DiffBuildCalled;
    /// <summary>
    /// Gets the server on which the job is running.
    /// </summary>
    private ITransferServerProxy _ProxyServer => Host.Proxy;
    /// <summary>
    /// Serializes WriteErrorInfo, WriteTrace and WriteStatus, which run both on the closing thread
    /// and on the delayed background task.
    /// </summary>
    private readonly object _lock = new object();
    public DataflowServerProcessRegression(IServerComponentHost host, Job job) : base(host, job)
    {

    }

    protected override void OnInitialize()
    {
        var info = (DataflowMonitoringInfo)MonitoringInfo;
        // The directory comes from the job file's UNC path and the regression type. An empty or
        // whitespace result skips creating it.
        info.LogDirectory = Job.RegressionProperties.GetDirectory(Job.FilePathResolved.UncPath,Job.RegressionType);
        if (!string.IsNullOrWhiteSpace(info.LogDirectory))
        {
            FilePath.CreateDirectory(info.LogDirectory);
        }
        base.OnInitialize();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Error info is saved here on the calling thread and again by WriteTask after its delay,
        // so it is stored even before the background task runs.
        WriteErrorInfo();
        // The task is not awaited, so OnClose returns before any step of WriteTask has run.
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
        if(_DiffBuildCalled)
            return;
        _DiffBuildCalled = true;
        // The flag is set before the type check, so a non-Current run also marks the diff as done.
        if (Job.RegressionType != RegressionType.Current)
            return;
        try {
            MonitoringInfo.TraceHelper.Add(Localizable.Messages.StartingRegressionDiffProcessor.Text, TraceSeverity.Message, TraceEvent.Log);
            var diffBuilder = new RegressionDataflowDocumentDiffBuilder(Host, Job.FilePathResolved.UncPath, Job.RegressionProperties, Document);
            var diffFile    = diffBuilder.BuildDiffFile();
            MonitoringInfo.TraceHelper.WriteTraceWithFilePath(Localizable.Messages.RegressionDiffInformationWrittenTo.Text,
                diffFile);
            MonitoringInfo.TraceHelper.Add(Localizable.Messages.RegressionDiffProcessorCompleted.Text, TraceSeverity.Message, TraceEvent.Log);
        }
        catch (Exception e) {
            // Failures are traced at Message severity, both as the localized text and as the raw
            // exception message.
            MonitoringInfo.TraceHelper.Add(Localizable.Messages.RegressionDiffProcessorTerminatedWithError.Text, TraceSeverity.Message, TraceEvent.Log);
            MonitoringInfo.TraceHelper.Add("Regression diff failed: "+e.Message,TraceSeverity.Message, TraceEvent.Log);
        }
    }

    private void WriteStatus()
    {
        lock (_lock)
        {
            try
            {
                var monitoringInfo = GetMonitoringInfo();
                var filePath       = Job.RegressionProperties.GetStatusFilePath(Job.RegressionType,Job.FilePathResolved.UncPath);
                monitoringInfo.Save(filePath);
            }
            catch (Exception e)
            {
                MonitoringInfo.TraceHelper.Add("Error writing status file: "+e.Message,TraceSeverity.Message, TraceEvent.Log);
            }
        }
    }

    private IJobMonitoringInfo GetMonitoringInfo()
    {
        // Requests this process's monitoring info with action-level detail and a trace filter
        // oriented to the end with at most 50 items.
        var result = _ProxyServer.GetJobMonitoringInfo(new MonitoringRequestInfo()
        {
            ProcessId =Id,
            SessionId =SessionId,
            ReturnActionLevelInfo =true,
            TraceFilter = new TraceItemFilter()
                          {
                                JobId = Id,
                                SessionId	 = SessionId,
                                Orientation	 = FilterOrientation.End,
                                MaxTraceId	  = 0,
                                MinTraceId	  = 0,
                                MaxItems	 = 50
                          }
        });
        return  result;
    }

    private void WriteErrorInfo()
    {
        lock (_lock)
        {
            try
            {
                var filePath = Job.RegressionProperties.GetErrorFilePath(Job.RegressionType, Job.FilePathResolved.UncPath);
                // The error info the server keeps for the job comes first. Only when that is null
                // is the error info of fresh monitoring info used, and if both are null nothing is
                // saved.
                var errorInfo = GetJobErrorInfo() ?? GetMonitoringInfo()?.ErrorInfo;
                errorInfo?.Save(filePath);
            }
            catch (Exception e)
            {
                MonitoringInfo.TraceHelper.Add("Error writing error info file: "+e.Message,TraceSeverity.Message, TraceEvent.Log);
            }
        }
    }

    private ErrorInfo GetJobErrorInfo()
    {
        var errorInfo = _ProxyServer.GetJobErrorInfo(Job.Id);
        return errorInfo;
    }

    /// <summary>
    /// Nothing awaits this method, so each step catches and traces its own exceptions. After the
    /// 5000 ms delay the steps run one after another in this order.
    /// </summary>
    private async void WriteTask()
    {
          await Task.Delay(5000);
          WriteErrorInfo();
          WriteTrace();
          WriteStatus();
          RunRegressionDiff();
          RunDataValidation();
    }

    /// <summary>
    /// Validation runs only for Current regression runs. Errors are traced, not thrown.
    /// </summary>
    private void RunDataValidation()
    {
            if(Job.RegressionType != RegressionType.Current) 
                return;
        
            try{
                
                var validator = new RegressionDataValidator(Job.RegressionProperties,
             Job.FilePathResolved.UncPath);
                 validator.Validate();
            }
            catch (Exception e)
            {
                MonitoringInfo.TraceHelper.Add("Error running data validation: "+e.Message,TraceSeverity.Message, TraceEvent.Log);
            }
    }

    private void WriteTrace()
    {
        lock (_lock)
        {
            try
            {
                // Fetched anew here rather than shared with WriteStatus, so the trace and the
                // status file come from separate requests.
                var monitoringInfo = GetMonitoringInfo();
                Job.RegressionProperties.WriteMonitoringInfo(monitoringInfo,Job.RegressionType, Job.FilePathResolved.UncPath);

                
            }
            catch (Exception e)
            {
                MonitoringInfo.TraceHelper.Add("Error writing trace file: "+e.Message,TraceSeverity.Message, TraceEvent.Log);
            }
        }
    }
}
