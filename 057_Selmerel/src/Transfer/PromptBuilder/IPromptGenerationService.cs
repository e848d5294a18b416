using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.PromptBuilder;

public interface IPromptGenerationService
{
    /// <summary>
    /// Generates a prompt for the given topic, purpose, audience, tone, and length.
    /// </summary>
    Task<List<GeneratePromptResult>> GeneratePromptsAsync(GeneratePromptRequest request);
}
