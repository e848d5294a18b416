/*
 * Carries a batch run's inputs as three lists, each starting empty; a value given at
 * initialization replaces a list, and the getters return the stored list itself, so callers can
 * add to it.
 */
namespace Selmerel.Transfer.PromptBuilder;

public record BatchTestRequest
{
    private readonly List<string> _promptTemplates = new();
    private readonly List<string> _testMessages = new();
    private readonly List<Guid> _llmModelIds = new();

    public List<string> PromptTemplates { get => _promptTemplates; init => _promptTemplates = value; }

    public List<string> TestMessages { get => _testMessages; init => _testMessages = value; }

    public List<Guid> LlmModelIds { get => _llmModelIds; init => _llmModelIds = value; }
}
