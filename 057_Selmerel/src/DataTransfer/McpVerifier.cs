/*
 * Checks an LLM-call flow node's function list against the tools that McpMethodHandler reports.
 * Each node function is treated as a "Category.Name" string, and one without an exact match among
 * the server tool definitions is recorded as an error under the node's name on the shared
 * FlowDocumentVerifier.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer;

public class McpVerifier
{
    private readonly AiFlowItemDataLlmCall _itemData;
    private readonly IServerComponentHost _host;
    private readonly FlowDocumentVerifier _verifier;

    public McpVerifier(AiFlowItemDataLlmCall itemData, FlowDocumentVerifier verifier)
    {
        _itemData = itemData;
        _host = verifier.Host;
        _verifier = verifier;
    }

    public bool Verify()
    {
        var serverFunctions = McpMethodHandler.Instance.GetToolDefinitions();
        var nodeFunctions = _itemData.Template.Functions;
        
        // Example: a server tool with Category "Files" and Name "Read" matches node function
        // "Files.Read" but not "files.read"; with no server tools, All is true, so every node
        // function is reported.
        var unavailableFunctions = nodeFunctions
            .Where(nodeFunction => serverFunctions.All(serverFunction 
                => serverFunction.Category + "." + serverFunction.Name != nodeFunction))
            .ToList();

        unavailableFunctions.ForEach(f =>
        {
            _verifier.AddError(_itemData.Name,
                $"Function '{f}' is not available on the server.");
        });
        
        return false;
    }
}
