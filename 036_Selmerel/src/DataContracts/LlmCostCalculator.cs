using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// Prices a completion from the per-million-token costs of the LLM configuration file.
/// </summary>
public static class LlmCostCalculator
{
    public record CostResult(bool Success, decimal InputCost, decimal OutputCost, decimal TotalCost);

    /// <summary>
    /// Fails when the response names no provider or model, reports no tokens, or the configuration
    /// cannot be read.
    /// </summary>
    public static CostResult CalculateCost(LLMCompletionResponse response)
    {
        if (string.IsNullOrEmpty(response.Provider) || string.IsNullOrEmpty(response.Model) ||
            response.InputTokens == null && response.OutputTokens == null)
            return new CostResult(false, 0, 0, 0);

        try
        {
            var (inputCost, outputCost, totalCost) = new LLMConfigurations().Load().CalculateCompletionCost(
                response.Provider, response.Model, response.InputTokens ?? 0, response.OutputTokens ?? 0);
            return new CostResult(true, inputCost, outputCost, totalCost);
        }
        catch (Exception)
        {
            return new CostResult(false, 0, 0, 0);
        }
    }
}
