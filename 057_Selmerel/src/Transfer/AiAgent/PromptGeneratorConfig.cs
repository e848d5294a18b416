/*
 * Groups a named prompt generator's settings for building, validating and executing prompts, each
 * set created empty by default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class PromptGeneratorConfig : NamedBase
{
    public PromptBuilderSettings PromptBuilder { get; set; } = new PromptBuilderSettings();

    public PromptValidationSettings PromptValidationSettings { get; set; } = new PromptValidationSettings();

    public PromptExecutionSettings PromptExecutionSettings { get; set; } = new PromptExecutionSettings();
}
