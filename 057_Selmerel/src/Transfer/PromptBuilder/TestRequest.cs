/*
 * Pairs a prompt template and a test message with the model ids to run them against; the template
 * defaults to empty and the id list to an empty list.
 */
namespace Selmerel.Transfer.PromptBuilder;

public record TestRequest
{
    private readonly string _promptTemplate = string.Empty;
    private readonly string _testMessage;
    private readonly List<Guid> _llmModelIds = new();

    public string PromptTemplate { get => _promptTemplate; init => _promptTemplate = value; }

    public string TestMessage { get => _testMessage; init => _testMessage = value; }

    public List<Guid> LlmModelIds { get => _llmModelIds; init => _llmModelIds = value; }
}
