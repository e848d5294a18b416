/*
 * Log of a prompt generator run: for each model, the prompts it generated, and for each prompt the
 * test cases with their input, expected and actual result and pass state.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class LlmInfo : NamedBase
{
    public LlmConfig config { get; set; } = new LlmConfig();

    public List<Prompt> GeneratedPrompts { get; set; } = new List<Prompt>();
}

public class Prompt : NamedBase
{
    public string PromptText { get; set; } = string.Empty;

    public List<TestCaseResult> TestCaseInfo { get; set; } = new List<TestCaseResult>();
}

public class TestCaseResult : NamedBase
{
    public string Description { get; set; } = string.Empty;

    public string Input { get; set; } = string.Empty;

    public string Result { get; set; } = string.Empty;

    public string ExpectedResult { get; set; } = string.Empty;

    public TestCaseState Passed { get; set; }
}
