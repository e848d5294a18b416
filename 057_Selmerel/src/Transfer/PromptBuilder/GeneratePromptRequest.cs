/*
 * Describes a prompt-generation request with an identifier, instructions, an optional existing
 * prompt and target model ids.
 */
namespace Selmerel.Transfer.PromptBuilder;

public record GeneratePromptRequest
{
    private readonly Guid _id;
    private readonly string _instructions;
    private readonly string? _existingPrompt;
    private readonly List<Guid> _llmModelIds;

    /// <summary>
    /// Defaults are a new Guid, empty instructions and an empty model list; initializer values
    /// replace them, and ExistingPrompt stays null unless given.
    /// </summary>
    public GeneratePromptRequest()
    {
        _id = Guid.NewGuid();
        _instructions = string.Empty;
        _llmModelIds = new();
    }

    public Guid Id { get => _id; init => _id = value; }

    public string Instructions { get => _instructions; init => _instructions = value; }

    public string? ExistingPrompt { get => _existingPrompt; init => _existingPrompt = value; }

    public List<Guid> LlmModelIds { get => _llmModelIds; init => _llmModelIds = value; }
}
