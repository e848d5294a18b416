namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents the response from an LLM, containing the generated content.
/// </summary>
public record LlmResponse
{
    public Guid Id { get; init; }
    public string Content { get; init; } = string.Empty;
    public TimeSpan ElapsedTime { get; init; }
    /// <summary>
    /// Initialised empty so callers can read it without a null check.
    /// </summary>
    public Dictionary<string, object> Metrics { get; init; } = new();
    public DateTime CreatedAt { get; init; }
}
