using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Server process executed when a dataflow job starts.
/// This component controls the dataflow execution, monitoring and notifications (of pipeline completion, error, etc).
/// </summary>
internal class DataflowServerProcess : PipelineServerProcess
{
    /// <summary>
    /// Serializes monitoring updates from concurrent callers.
    /// </summary>
    private readonly object _Locker = new object();

    public DataflowServerProcess(IServerComponentHost host, Job job) : base(host, job, Localization.Localizable.Strings.DataflowJob)
    {
    }

    protected override IJobMonitoringInfo CreateMonitoringInfoImp()
    {
        return new DataflowMonitoringInfo
        {
            Host = Host,
            IsPushdown = this.Job?.JobOptions.PushdownOption != PushdownOption.None
        };
    }

    /// <summary>
    /// Updates the monitoring info from the pipeline.
    /// </summary>
    public override void UpdateOutboundParameters()
    {
        Pipeline?.UpdateMonitoringInfo((DataflowMonitoringInfo)MonitoringInfo);
    }

    /// <summary>
    /// Create an instance of dataflow pipeline  for this process.
    /// </summary>
    protected virtual void CreatePipeline(DataflowMonitoringInfo info, Job job, long jobId)
    {
        // A cached pipeline is reused when one exists and gets this run's monitoring info.
        // Otherwise the chain is built again from the job.
        var pipeline = ProcessCacheManager.GetDataflowPipeline(job, info, Host);

        if (pipeline is not null)
        {
            Pipeline = pipeline;
            Document = Pipeline.Document;
            pipeline.MonitoringInfo = info;
        }
        else
        {
            var chain = DataflowChain.BuildJobChain(info, job, jobId);

            Pipeline = CreatePipeline(chain);
            Document = Pipeline.Document;
        }

        //Mark monitoring info as pushdown if pushdown is enabled in job.
        if (job.JobOptions.PushdownOption != PushdownOption.None)
        {
            info.IsPushdown = true;
        }
    }


    protected override VisualMonitorDocumentInfo GetVisualDocumentInfo() => null;

    /// <summary>
    /// Creates an instance of the dataflow pipeline that will execute this job,
    /// and returns it to the caller.
    /// </summary>
    protected override DataflowPipelineBase CreatePipeline(DataflowChain chain)
    {
        return new DataflowPipelineJob(Job, Host, chain);
    }


    protected override void OnClose()
    {
        base.OnClose();
        ReturnPipeline();
    }

    /// <summary>
    /// The pipeline goes back to the cache once only, because the field is cleared. Close and
    /// Dispose can both call this.
    /// </summary>
    private void ReturnPipeline()
    {
        if (Pipeline != null)
        {
            ProcessCacheManager.Return(Pipeline, Job);
            Pipeline = null;
        }
    }

    /// <summary>
    /// Get the job monitoring data (errors, exceptions etc.) from the dataflow pipeline.
    ///
    /// </summary>
    public override ITaskMonitoringInfo TaskMonitoringInfo =>
        new TaskMonitoringInfo(MonitoringInfo)
        {
            TraceWriter = Job.TraceWriter,
            TraceFilePath = Job.TraceFilePath
        };

    /// <summary>
    /// Initializes the server process.
    /// </summary>
    protected override void OnInitialize()
    {
        base.OnInitialize();

        MonitoringInfo.ProcessType = Job.TransferJobType.ToString();

        // Without a repository, traces are collected in memory in the monitoring items. With a
        // repository, a repository writer replaces only the null writer.
        if (!Host.UsesRepository)
        {
            if (MonitoringInfo.TraceWriter is not TraceWriterCollection)
            {
                Job.TraceWriter = MonitoringInfo.TraceWriter = new TraceWriterCollection(Job, MonitoringInfo.TraceItems);
            }
        }
        else if (Job.TraceWriter is NullTraceWriter)
        {
            Job.TraceWriter = MonitoringInfo.TraceWriter = new TraceWriterRepository(Job);
        }

        var info = (DataflowMonitoringInfo)MonitoringInfo;
        info.Subscriber = Job.Subscriber;
        _TraceWriter = GetOrCreateTraceWriter();
        info.QueuedTime = Job.QueuedTime;
        info.Name = Name;
        info.ScheduledTaskId = Job.ScheduledJobId;
        info.ServerName = Environment.MachineName;
        info.TraceFilePath = Job.TraceFilePath;

        // The job is checked both before and after the pipeline is created, so a change made
        // during creation is also caught.
        VerifyJob(Job);

        CreatePipeline(info, Job, info.Id);

        VerifyJob(Job);

        // Needs the Document that CreatePipeline has just set.
        Job.AssignParametersAndContext(Document, this);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            ReturnPipeline();
        }
    }

    public override void UpdateMonitoringInfo(bool forceUpdate = false)
    {
        lock (_Locker)
        {
            var info = (DataflowMonitoringInfo)MonitoringInfo;

            Pipeline?.UpdateMonitoringInfo(info);
        }
    }
}
