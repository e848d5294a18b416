/*
 * Supplies the runtime context a flow action works against while it runs. Derived classes provide
 * the document context, the current action and the document instance. Most shared services, such
 * as connection managers, Excel files, the function invoker and abort handling, are read through
 * the SharedResources field and resolve to null while that field is unset. Traces go to
 * MonitoringInfo's trace writer, so trace calls are dropped silently when no monitoring info is
 * attached. The realtime and API-runtime flags are derived from the document, and realtime runs
 * suppress file-path and URL traces. The GetFromCacheOrCreate overloads build a new RecordObject
 * on each call.
 */
using Selmerel.Core;
using System.Threading;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public abstract class FlowRuntimeContextBase : IFlowRuntimeContext
    {
        /// <summary>
        /// Holds the pipeline-wide services. It is internal, so only this assembly can assign it,
        /// and every property that reads through it with ?. returns null until it is set.
        /// </summary>
        internal SharedPipelineResources SharedResources;

        public abstract FlowDocumentContext DocumentContext { get; }
        public abstract FlowDocumentItemAction Action { get; }
        public abstract DocumentInstance DocumentInstance { get; }

        public SharedRemoteFileConnectionManager SharedRemoteFileManager => SharedResources?.SharedWebConnectionManager;
        public string LicenseType { get; set; }
        public virtual bool IsPreviewing => false;
        public virtual bool IsScopedTransformation => false;
        public virtual IServerComponentHost Host { get; set; }
        public ISharedExcelFileManager SharedExcelFileManager => SharedResources?.SharedExcelFileManager;

        /// <summary>
        /// Returns the same instance as SharedRemoteFileManager, because both read
        /// SharedWebConnectionManager.
        /// </summary>
        public SharedRemoteFileConnectionManager SharedRemoteFileConnectionManager =>
            SharedResources?.SharedWebConnectionManager;

        public IFunctionInvoker FunctionInvoker => SharedResources?.FunctionInvoker;

        /// <summary>
        /// Falls back to CancellationToken.None when no source is assigned, so callers always have
        /// a token to pass. That token is never cancelled.
        /// </summary>
        public CancellationToken CancellationToken =>
            CancellationTokenSource?.Token ?? CancellationToken.None;

        public CancellationTokenSource CancellationTokenSource { get; set; }

        public ISharedConnectionManager SharedConnectionManager => SharedResources?.SharedConnectionManager;

        /// <summary>
        /// Both arguments are optional and are passed to TempFileManager unchanged, null included.
        /// </summary>
        public string GetTempFileName(string prefix = null, 
                                      string extension = null) =>
            TempFileManager.GetTempFileName(prefix: prefix,
                                            extension: extension);

        public long ProcessId { get; set; }
        public long SessionId { get; set; }

        public void AbortRequested(string actionName, string message)
        {
            // With no SharedResources the abort request is dropped, not raised.
            SharedResources?.AbortFunctionCalled(actionName, message);
        }

        /// <summary>
        /// Requires DocumentContext and its Document to be non-null when read.
        /// </summary>
        public virtual bool HasEvents => DocumentContext.Document.HasEvents;

        public void AddServerEvent(string actionName, string message, string errorWarningOrInfo)
        {
        }

        public RecordObject GetFromCacheOrCreate(IMetaObject meta)
        {
            return new RecordObject(meta, this);
        }

        public RecordObject GetFromCacheOrCreate(ObjectPath path)
        {
            // Metadata comes from path.Meta, and Path is set afterwards, so the returned object
            // carries both.
            var result = GetFromCacheOrCreate(path.Meta);
            result.Path = path;
            return result;
        }

        public void DepositToCache(RecordObject obj)
        {
        }

        public RecordObject GetFromCacheOrCreate(IDataObject obj)
        {
            return new RecordObject(obj, this);
        }

        /// <summary>
        /// The self-describing information for the job that provides transfer piepline information.
        /// </summary>
        public ITaskMonitoringInfo MonitoringInfo { get; set; }
        public void AddRestApiRequestTrace(string message, string bodyText)
        {
            // A null MonitoringInfo drops the trace. Every REST request trace is tagged
            // TraceEvent.Transform.
            MonitoringInfo?.TraceWriter.WriteJobTraceRestRequest(TraceEvent.Transform, message, bodyText);
        }

        public void AddTrace(string message, TraceSeverity level = TraceSeverity.Info)
        {
            // The item is tagged with Action.Name, so the derived class must return a non-null
            // Action.
            var traceItem = new TraceItem(message, Action.Name, level) { TraceEvent = TraceEvent.Message };
            AddTrace(traceItem);
        }

        public void AddFilePathTrace(string filePath, string fileType, bool skip = true)
        {

            // In realtime runs the trace is suppressed unless the caller passes skip: false.
            if (IsRealtime && skip)
                return;

            // Spaces are escaped first, so "C:\My Data\a.csv" becomes "C:\My%20Data\a.csv" before
            // it is made client-relative through Host.
            string modifiedFilePath = filePath.Replace(" ", "%20");
            var relativePath = Selmerel.Core.FilePath.ToClientTrace(Host, modifiedFilePath);
            AddTrace($"{fileType}  {relativePath}", level: TraceSeverity.Info);
        }

        public void AddUrlTrace(string UrlType ,string url)
        {
            // Unlike AddFilePathTrace there is no override flag, so realtime always suppresses URL
            // traces.
            if (IsRealtime)
                return;

            string modifiedFilePath = url.Replace(" ", "%20");
            AddTrace($"{UrlType}  file://" + modifiedFilePath, level: TraceSeverity.Info);
        }

        private TraceWriter _traceWriter;
        [System.Xml.Serialization.XmlIgnore]
        public TraceWriter TraceWriter
        {
            // Resolves an explicitly assigned writer first, then the monitoring info's writer,
            // then TraceWriter.Null, so a writer is returned even when nothing is configured.
            get { return _traceWriter ?? MonitoringInfo?.TraceWriter ?? TraceWriter.Null; }
            set { _traceWriter = value; }
        }

        public void AddTrace(TraceItem traceItem)
        {

            // Writes to MonitoringInfo's writer directly rather than through the TraceWriter
            // property, so a writer assigned through that setter does not receive these items.
            MonitoringInfo?.TraceWriter.Write(traceItem);
        }

        public Job Job { get; set; }

        public JobOptions Options { get; set; } = new JobOptions();

        public PathCache InboundPathCache { get; } = new PathCache();

        public FlowDocumentItemMap GetMapForDestination(string path)
        {
            // Returns null when DocumentContext is null. Otherwise Maps is indexed by the
            // destination path.
            return DocumentContext?.Document.Maps[path];
        }
        public int ProcessorCount { get; set; } = 1;

        /// <summary>
        /// True if the flow is executing in the context of realtime (rather than normal transfer execution)
        /// </summary>
        public virtual bool IsRealtime => DocumentContext?.Document != null && DocumentContext.Document.IsRealTime;
        public virtual bool IsApiRuntime => CheckApiRuntime();

        /// <summary>
        /// Counts as API runtime only when the flow is realtime and the document is an
        /// RDataflowDocument marked deployed. Any other document type gives false.
        /// </summary>
        private bool CheckApiRuntime()
        {
            if (!IsRealtime)
                return false;

            if (DocumentContext?.Document is RDataflowDocument doc)
            {
                return doc.IsDeployed;
            }

            return false;
        }

        public string ResolveParameters(string paramString)
        {
            return paramString;
        }

        public JobOptions JobOptions { get; set; } = new JobOptions();
        
        public bool TrackTimeTaken { get; set; } = true;
        
        public PathCache ObjectPathCache { get; } = new PathCache();
    }
}
