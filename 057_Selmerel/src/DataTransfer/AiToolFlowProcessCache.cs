/*
 * Stores idle tool-flow processes in the generic process cache and mirrors each one in a tool-name
 * index, keeping the two in step on add, remove and clear. Lookups go through the index and remove
 * the hit, so a cached process is handed out at most once per deposit. Overflow and expiry limits
 * come from the host's non-paginated pipeline cache policy.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

internal class AiToolFlowProcessCache : ProcessCacheGenericBase<CachedAiToolFlowProcess, AiToolCallRequest>
{
    private readonly AiToolCacheCollection _Tools = new ();
    private readonly object _Locker = new ();

    public AiToolFlowProcessCache(IServerComponentHost host) : base(host)
    {
    }

    protected override int TimeToLive => Policy.TimeToLiveNonPagintatedPipeline;

    protected override bool IsOverflowing
    {
        get
        {
            lock (_Locker)
                return MruList.Count > Policy.NonPaginatedPipelineCapacity;
        }
    }

    public override CachedAiToolFlowProcess GetOrDefault(AiToolCallRequest request)
    {
        var cachedProcess = _Tools.GetOrDefault(request);

        if (cachedProcess != null)
        {
            // Removing by Id also drops the process from the tool index through the Remove
            // override below.
            Remove(cachedProcess.Id);
        }
        
        return cachedProcess;
    }

    protected override CachedAiToolFlowProcess Remove(Guid requestId)
    {
        var process = base.Remove(requestId);

        if (process != null)
            _Tools.Remove(process);

        return process;
    }

    public override void Add(CachedAiToolFlowProcess process, AiToolCallRequest request)
    {
        base.Add(process, request);

        _Tools.Add(process);
    }

    public void ClearTool(string toolName)
    {
        Clear(toolName);
        // The base clear and the index clear both use the tool name, matching
        // CachedAiToolFlowProcess.GetCacheKey.
        _Tools.Clear(toolName);
    }

    protected override bool IsExpired(CachedAiToolFlowProcess process)
    {
        // The time-to-live is compared in milliseconds: with a value of 30000, a process last used
        // 30 seconds ago counts as expired.
        return (DateTime.Now - process.LastUsedAt).TotalMilliseconds >= Policy.TimeToLiveNonPagintatedPipeline;
    }
}
