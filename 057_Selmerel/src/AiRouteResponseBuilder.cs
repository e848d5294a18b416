/*
 * Sends a query and its outlets through the fixed AiRouteResponseBuilder prompt. Replies are
 * capped at 1024 tokens with temperature 0 and are parsed as QueryResult.
 */
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataTransfer.AIFeatures;
using System.Threading;

public class AiRouteResponseBuilder : OpenAiProcessor
{
    public AiRouteResponseBuilder(AiPromptManager manager) : base(manager)
    {
        Sdk.Options.MaxTokens = 1024;
        Sdk.Options.Temperature = 0;
       
    }

    protected override string PromptName => "AiRouteResponseBuilder";

    public async Task<QueryResult> Build(string query,string outlets, CancellationToken token = default)
    {
        // Arguments are passed positionally, query before outlets.
        var result = await GetResult<QueryResult>(token,query, outlets);
        return result;
    }
}
