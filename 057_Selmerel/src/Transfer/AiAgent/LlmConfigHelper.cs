/*
 * Looks up named LLM configurations and reports each one as a name, provider and model. Every
 * Get…LlmInfo method passes a fixed or caller-given name to GetLlmInfo. GetLlmInfo searches the
 * tenant's general configurations, or failing that the current server's, for the first entry with
 * exactly that name.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class LlmConfigInfo
{
    public string Name { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string Model { get; set; } = string.Empty;

    /// <summary>
    /// IsValid is false for the fallback results GetLlmInfo returns when no configuration is found,
    /// because those set only Name and leave Provider and Model empty.
    /// </summary>
    public bool IsValid => !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Provider) &&
                           !string.IsNullOrEmpty(Model);
}

public class LlmConfigHelper : ILlmConfigHelper
{
    public LlmConfigInfo GetLlmInfo(string llmName)
    {
        // The tenant's configuration takes precedence; the current server's is used only when the
        // tenant lookup yields null, and if both are null the name-only fallback below is
        // returned.
        var generalConfigurations = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations ?? JaldaLinContext.Client.Servers.Current?.GeneralConfigurations;
        if (generalConfigurations == null)
            return new LlmConfigInfo { Name = llmName };

        var llmConfiguration = generalConfigurations.LlmConfigurations
            .FirstOrDefault(c => c.Name == llmName);

        // The name match uses string equality, so it is ordinal and case-sensitive; when names are
        // duplicated, the first entry wins.
        if (llmConfiguration == null)
            return new LlmConfigInfo { Name = llmName };

        return new LlmConfigInfo
        {
            Name = llmConfiguration.Name,
            Provider = llmConfiguration.SelectedProvider,
            Model = llmConfiguration.SelectedModel
        };
    }

    public LlmConfigInfo GetThinkingLlmInfo()
    {
        return GetLlmInfo("ThinkingLlm");
    }

    public LlmConfigInfo GetCompletionLlmInfo()
    {
        return GetLlmInfo("CompletionLlm");
    }

    public LlmConfigInfo GetClassificationLlmInfo()
    {
        return GetLlmInfo("ClassificationLlm");
    }

    public LlmConfigInfo GetGenerationLlmInfo()
    {
        return GetLlmInfo("GenerationLlm");
    }

    public LlmConfigInfo GetSummarizationLlmInfo()
    {
        return GetLlmInfo("SummarizationLlm");
    }

    public LlmConfigInfo GetOcrLlmInfo()
    {
        return GetLlmInfo("OcrLlm");
    }

    public LlmConfigInfo GetCodingLlmInfo()
    {
        return GetLlmInfo("CodingLlm");
    }

    public LlmConfigInfo GetCustomLlmInfo(string customLlmName)
    {
        return GetLlmInfo(customLlmName);
    }
}
