/*
 * A pipeline manager that caches nothing: every Retrieve builds and initializes a fresh endpoint
 * process, and Deposit, DisposePipeline and GetStatusInfo do no work; PipelineCacheManager
 * overrides these to add reuse.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
namespace Selmerel.Transfer.Server;

internal class PipelineManager : IPipelineManager
{
	private readonly IServerComponentHost Host;

	protected ServerComponentApiEndpointManagerBase _manager;

	public PipelineManager(ServerComponentApiEndpointManagerBase manager)
	{
		_manager = manager;
	}

	public virtual CachedProcessEndpoint Retrieve(EndpointRequest info)
	{
		CachedProcessEndpoint cachedProcessEndpoint = CreateProcess(info);
		cachedProcessEndpoint.Initialize();
		return cachedProcessEndpoint;
	}

	public virtual void Deposit(CachedProcessEndpoint pipeline, EndpointRequest info)
	{
	}

	public virtual ServerComponentStatusInfo GetStatusInfo()
	{
		return new ServerComponentStatusInfo();
	}

	public virtual void DisposePipeline(string resource, RestMethod restMethod)
	{
	}

	protected CachedProcessEndpoint CreateProcess(EndpointRequest info)
	{
		try
		{
			using EndpointProcessBuilder endpointProcessBuilder = new EndpointProcessBuilder(Host, _manager);
			// The builder is disposed when the block exits, after the process has been wrapped.
			EndpointServerProcess process = endpointProcessBuilder.CreateProcess(info.EndpointInfo);
			return new CachedProcessEndpoint(process, info);
		}
		catch (Exception ex)
		{
			// Any failure while building, including one inside the builder, surfaces as a
			// TransferException that wraps the original exception.
			throw new TransferException(ex, null);
		}
	}
}
