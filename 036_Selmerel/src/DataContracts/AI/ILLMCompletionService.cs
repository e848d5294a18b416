using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataContracts.AI;

namespace Selmerel.DataContracts.AI;

/// <summary>
/// Single-prompt completion, returned whole or streamed.
/// </summary>
public interface ILLMCompletionService
{
    /// <summary>
    /// Gets a completion response from the LLM
    /// </summary>
    /// <param name="prompt">The input prompt</param>
    /// <param name="connection">Connection required to interact with the LLM</param>
    /// <param name="cancelationToken">Token to cancel an ongoing request</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>The LLM's response</returns>
    Task<LLMCompletionResponse> GetCompletionResponseAsync(string prompt, ILLMConnection connection, CancellationToken cancelationToken, AiSdkOptions options);

    /// <summary>
    /// Streams a completion response from the LLM
    /// </summary>
    /// <param name="prompt">The input prompt</param>
    /// <param name="connection">Connection details required to interact wit the LLM</param>
    /// <param name="token">Token to cancel an ongoing request</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>An asynchronous enumerable of response tokens</returns>
    IAsyncEnumerable<StreamingToken> StreamCompletionResponseAsync(string prompt, ILLMConnection connection,
        [EnumeratorCancellation] CancellationToken token, AiSdkOptions options = null);
}
