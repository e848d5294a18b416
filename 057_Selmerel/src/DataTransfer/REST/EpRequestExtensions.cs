using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Builds trace items for endpoint requests and writes them to the host's job trace writer when
    /// the processor logging level allows it. WriteExecutionTrace maps the trace severity to a
    /// logging level, checks it, then builds and writes the item.
    /// </summary>
    public static class EpRequestExtensions
    {
        /// <summary>
        /// Reads EndpointInfo without a null check; WriteExecutionTrace calls this only after
        /// CanWriteTrace has confirmed that EndpointInfo is set.
        /// </summary>
        public static TraceItem BuildTraceItem(this EndpointRequest request, string message, TraceSeverity traceSeverity) => new TraceItem()
        {
            CreateDtTm = DateTime.Now,
            Message = message,
            ServerName = TenantContext.TenantName,
            TraceSessionId = request.EndpointInfo.TraceSessionId,
            Severity = traceSeverity,
            RequestId = request.RequestId.ToString()
        };

        public static TraceItem BuildException(this EndpointRequest request, Exception ex) => new TraceItem()
        {
            CreateDtTm = DateTime.Now,
            Message = ex.Message,
            ServerName = TenantContext.TenantName,
            TraceSessionId = GetTraceSessionId(request),
            Severity = TraceSeverity.Error,
            ErrorInfo = new ErrorInfo(ex)
        };

        /// <summary>
        /// -1 marks a trace that has no endpoint session.
        /// </summary>
        private static long GetTraceSessionId(EndpointRequest request) => request.EndpointInfo?.TraceSessionId ?? -1L;

        public static void WriteExecutionTrace(this EndpointRequest request, string message, TraceSeverity traceSeverity = TraceSeverity.Info)
        {
            if (!CanWriteTrace(request, traceSeverity.ToServerEventSeverity()))
                return;

            var traceItem = request.BuildTraceItem(message, traceSeverity);
            // If there is no host, nothing is written.
            request.Host?.JobTraceWriter.Write(traceItem);
        }

        private static bool CanWriteTrace(EndpointRequest request, LoggingLevel severity)
        {
            if (request.EndpointInfo == null)
                return false;
            var loggingLevel = request.Host?.ServerProfile.PublishingProperties.LogAndTraceSettings.ProcessorLogs;

            // Matching is by equality, not threshold. With the level configured as Error, an Info
            // message is skipped and an Error message is written. Verbose admits both. A missing
            // host gives a null level, so nothing is written.
            return (loggingLevel == severity || loggingLevel == LoggingLevel.Verbose)
                   && loggingLevel != LoggingLevel.Off;
        }

        private static LoggingLevel ToServerEventSeverity(this TraceSeverity severity)
            => severity switch
            {
                TraceSeverity.Debug => LoggingLevel.Info,
                TraceSeverity.Info => LoggingLevel.Info,
                TraceSeverity.Error => LoggingLevel.Error,
                _ => LoggingLevel.Error
            };
    }
}
