using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.AdmServer
{
    /// <summary>
    /// Validation runtime context that writes directly to trace system.
    /// </summary>
    public class ValidationRuntimeContext : FlowRuntimeContextBase
    {
        private readonly IServerComponentHost _host;
        private readonly long _traceSessionId;
        private readonly TaskMonitoringInfo _monitoringInfo;
        private readonly ITransferServerProxy _proxy;
        private readonly TraceSessionWriter _traceWriter;

        public ValidationRuntimeContext(IServerComponentHost host, long traceSessionId)
        {
            _host = host;
            _traceSessionId = traceSessionId;
            _proxy = host.Proxy;

            // Create specialized trace writer for this validation session
            _traceWriter = new TraceSessionWriter(host, _proxy, traceSessionId);

            _monitoringInfo = new TaskMonitoringInfo
            {
                Name = "Data Model Validation",
                SessionId = traceSessionId,
                Host = host,
                TraceWriter = _traceWriter
            };

            // The base class's monitoring hooks then route traces through the session writer.
            MonitoringInfo = _monitoringInfo;
        }

        /// <summary>
        /// Gets or sets the host context
        /// </summary>
        public override IServerComponentHost Host
        {
            get => _host;
            // Assignments are silently ignored, so Host always returns the host passed to the
            // constructor.
            set { /* Host is read-only in this context */ }
        }

        /// <summary>
        /// Gets the document context (not available in validation context)
        /// </summary>
        public override FlowDocumentContext DocumentContext => null;

        /// <summary>
        /// Gets the current action (not applicable in validation context)
        /// </summary>
        public override FlowDocumentItemAction Action => null;

        /// <summary>
        /// Gets the current document instance (not applicable in validation context)
        /// </summary>
        public override DocumentInstance DocumentInstance => null;

        /// <summary>
        /// Specialized trace writer that sends trace messages to the validation session
        /// </summary>
        private class TraceSessionWriter : TraceWriter
        {
            private readonly ITransferServerProxy _proxy;
            private readonly long _traceSessionId;

            public TraceSessionWriter(IServerComponentHost host, ITransferServerProxy proxy, long traceSessionId)
                : base("TraceSessionWriter", FileTraceLevel.Informational)
            {
                Host = host;
                _proxy = proxy;
                _traceSessionId = traceSessionId;
            }


            /// <summary>
            /// With no proxy, items are dropped silently. Each item gets the session id so the
            /// server can attribute it to this validation run.
            /// </summary>
            public override void Write(TraceItem item)
            {
                if (item == null || _proxy == null) return;

                // Add trace session ID for better correlation
                item.TraceSessionId = _traceSessionId;
                _proxy.WriteTrace(item);
            }
        }
    }
}
