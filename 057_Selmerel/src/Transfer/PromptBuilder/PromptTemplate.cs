using System.Text.Json.Serialization;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents a template.
/// </summary>
public record PromptTemplate : IHasMcpFunctions
{    
    /// <summary>
    /// Gets the ID of the template.
    /// </summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the name of the template.
    /// </summary>
    public string? Name { get; set; } = "Prompt Template";

    /// <summary>
    /// Gets or sets the description of the template.
    /// </summary>
    public string? Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the parameters of the template.
    /// </summary>
    public List<string> Parameters { get; set; } = [];

    /// <summary>
    /// Gets the Template versions associated with the template.
    /// </summary>
    public List<PromptVersion> Versions { get; init; } = [];

    /// <summary>
    /// Gets the test messages associated with the template.
    /// </summary>
    public List<TestMessage> TestMessages { get; init; } = [];

    /// <summary>
    /// Gets the evaluations associated with the template.
    /// </summary>
    public List<EvaluationResult> Evaluations { get; init; } = [];

    /// <summary>
    /// Gets the LLMs available for this template.
    /// </summary>
    public List<LlmModel> Llms { get; init; } = [];

    /// <summary>
    /// Resolved from SelectedLlmId against Llms on every read and excluded from JSON, so only the
    /// id is stored. Yields null when no id is set or when the id matches no entry in Llms, such as
    /// after that model is removed.
    /// </summary>
    [JsonIgnore]
    public LlmModel? SelectedLlm => SelectedLlmId.HasValue
        ? Llms.FirstOrDefault(v => v.Id == SelectedLlmId.Value)
        : null;

    /// <summary>
    /// Gets or sets the identifier of the currently selected version.
    /// </summary>
    public Guid? SelectedVersionId { get; set; }

    /// <summary>
    /// Gets or sets the selected AI engine id for test messages.
    /// </summary>
    public Guid? SelectedLlmId { get; set; }
    
    /// <summary>
    /// Looked up by SelectedVersionId in Versions on each access and not serialized. Returns null
    /// when no version is selected or the stored id no longer matches any version.
    /// </summary>
    [JsonIgnore]
    public PromptVersion? SelectedVersion => SelectedVersionId.HasValue
        ? Versions.FirstOrDefault(v => v.Id == SelectedVersionId.Value)
        : null;

    /// <summary>
    /// Gets or sets the date and time that this template was created.
    /// </summary>
    public DateTime CreatedAt { get; init; } = DateTime.Now;

    /// <summary>
    /// Gets or sets the date and time that this template was updated.
    /// </summary>
    public DateTime UpdatedAt { get; init; } = DateTime.Now;

    /// <summary>
    /// Unlike the other lists this one is nullable, so a null value is possible here and readers
    /// need to handle it.
    /// </summary>
    public List<string>? Functions { get; set; } = [];
}
