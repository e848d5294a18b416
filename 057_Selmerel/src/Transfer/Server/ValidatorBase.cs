/*
 * Shared base for request validators. It holds the endpoint manager and its host, and writes info
 * and error trace items for a request when the host's request-validator log level allows them.
 * Subclasses implement Validate and call AddInfo and AddError around their checks.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
	internal abstract class ValidatorBase : IEndpointRequestValidator, IDiagnosticLogger
	{
		protected readonly ServerComponentApiEndpointManagerBase EndpointManager;
		protected readonly IServerComponentHost Host;

		private IJobTraceWriter Tracer => Host.JobTraceWriter;

		protected ValidatorBase(ServerComponentApiEndpointManagerBase epManager)
		{
			EndpointManager = epManager;
			Host = epManager.Host;
		}

		public bool CanWriteTrace(EndpointRequest request, LoggingLevel severity)
		{
			// Requests with no endpoint info are never traced.
			if (request.EndpointInfo == null)
			{
				return false;
			}

			var traceLevel = EndpointManager.Host.ServerProfile.PublishingProperties.LogAndTraceSettings.RequestValidatorLogs;

			// Example: a level of Error lets error traces through but drops info; Verbose lets
			// both through; Off drops everything.
			return (traceLevel == severity || traceLevel == LoggingLevel.Verbose) && traceLevel != LoggingLevel.Off;
		}

		public void AddInfo(EndpointRequest request, string message)
		{
			if (!CanWriteTrace(request, LoggingLevel.Info))
			{
				return;
			}

			var trace = request.BuildTraceItem(message, TraceSeverity.Info);
			Tracer.Write(trace);
		}

		public void AddError(EndpointRequest request, string message)
		{
			if (!CanWriteTrace(request, LoggingLevel.Error))
			{
				return;
			}

			var trace = request.BuildTraceItem(message, TraceSeverity.Error);
			Tracer.Write(trace);
		}

		public abstract EndpointResponse Validate(EndpointRequest request);
	}
}
