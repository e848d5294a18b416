/*
 * Runs the prompt whose name is given per instance through the OpenAiProcessor pipeline. Replies
 * are capped at 1024 tokens with temperature 0 and are returned parsed as QueryResult.
 */
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataTransfer.AIFeatures;
using System.Threading;

public class AiInferenceGenerator : OpenAiProcessor
{
    public AiInferenceGenerator(AiPromptManager manager, string basePrompt) : base(manager)
    {
        Sdk.Options.MaxTokens = 1024;
        Sdk.Options.Temperature = 0;
        BasePrompt = basePrompt;
    }

    private string BasePrompt { get; set; }

    protected override string PromptName => BasePrompt;

    public async Task<QueryResult> Build(string queryCount, string query,CancellationToken token=default)
    {
        // The two strings are passed positionally, queryCount before query.
        var result = await GetResult<QueryResult>(token, queryCount, query);
        return result;
    }
}
