/*
 * Prompt-builder settings: the prompt text and the list of models named to generate prompts.
 */
namespace Selmerel.Transfer.AiAgent;

public class PromptBuilderSettings
{
    public string Prompt { get; set; }

    public List<LlmConfig> GeneratorLlms { get; set; } = new List<LlmConfig>();
}

public class LlmConfig
{
    public string Name { get; set; }
}
