/*
 * Plain holder of an updated and an original prompt string, unvalidated.
 */
namespace Selmerel.Core;

public class GenerateRevisedPromptModel
{
    public string updatedPrompt { get; set; }

    public string originalPrompt { get; set; }
}
