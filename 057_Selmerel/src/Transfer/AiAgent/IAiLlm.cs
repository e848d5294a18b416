using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents an interface to an LLM
/// </summary>
public interface IAiLlm
{
    /// <summary>
    /// Interact with an LLM using the prompt provided.
    /// </summary>
    /// <param name="prompt">Prompt text</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>The result from the LLM</returns>
    Task<string> GenerateAsync(string prompt, CancellationToken cancellationToken = default);

    /// <summary>
    /// Interact with an LLM using the prompts provided
    /// </summary>
    /// <param name="prompts">Prompt text</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>The result from the LLM</returns>
    Task<string[]> GenerateBatchAsync(string[] prompts, CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate token count for a given text
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    int EstimateTokenCount(string text);

    /// <summary>
    /// Represents the maximum allowed token count *for a prompt* sent to the LLM
    /// </summary>
    int MaxContextTokens { get; }

    /// <summary>
    /// Represents the maximum allowed response
    /// </summary>
    int MaxResponseTokens { get; }
}
