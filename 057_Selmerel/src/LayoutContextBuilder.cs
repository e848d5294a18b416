/*
 * Sends column headers through the LayoutContextBuilder prompt, capped at 1024 tokens with
 * temperature 0, and returns the reply parsed as LayoutContextBuilderResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataTransfer.AIFeatures;
using System.Linq;
using System.Threading;

public class LayoutContextBuilder : OpenAiProcessor
{
    public LayoutContextBuilder(AiPromptManager manager) : base(manager)
    {
        Sdk.Options.MaxTokens = 1024;
        Sdk.Options.Temperature = 0.0;
    }

    protected override string PromptName => "LayoutContextBuilder";

    public async Task<LayoutContextBuilderResult> Build(List<string> headers,CancellationToken token=default)
    {
        // The headers become one comma-separated string: [Name, Age] gives "Name, Age", an empty
        // list gives an empty string, and a null list throws.
        var columns = string.Join(", ", headers);
     
        var result = await GetResult<LayoutContextBuilderResult>(token, columns);
        
        return result;
    }  
}
