/*
 * Builds AI tool flow server processes by handing the runtime info's current job, together with
 * the host stored at construction, to the ServerComponentAiToolFlow it was given.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Server;

/// <summary>
/// A process builder for AI tools.
/// </summary>
internal class AiToolProcessBuilder : DisposableBase
{
    private readonly ServerComponentAiToolFlow AiToolFlowManager;

    public AiToolProcessBuilder(IServerComponentHost host, ServerComponentAiToolFlow aiToolFlowManager)
    {
        Host = host;
        AiToolFlowManager = aiToolFlowManager;
    }
    
    private IServerComponentHost Host { get; }

    public AiToolFlowServerProcess CreateProcess(AiToolFlowRuntimeInfo info)
    {
        // Only CurrentJob is read from the runtime info.
        var job = info.CurrentJob;
        
        return AiToolFlowManager.CreateNewProcess(Host, job);
    }
}
