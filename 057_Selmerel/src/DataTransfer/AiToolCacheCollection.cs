/*
 * Indexes cached tool-flow processes by tool name, using the function definition's name while the
 * request has no runtime info yet.
 */
using Selmerel.Transfer.Server;
using AiToolServerComponent = Selmerel.Core.AI.MCP.ServerComponentAiToolFlow;

namespace Selmerel.DataTransfer;

internal class AiToolCacheCollection : ProcessCacheCollectionBase<CachedAiToolFlowProcess, AiToolCallRequest>
{
    protected override string GetRequestKey(AiToolCallRequest request)
    {
        var key = request.RuntimeInfo?.ToolName ?? request.FunctionDefinition.Name;
        return key;
    }
}
