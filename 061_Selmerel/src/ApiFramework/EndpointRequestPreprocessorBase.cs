/*
 * Base class for endpoint request preprocessors. It keeps the server host for subclasses, gives
 * them the host's authorization server and marks every preprocessor as applicable unless
 * overridden. AddInfo and AddError write trace items to the host's job trace writer, but only when
 * the configured processor log level is exactly the severity being written.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.ApiFramework;

public abstract class EndpointRequestPreprocessorBase : IEndpointRequestPreprocessor, IRequestPreprocessor,
	IDiagnosticLogger
{
	protected IServerComponentHost Host { get; }
	/// <summary>
	/// Casts the host to TransferServer on every access, so with a host of any other type this
	/// property throws InvalidCastException.
	/// </summary>
	protected IAuthorizationServer Auth => ((TransferServer)Host).Auth;

	public virtual bool IsApplicable => true;

	public abstract Task<EndpointResult> Process(HttpRequestQueueMessage queueMessage, PreprocessorContext info);

	public EndpointRequestPreprocessorBase(IServerComponentHost host) => Host = host;

	/// <summary>
	/// Exact equality, not a threshold: with ProcessorLogs set to Error, AddInfo writes nothing and
	/// AddError writes. The Off test only matters when Off itself is passed as severity. Requests
	/// without EndpointInfo are never traced.
	/// </summary>
	public static bool CanWriteTrace(EndpointRequest request, LoggingLevel severity)
	{
		if (request.EndpointInfo == null)
			return false;

		LoggingLevel loggingLevel = request.Host.ServerProfile.PublishingProperties.LogAndTraceSettings.ProcessorLogs;
		return loggingLevel == severity && loggingLevel != LoggingLevel.Off;
	}

	public void AddInfo(EndpointRequest request, string message)
	{
		if (!CanWriteTrace(request, LoggingLevel.Info))
			return;

		TraceItem trace = request.BuildTraceItem(message, TraceSeverity.Info);
		request.Host.JobTraceWriter.Write(trace);
	}

	public void AddError(EndpointRequest request, string message)
	{
		if (!CanWriteTrace(request, LoggingLevel.Error))
			return;

		TraceItem trace = request.BuildTraceItem(message, TraceSeverity.Error);
		request.Host.JobTraceWriter.Write(trace);
	}
}
