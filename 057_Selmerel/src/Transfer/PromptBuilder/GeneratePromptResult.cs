namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents the result of a prompt generation request
/// </summary>
public record GeneratePromptResult
{
    public Guid Id { get; init; }
    public Guid LlmModelId { get; init; }
    /// <summary>
    /// Holds the trimmed model output, empty only if the model returned nothing but whitespace.
    /// </summary>
    public string GeneratedPrompt { get; init; } = string.Empty;
    public TimeSpan ElapsedTime { get; init; }
    public DateTime CreatedAt { get; init; }
}
