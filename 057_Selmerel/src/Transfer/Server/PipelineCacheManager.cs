/*
 * Keeps built endpoint processes between requests. Non-paginated or finished processes are reset
 * and parked in one cache, while paginated processes that are still running go to a separate
 * active cache so a later page request resumes them. Retrieve takes a process out of a cache,
 * building and initializing a new one on a miss. Deposit is needed afterwards to put the process
 * back.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
namespace Selmerel.Transfer.Server;

internal class PipelineCacheManager : PipelineManager
{
	private readonly ProcessCache _Processes;

	private readonly ActiveProcessCache _ActiveProcesses;

	private IServerComponentHost Host { get; }

	public PipelineCacheManager(IServerComponentHost host, ServerComponentApiEndpointManagerBase manager)
		: base(manager)
	{
		_ActiveProcesses = new ActiveProcessCache(host);
		_Processes = new ProcessCache(host);
		Host = host;
	}

	public override void Deposit(CachedProcessEndpoint processEndpoint, EndpointRequest request)
	{
		// A running paginated process keeps its state so later pages can continue; anything else
		// is reset before it can be reused.
		if (processEndpoint != null && processEndpoint.IsPaginated && processEndpoint.IsRunning)
		{
			_ActiveProcesses.Add(processEndpoint, request);
			return;
		}
		processEndpoint.Reset();
		_Processes.Add(processEndpoint, request);
	}

	public override CachedProcessEndpoint Retrieve(EndpointRequest request)
	{
		CachedProcessEndpoint cachedProcessEndpoint = RetrieveProcess(request);
		cachedProcessEndpoint.ValidateProcessState();
		cachedProcessEndpoint.SetCancellationToken(request);
		return cachedProcessEndpoint;
	}

	public override ServerComponentStatusInfo GetStatusInfo()
	{
		PipelineCachePolicy cachePolicy = Host.ServerProfile.PublishingProperties.CachePolicy;
		ServerComponentStatusInfo serverComponentStatusInfo = new ServerComponentStatusInfo();
		serverComponentStatusInfo.AddValue("Non Paginated Cache Size", cachePolicy.NonPaginatedPipelineCapacity, DataType.Integer);
		serverComponentStatusInfo.AddValue("Paginated Cache Size", cachePolicy.PaginatedPipelineCapacity, DataType.Integer);
		serverComponentStatusInfo.AddValue("Cached Non Paginated Pipelines", _Processes.Count, DataType.Integer);
		serverComponentStatusInfo.AddValue("Cached Paginated Pipelines", _ActiveProcesses.Count, DataType.Integer);
		return serverComponentStatusInfo;
	}

	private CachedProcessEndpoint RetrieveProcess(EndpointRequest info)
	{
		info.WriteExecutionTrace(Strings.TryTakePipelineFromCache);
		CachedProcessEndpoint cachedProcessEndpoint = GetProcess(info);
		if (cachedProcessEndpoint == null)
		{
			info.WriteExecutionTrace(Strings.PipelineCacheMiss);
			cachedProcessEndpoint = CreateProcess(info);
			cachedProcessEndpoint.Initialize();
		}
		else if (!cachedProcessEndpoint.IsRunning)
		{
			// A cached process that is not running is reinitialized, while a running one, a
			// paginated continuation, is returned as it is.
			cachedProcessEndpoint.Reinitialize();
		}
		return cachedProcessEndpoint;
	}

	private CachedProcessEndpoint GetProcess(EndpointRequest info)
	{
		if (!info.IsPaginated())
		{
			return _Processes.GetOrDefault(info);
		}
		// Paginated requests prefer a running process from the active cache and fall back to an
		// idle one from the ordinary cache.
		return _ActiveProcesses.GetOrDefault(info) ?? _Processes.GetOrDefault(info);
	}

	public override void DisposePipeline(string resource, RestMethod restMethod)
	{
		// Only the non-paginated cache is cleared. The identifier is a slash, the resource and the
		// method's description text, joined with no separator.
		string identifier = "/" + resource + EnumProcessor.GetDescription(restMethod);
		_Processes.ClearEndpoint(identifier);
	}
}
