using Selmerel.DataContracts;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.Features;

/// <summary>
/// Asks the model for a sample transactional schema script for a given industry, table count and
/// provider.
/// </summary>
public class OLTPScriptGenerator : OpenAiProcessor
{
    private string industry;
    private int tables;
    private readonly string provider;

    protected override string PromptName => "CreateSampleOLTPSystem";

    
    public OLTPScriptGenerator(AiPromptManager manager, string industry, int tables, string provider) 
        : base(manager)
    {
        this.industry = industry;
        this.tables = tables;
        this.provider = provider;
        // Set the temperature to 0 for a one-time completedResponse
        Sdk.Options.Temperature = 0; 
        Sdk.Options.MaxTokens = 2048; // Increase the maximum token value to allow larger script generation
    }

    public async Task<string?> Generate()
    {
        try
        {
            var prompts = PromptManager.Get(PromptName, industry, tables.ToString(), provider);

            var systemPrompt = prompts.parameterizedPrompt;
            var userPrompt = prompts.uniqueKey;
            // A missing system prompt gives null instead of an empty request.
            if (systemPrompt == null) return null;

            // Use only the first line of the system prompt
            var statement = systemPrompt.Trim().Split("\n").First();
            return await GetResult((statement, userPrompt));
        }
        catch (Exception e)
        {
            // Any failure, including in GetResult, comes back as null, so callers cannot tell a
            // failure from an empty answer.
            return null;
        }

    }

}
