/*
 * Supplies processes for AI tool calls without caching. Retrieve builds and initializes a fresh
 * process for each request, and Deposit keeps nothing. The status and dispose hooks return empty
 * results or do nothing. AiToolFlowCacheManager overrides these hooks and reuses CreateProcess for
 * its cache misses.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using AiToolServerComponent = Selmerel.Core.AI.MCP.ServerComponentAiToolFlow;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public class AiToolFlowPipelineManager
{
    private readonly IServerComponentHost _host;
    private readonly AiToolServerComponent _manager;

    internal AiToolFlowPipelineManager(AiToolServerComponent manager, IServerComponentHost host)
    {
        _manager = manager;
        _host = host;
    }

    internal virtual AiToolFlowServerProcess Retrieve(AiToolCallRequest request)
    {
        var aiToolProcess = CreateProcess(request.RuntimeInfo);
            
        aiToolProcess.Initialize();
        
        return aiToolProcess;
    }

    internal virtual void Deposit(AiToolFlowServerProcess process, AiToolCallRequest request)
    {
    }

    public virtual ServerComponentStatusInfo GetStatusInfo()
    {
        return new ServerComponentStatusInfo();
    }

    public virtual void DisposePipeline(string resource, RestMethod restMethod)
    {
    }

    internal AiToolFlowServerProcess CreateProcess(AiToolFlowRuntimeInfo info)
    {
        try
        {
            // The builder is disposed after each build; any failure, including one from the
            // builder, is rethrown wrapped in a TransferException so callers handle one exception
            // type.
            using (var builder = new AiToolProcessBuilder(_host, _manager))
                return builder.CreateProcess(info);
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }
}
