/*
 * Adds process reuse to the tool-flow pipeline manager. Deposit resets a finished process and
 * stores it in a per-host cache. Retrieve takes a cached process for the requested tool, or builds
 * and initializes a new one on a miss. A retrieved process is removed from the cache, so only one
 * caller holds it until it is deposited again. Before handing it back, Retrieve validates its
 * state and binds the new request's cancellation token.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;
using AiToolServerComponent = Selmerel.Core.AI.MCP.ServerComponentAiToolFlow;

namespace Selmerel.DataTransfer;

internal class AiToolFlowCacheManager : AiToolFlowPipelineManager
{
    private readonly AiToolFlowProcessCache _Processes;


    public AiToolFlowCacheManager(IServerComponentHost host, AiToolServerComponent manager) : base(manager, host)
    {
        _Processes = new AiToolFlowProcessCache(host);
        Host = host;
    }

    private IServerComponentHost Host { get; }

    internal override void Deposit(AiToolFlowServerProcess process, AiToolCallRequest request)
    {
        var cachedProcess = new CachedAiToolFlowProcess(process, request);

        // Reset clears per-call state, including ParamsKey, before the process becomes available
        // to later requests.
        cachedProcess.Reset();

        _Processes.Add(cachedProcess, request);
    }

    internal override AiToolFlowServerProcess Retrieve(AiToolCallRequest request)
    {
        var process = RetrieveProcess(request);

        // Validation and token binding run for both cache hits and freshly built processes.
        process.ValidateProcessState();
        process.SetCancellationToken(request);

        return (AiToolFlowServerProcess)process.PipelineProcess;
    }

    public override ServerComponentStatusInfo GetStatusInfo()
    {
        var policy = Host.ServerProfile.PublishingProperties.CachePolicy;

        var status = new ServerComponentStatusInfo();

        // Reports the configured capacity alongside the live count; the cache uses the same
        // NonPaginatedPipelineCapacity as its overflow limit.
        status.AddValue("AiToolFlowCacheSize", policy.NonPaginatedPipelineCapacity);
        status.AddValue("CachedAiToolFlows", _Processes.Count);

        return status;
    }

    private CachedAiToolFlowProcess RetrieveProcess(AiToolCallRequest request)
    {
        request.WriteExecutionTrace(Strings.TryTakePipelineFromCache);

        var process = GetProcess(request);

        if (process == null)
        {
            request.WriteExecutionTrace(Strings.PipelineCacheMiss);
            
            // On a miss the process is built from request.RuntimeInfo, so the request must already
            // be initialized.
            var aiToolProcess = CreateProcess(request.RuntimeInfo);
            
            process = new CachedAiToolFlowProcess(aiToolProcess, request);

            process.Initialize();
        }
        else
        {
            // A cache hit keeps the already built process and only reinitializes it, instead of
            // running the full Initialize.
            process.Reinitialize();
        }

        return process;
    }

    private CachedAiToolFlowProcess GetProcess(AiToolCallRequest request)
    {
        return _Processes.GetOrDefault(request);
    }

    public override void DisposePipeline(string resource, RestMethod restMethod)
    {
        // resource is the tool name (pipeline name)
        var toolName = resource;
        // Clears the tool from both the generic cache and the tool-name index.
        _Processes.ClearTool(toolName);
    }
    
    /// <summary>
    /// Disposes all cached processes for a specific tool by name.
    /// </summary>
    public void DisposePipelineByToolName(string toolName)
    {
        _Processes.ClearTool(toolName);
    }
}
