using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
///     A version of a template associated with a Prompt Template.
/// </summary>
public record PromptVersion : IHasTemplateText
{
    /// <summary>
    /// Gets or initializes the Id.
    /// </summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>
    /// Gets the version name.
    /// </summary>
    public string VersionName { get; init; } = string.Empty;

    /// <summary>
    /// Gets the LLM used to evaluate this version
    /// </summary>
    public LlmModel Llm { get; set; } = null!;

    /// <summary>
    /// Gets or sets the content of the version.
    /// </summary>
    public string Content { get; set; } = string.Empty;

    /// <summary>
    /// Gets a value indicating whether the version is selected.
    /// </summary>
    public bool IsSelected { get; init; }

    /// <summary>
    /// Gets the creation date and time.
    /// </summary>
    public DateTime CreatedAt { get; init; } = DateTime.Now;

    /// <inheritdoc />
    [JsonIgnore]
    public AiTemplate Template
    {
        get
        {
            // Built fresh from VersionName and Content on every read, so edits to either are
            // reflected in the next template returned.
            var template = AiTemplate.FromText(VersionName, Content);
            // Llm is declared non-null but starts as null!, so it may really be null; in that case
            // the template keeps whatever model FromText gave it.
            if (Llm != null)
                template.Llm = Llm;
            return template;
        }
        // Assignments are discarded on purpose; the template is always derived from this version's
        // fields.
        set { }
    }

    public bool CanTemplateBeEmpty => false;

    public string? CatalogPath { get; set; }
    public SharedResourceFilePath? TemplateName { get; set; }
}
