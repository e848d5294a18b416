/*
 * Wraps an AI tool call request so a server process can read the request, its catalog artifact
 * path and its request record through one context object; each property reads through to the
 * wrapped request.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer;

namespace Selmerel.Core.AI.MCP;

/// <summary>
/// Runtime context for AI tool flow execution
/// </summary>
internal class AiToolFlowRuntimeContext
{
    private readonly AiToolCallRequest _request;

    public AiToolFlowRuntimeContext(AiToolCallRequest request)
    {
        _request = request;
    }

    public string CatalogArtifactPath => _request.CatalogArtifactPath;

    public AiToolCallRequest Request => _request;

    public RecordObject RequestRecord => _request.RequestRecord;
}
