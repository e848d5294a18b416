/*
 * Runtime state handed to processors while a flow executes: the current action, monitoring info,
 * document instance, trace writer, job options, cancellation, function invoker, shared Excel,
 * connection and remote-file managers, host and an object path cache. Its methods add trace
 * entries and server events, report abort requests, produce temp file names, and fetch or deposit
 * RecordObject instances in a cache.
 */
using System.Collections.Concurrent;
using System.Data.Common;
using System.Diagnostics;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public interface IFlowRuntimeContext : IFlowContext
    {
        FlowDocumentItemAction Action { get; }
        ITaskMonitoringInfo MonitoringInfo { get; }
        DocumentInstance DocumentInstance { get; }
        TraceWriter TraceWriter { get; }
        bool IsRealtime { get; }
        bool IsPreviewing { get; }
        JobOptions JobOptions { get; }
        /// <summary>
        /// Both the token source and its token are exposed, so a holder can cancel the run as well
        /// as observe cancellation.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; }
        CancellationToken CancellationToken { get; }
        /// <summary>
        /// TrackTimeTaken and SessionId are the only settable members; everything else is read-only
        /// to consumers.
        /// </summary>
        bool TrackTimeTaken { get; set; }
        bool HasEvents { get; }
        IFunctionInvoker FunctionInvoker { get; }
        ISharedExcelFileManager SharedExcelFileManager { get; }
        ISharedConnectionManager SharedConnectionManager { get; }
        SharedRemoteFileConnectionManager SharedRemoteFileConnectionManager { get; }
        int ProcessorCount { get; }
        long ProcessId { get; }
        long SessionId { get; set; }
        bool IsScopedTransformation { get; }
        Job Job { get; }
        PathCache ObjectPathCache { get; }

        IServerComponentHost Host { get; }

        /// <summary>
        /// level defaults to Debug; the TraceItem overload at the end of this group takes a
        /// prebuilt entry instead.
        /// </summary>
        void AddTrace(string message, TraceSeverity level = TraceSeverity.Debug);
        void AddRestApiRequestTrace(string message, string bodyText);
        /// <summary>
        /// skip defaults to true when omitted.
        /// </summary>
        void AddFilePathTrace(string filePath, string fileType, bool skip = true);
        void AddTrace(TraceItem traceItem);

        void AbortRequested(string actionName, string message);

        void AddServerEvent(string actionName, string message, string errorWarningOrInfo);
        /// <summary>
        /// prefix and extension both default to null when not supplied.
        /// </summary>
        string GetTempFileName(string prefix = null, string extension = null);

        /// <summary>
        /// gets an object from cache or creates a new one if it's not in the cache
        /// </summary>
        RecordObject GetFromCacheOrCreate(IMetaObject meta);
        /// <summary>
        /// Overloads accept an ObjectPath or an IDataObject in place of the meta; DepositToCache is
        /// the counterpart that puts a RecordObject into the cache these overloads read from.
        /// </summary>
        RecordObject GetFromCacheOrCreate(ObjectPath path);
        void DepositToCache(RecordObject obj);
        RecordObject GetFromCacheOrCreate(IDataObject obj);
    }
}
