namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents a request to an LLM with parameters necessary to send the request.
/// </summary>
public record LlmRequest
{
    public string Prompt { get; init; } = string.Empty;
    public Guid LlmModelId { get; init; }
    /// <summary>
    /// When null, the service's default parameters are presumably used; evaluation sets temperature
    /// here.
    /// </summary>
    public Dictionary<string, object>? OverrideParameters { get; init; }
}
