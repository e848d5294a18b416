/*
 * Handles the built-in Discover tool call by passing the Keywords argument, with a count of 10, to
 * the AI resource catalog and returning the matching signatures as a JSON tool list.
 */
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;

namespace Selmerel.AI.Tools;

internal class DiscoveryExecuter: BuiltInFunctionExecuter
{
    public DiscoveryExecuter(AiAgentSession session) : base(session)
    {
    }

    public override Task Execute(FunctionDefinition function)
    {
        // First throws when no parameter is named exactly Keywords.
        var support = function.Parameters.First(p => p.Name == "Keywords");

        var tools = Host.ResourceCatalogAi.GetToolSignatures(10, support.Value.ToString());

        var signatures = LlmToolGenerator.GenerateToolsSpecification(tools);
        
        ToolCallResult = JsonConvert.SerializeObject(signatures.ToList());

        return Task.CompletedTask;
    }

    protected override string BuiltInFunctionName => "Discover";

}
