using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Resources that every item of one pipeline run shares: the task pool, the output parameter
    /// manager, the shared connection, remote file and Excel file managers, the function invoker
    /// and the context items. Created and initialized before any item, terminated and closed after
    /// them.
    /// </summary>
    internal class SharedPipelineResources : Processor
    {
        private readonly IServerComponentHost Host;
        private readonly DataflowChain Chain;
        private readonly JobMonitoringInfoBase MonitoringInfo;

        public SharedPipelineResources(
            IServerComponentHost host,
            DataflowChain chain,
            JobMonitoringInfoBase monitoringInfo,
            TraceWriter traceWriter)
            : base(nameof(SharedPipelineResources))
        {
            Host = host;
            Chain = chain;
            MonitoringInfo = monitoringInfo;
            TraceWriter = traceWriter ?? TraceWriter.Null;

            TaskPool = new DataflowTaskPool(this);
        }

        public Job Job { get; set; }

        public CancellationTokenSource CancelTokenSource { get; set; }

        /// <summary>
        /// Set once the pipeline has begun to terminate, so items stop handing on work.
        /// </summary>
        public bool PipelineTerminating { get; set; }

        public DataflowTaskPool TaskPool { get; }

        public RuntimeOutputParameterManager RuntimeParameterManager { get; private set; }

        public SharedConnectionManager SharedConnectionManager { get; private set; }

        public SharedRemoteFileConnectionManager SharedWebConnectionManager { get; private set; }

        public ISharedExcelFileManager SharedExcelFileManager { get; private set; }

        public IFunctionInvoker FunctionInvoker { get; private set; }

        /// <summary>
        /// Context and singleton items whose data every document instance carries. Defaults to the
        /// chain's context items; a workflow sets its own list.
        /// </summary>
        public DataflowChainItemBase[] ContextItems { get; set; }

        /// <summary>
        /// The referenced slots of a document instance that context items fill.
        /// </summary>
        public IEnumerable<int> ContextItemOutboundReferencedIndexes =>
            (ContextItems ?? []).Select(item => item.OutboundReferencedIndex).Where(index => index >= 0);

        public event EventHandler<AbortEventArgs> AbortEvent;

        /// <summary>
        /// Called by the $Abort function of an action; subscribers stop the pipeline.
        /// </summary>
        public void AbortFunctionCalled(string actionName, string message)
        {
            AbortEvent?.Invoke(this, new AbortEventArgs { ActionName = actionName, ErrorMessage = message });
        }

        /// <summary>
        /// Writes a job trace for $AddTrace; the severity is "Error", "Warning" or "Info".
        /// </summary>
        public void AddTrace(string message, string severity)
        {
            if (!Enum.TryParse(severity, true, out TraceSeverity traceSeverity))
            {
                traceSeverity = TraceSeverity.Info;
            }

            TraceWriter.WriteJobTrace(message, traceSeverity);
        }

        /// <summary>
        /// Raises a server event for $AddEvent; the severity is "Error", "Warning" or "Info".
        /// </summary>
        public void AddServerEvent(string message, string severity)
        {
            if (!Enum.TryParse(severity, true, out ServerEventSeverity eventSeverity))
            {
                eventSeverity = ServerEventSeverity.Info;
            }

            Host?.RaiseServerEvent(new ServerEvent
            {
                ServerName = Host.Name,
                Component = Job?.Title,
                Severity = eventSeverity,
                Message = message,
                CreateDtTm = DateTime.Now
            });
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            ContextItems ??= Chain.ContextItems.ToArray();

            RuntimeParameterManager = new RuntimeOutputParameterManager(Chain.Document) { Job = Job, TraceWriter = TraceWriter };
            SharedConnectionManager = new SharedConnectionManager(MonitoringInfo, Chain.AllConnectionChainItems, Chain.DocumentContext);
            SharedWebConnectionManager = new SharedRemoteFileConnectionManager(MonitoringInfo);
            SharedExcelFileManager = new SharedExcelFileManager(MonitoringInfo, TraceWriter);

            foreach (var processor in Processors)
            {
                processor.UnhandledException += Processor_UnhandledException;
            }

            RuntimeParameterManager.Initialize();
            SharedConnectionManager.Initialize();
            SharedWebConnectionManager.Initialize();
            SharedExcelFileManager.Initialize();

            var invoker = new DocumentFunctionInvoker(this, Chain);
            invoker.Initialize();
            FunctionInvoker = invoker;
        }

        private IEnumerable<IProcessor> Processors =>
            new IProcessor[] { RuntimeParameterManager, SharedConnectionManager, SharedWebConnectionManager, SharedExcelFileManager }
                .Where(item => item != null);

        private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        protected override void OnTerminate()
        {
            foreach (var processor in Processors)
            {
                processor.Terminate();
            }

            base.OnTerminate();
        }

        protected override void OnClose()
        {
            foreach (var processor in Processors)
            {
                processor.Close();
            }

            (FunctionInvoker as IDisposable)?.Dispose();

            base.OnClose();
        }
    }
}
