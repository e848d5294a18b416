/*
 * Lists the models, by name, used to execute generated prompts.
 */
namespace Selmerel.Transfer.AiAgent;

public class PromptExecutionSettings
{
    public List<LlmConfig> ExecutionLlms { get; set; } = new List<LlmConfig>();
}
