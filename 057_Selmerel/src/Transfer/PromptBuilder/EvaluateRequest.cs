/*
 * Holds one LLM reply to grade and the prompt behind it; the constructor gives each instance a
 * fresh id and empty strings, so unset text is never null.
 */
namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents a request to evaluate an LLM response
/// </summary>
public record EvaluateRequest
{
    public EvaluateRequest()
    {
        Id = Guid.NewGuid();
        PromptTemplate = string.Empty;
        Response = string.Empty;
    }

    public Guid Id { get; init; }
    public string PromptTemplate { get; init; }
    public string Response { get; init; }
    public string? TestMessage { get; init; }
    public string? EvaluationCriteria { get; init; }
    public Guid EvaluatorLlmId { get; init; }
}
