using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using TestCaseDocumentRestApi = Selmerel.DataTransfer.TestCaseDocumentRestApi;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Starts designer documents as jobs on the current server and opens their monitor in the job
    /// progress window.
    /// </summary>
    public static class TransferStarter
    {
        private const string MonitorWindowKey = "TransferProgressAndLog";

        private static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        private static ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

        public static void Start(JobStartContext context)
        {
            var job = context.Document switch
            {
                FlowDocument flow => new Job(flow, context.FilePath, null, context.ArchiveBytes == null),
                UdDocument document => new Job(document, context.FilePath),
                _ => new Job(new FilePath(context.FilePath), null, false, false)
            };

            job.ArchiveBytes = context.ArchiveBytes;
            job.JobOptions.PushdownOption = context.PushdownOption;
            job.RegressionType = context.RegressionType;
            job.RegressionProperties = context.RegressionProperties;

            if (context.Name != null)
            {
                job.Name = context.Name;
            }

            // A job started from its path alone refers to the open project unless its archive is
            // passed.
            if (context.Document == null && job.ArchiveBytes == null
                && JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null)
            {
                job.ArchivePath = new FilePath(JaldaLinContext.Client.ProjectController.CurrentProjectPath, true).UncPath;
            }

            if (context.IsSynchronousStart)
            {
                Start(job, context.IsMonitor);
            }
            else
            {
                _ = StartAsync(job, context.IsMonitor);
            }
        }

        public static void Start(FlowDocument document, string filePath, byte[] archiveBytes = null, JobOptions jobOptions = null)
        {
            var job = CreateJob(document, filePath, archiveBytes);

            if (jobOptions != null)
            {
                job.JobOptions = jobOptions;
            }

            Start(job, true);
        }

        public static void Start(WorkflowDocumentBase document, string filePath, byte[] archiveBytes, WorkflowRunOptions runOptions)
        {
            var job = CreateJob(document, filePath, archiveBytes);
            job.WorkflowStartOptions = runOptions;

            Start(job, true);
        }

        public static void Start(UdDocument document, string filePath)
        {
            Start(new Job(document, filePath), true);
        }

        public static void Start(TestCaseDocumentRestApi document, string filePath, RegressionType regressionType,
            JobOptions jobOptions = null, object owner = null)
        {
            var job = new Job(document, filePath, regressionType);

            if (jobOptions != null)
            {
                job.JobOptions = jobOptions;
            }

            Start(job, true);
        }

        public static void Start(Job job, bool monitor, object owner = null)
        {
            job.Id = Server.StartJob(job);

            if (monitor)
            {
                MonitorJob(job);
            }
        }

        public static void StartAndMonitor(Job job)
        {
            Start(job, true);
        }

        public static void StartPushDown(DataflowDocument document, string filePath, byte[] archiveBytes)
        {
            Start(document, filePath, archiveBytes, new JobOptions { UsePushdownOptimization = true });
        }

        public static Task StartAsync(FlowDocument document, string filePath, byte[] archiveBytes = null, AiFlowRunOptions runOptions = null)
        {
            var job = CreateJob(document, filePath, archiveBytes);

            if (runOptions != null)
            {
                job.JobOptions.AiFlowOptions = runOptions;
            }

            return StartAsync(job, true);
        }

        private static async Task StartAsync(Job job, bool monitor)
        {
            job.Id = await ServerAsync.StartJobAsync(job);

            if (monitor)
            {
                MonitorJob(job);
            }
        }

        public static void MonitorItem(JobInfo jobInfo)
        {
            Monitor(jobInfo.Id, string.Format("{0} - {1}", jobInfo.Id, jobInfo.Name), jobInfo.Name);
        }

        public static Task MonitorItemAsync(JobInfo jobInfo)
        {
            MonitorItem(jobInfo);
            return Task.CompletedTask;
        }

        public static void MonitorTemplateJob(long traceSessionId, string title, string toolTip)
        {
            new TraceMonitorClient().MonitorTraceSession(traceSessionId, title, toolTip);
        }

        /// <summary>
        /// The job refers to the open project when the server reaches its dependents; otherwise it
        /// carries them in the archive bytes.
        /// </summary>
        private static Job CreateJob(FlowDocument document, string filePath, byte[] archiveBytes)
        {
            return new Job(document, filePath, null, archiveBytes == null)
            {
                ArchiveBytes = archiveBytes
            };
        }

        private static void MonitorJob(Job job)
        {
            Monitor(job.Id, job.Title, job.FilePathResolved.UncPath);
        }

        private static void Monitor(long processId, string title, string toolTip)
        {
            ((JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl(MonitorWindowKey))
                .AddProcess(processId, title, toolTip);

            IdeManager.Instance.ActivateDockableWindow(MonitorWindowKey, false);
        }
    }
}
