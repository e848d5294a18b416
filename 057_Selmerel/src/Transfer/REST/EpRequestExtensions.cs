/*
 * Builds trace records for endpoint requests and writes execution traces to the host's job trace
 * writer, filtered by the server's processor log level. WriteExecutionTrace maps the trace
 * severity to a logging level and checks it against the configured level before it builds and
 * writes an item. BuildException instead tolerates missing endpoint info by using a fallback
 * session id.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.REST
{
    public static class EpRequestExtensions
    {
        public static TraceItem BuildTraceItem(this EndpointRequest request, string message, TraceSeverity traceSeverity)
        {
            // Reads EndpointInfo without a null check; WriteExecutionTrace calls this only after
            // CanWriteTrace has confirmed EndpointInfo is set.
            return new TraceItem
            {
                CreateDtTm = DateTime.Now,
                Message = message,
                ServerName = JaldaLinContext.ServerName,
                TraceSessionId = request.EndpointInfo.TraceSessionId,
                Severity = traceSeverity,
                RequestId = request.RequestId.ToString(),
            };
        }

        public static TraceItem BuildException(this EndpointRequest request, Exception ex)
        {
            return new TraceItem
            {
                CreateDtTm = DateTime.Now,
                Message = ex.Message,
                ServerName = JaldaLinContext.ServerName,
                TraceSessionId = GetTraceSessionId(request),
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex),
            };
        }

        public static long GetTraceSessionId(EndpointRequest request)
        {
            // -1 stands in for the session id when SetEndpointInfo has not set runtime info, so
            // exception traces can still be built.
            return request.EndpointInfo?.TraceSessionId ?? -1;
        }

        public static void WriteExecutionTrace(this EndpointRequest request, string message, TraceSeverity traceSeverity = TraceSeverity.Info)
        {
            var severity = traceSeverity.ToServerEventSeverity();
            if (!CanWriteTrace(request, severity))
                return;

            var item = BuildTraceItem(request, message, traceSeverity);
            JaldaLinContext.Host.JobTraceWriter.Write(item);
        }

        private static bool CanWriteTrace(EndpointRequest request, LoggingLevel severity)
        {
            if (request.EndpointInfo == null)
                return false;

            var logSeverity = JaldaLinContext.Host.ServerProfile.PublishingProperties.LogAndTraceSettings.ProcessorLogs;
            
            // A trace passes when the configured level equals the mapped severity or is Verbose,
            // and Off blocks everything. For example, with the level set to Error, Info and
            // Warning traces (both mapped to Info) are dropped and Error traces are written.
            return (logSeverity == severity || logSeverity == LoggingLevel.Verbose) && logSeverity != LoggingLevel.Off;
        }

        private static LoggingLevel ToServerEventSeverity(this TraceSeverity severity)
        {
            // Warning maps to Info, and any unlisted severity is treated as an error.
            return severity switch
            {
                TraceSeverity.Info or TraceSeverity.Warning => LoggingLevel.Info,
                TraceSeverity.Error => LoggingLevel.Error,
                _ => LoggingLevel.Error
            };
        }
    }
}
