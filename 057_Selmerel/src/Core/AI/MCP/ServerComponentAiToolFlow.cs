using System.Buffers;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Core;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.Core.AI.MCP;

internal class ServerComponentAiToolFlow : ServerComponentJobManagerBase
{
    protected AiToolFlowPipelineManager PipelineManager;

    /// <summary>
    /// Gets the number of pipelines currently being processed concurrently
    /// </summary>
    public long ConcurrentActivePipelines;

    public override void JobPulse()
    {

    }

    public override void ShortJobInfoCachePulse()
    {
    }

    protected override ServerComponentTypes ComponentType { get; } = ServerComponentTypes.AiToolFlow;

    public ServerComponentAiToolFlow(IServerComponentHost host, ErrorInfo errorInfo = null)
        : base(host, errorInfo)
    {
        // The pipeline manager is created in the constructor, so a NullServerComponentAiToolFlow
        // also builds a cache manager even though it never uses it.
        PipelineManager = CreatePipelineManager();
    }

    protected AiToolFlowPipelineManager CreatePipelineManager()
    {
        return new AiToolFlowCacheManager(Host, this);
    }

    public virtual void Process(AiToolCallRequest request)
    {
        request.WriteExecutionTrace(Localizable.Strings.ServiceContextBuilt);
        // A new execution processor is created for each request; the cached pipelines live in
        // PipelineManager, not in the processor.
        var pipeline = new AiToolFlowExecutionProcessor(Host, this);
        pipeline.Process(request);
    }

    #region Pipeline Management

    /// <summary>
    /// Takes a posted request and assigns an appropriate pipeline manager to it
    /// </summary>
    /// <param name="request"></param>
    /// <returns>Manager responsible for processing the request</returns>
    internal AiToolFlowServerProcess GetOrCreateServerProcess(AiToolCallRequest request)
    {
        return PipelineManager.Retrieve(request);
    }

    /// <summary>
    /// Creates a new process for a request
    /// </summary>
    /// <returns></returns>
    internal AiToolFlowServerProcess CreateNewProcess(IServerComponentHost host, Job job)
    {
        var process = CreateProcess(host, job);
        AttachEventHandlers(process);

        // The cast assumes that CreateProcess returns an AiToolFlowServerProcess for this
        // component type; any other type throws InvalidCastException.
        return (AiToolFlowServerProcess)process;
    }

    /// <summary>
    /// Decrements the count of concurrent active pipelines
    /// </summary>
    public void DecrementPipelineCount()
    {
        Interlocked.Decrement(ref ConcurrentActivePipelines);
    }

    /// <summary>
    /// Increments the count of concurrent active pipelines
    /// </summary>
    public void IncrementPipelineCount()
    {
        Interlocked.Increment(ref ConcurrentActivePipelines);
    }

    /// <summary>
    /// Deposits a pipeline to the manager
    /// </summary>
    /// <param name="process"></param>
    internal void Return(AiToolFlowServerProcess process, AiToolCallRequest request)
    {
        // A null process is ignored, so nothing is put back into the cache.
        if (process is null)
        {
            return;
        }

        PipelineManager.Deposit(process, request);
    }

    #endregion

    #region Cache Management

    /// <summary>
    /// Gets the current status information about cached AI Tool Flow pipelines
    /// </summary>
    public ServerComponentStatusInfo GetAiToolFlowCacheStatusInfo()
    {
        return PipelineManager.GetStatusInfo();
    }

    /// <summary>
    /// Invalidates cache by tool name
    /// </summary>
    public void InvalidateCache(string toolName)
    {
        // Only the cache manager supports invalidation; any other pipeline manager leaves this
        // call with no effect.
        if (PipelineManager is AiToolFlowCacheManager cacheManager)
        {
            cacheManager.DisposePipelineByToolName(toolName);
        }
    }

    #endregion
}

/// <summary>
/// Null implementation of ServerComponentAiToolFlow that handles disabled components gracefully
/// </summary>
internal class NullServerComponentAiToolFlow : ServerComponentAiToolFlow
{
    public NullServerComponentAiToolFlow(IServerComponentHost host, ErrorInfo errorInfo = null)
        : base(host, errorInfo)
    {
    }

    /// <summary>
    /// Finishes the request with an error result and never touches pipelines or the active-pipeline
    /// count. A request without a TaskCompletionSource receives no response.
    /// </summary>
    public override void Process(AiToolCallRequest request)
    {
        // Return error response instead of processing
        var errorResponse = new AiToolCallResponse
        {
            Success = false,
            Result = null,
            ErrorMessage = "AI Tool Flow component is not available on this server. Please contact support."
        };

        // Complete the task with error response
        request.TaskCompletionSource?.TrySetResult(errorResponse);
    }
}
