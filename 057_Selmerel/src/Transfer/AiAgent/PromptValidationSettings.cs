/*
 * Names the validation model and the test cases; the case list can only be added to.
 */
namespace Selmerel.Transfer.AiAgent;

public class PromptValidationSettings
{
    public LlmConfig ValidationLlm { get; set; } = new LlmConfig();

    public List<ValidationTestCase> TestCases { get; } = new List<ValidationTestCase>();
}
