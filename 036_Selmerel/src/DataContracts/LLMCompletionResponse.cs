/*
 * Carries the outcome of one LLM completion: text, log probabilities, token counts, perplexity,
 * function calls, model, provider and cost figures. The extension method fills the three cost
 * fields from LlmCostCalculator.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts;

public class LLMCompletionResponse
{
    public string? Result { get; set; }
    public string? LogProbs { get; set; }
    public int? OutputTokens { get; set; }
    public int? InputTokens { get; set; }
    public double? PerplexityScore { get; set; }
    public FunctionDefinition[]? FunctionCalls { get; set; }
    public decimal? InputTokenCost { get; set; }
    public Guid? ParentInteractionId { get; set; }
    public decimal? OutputTokenCost { get; set; }
    public decimal? TotalCost { get; set; }
    public string? Model { get; set; }
    public string? Provider { get; set; }
}

public static class LLMCompletionResponseExtensions
{
    public static void CalculateAndSetCost(this LLMCompletionResponse response)
    {
        var costResult = LlmCostCalculator.CalculateCost(response);

        // When the calculation does not succeed, the cost fields are left exactly as they were,
        // which is null on a fresh response.
        if (costResult.Success)
        {
            response.InputTokenCost = costResult.InputCost;
            response.OutputTokenCost = costResult.OutputCost;
            response.TotalCost = costResult.TotalCost;
        }
    }
}
