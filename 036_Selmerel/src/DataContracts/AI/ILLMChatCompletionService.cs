using Selmerel.Core;

namespace Selmerel.DataContracts.AI;

/// <summary>
/// Chat-style completion over a list of role-tagged messages, with single, streamed and batched
/// forms.
/// </summary>
public interface ILLMChatCompletionService
{
    /// <summary>
    /// Gets a chat completion response from the LLM
    /// </summary>
    /// <param name="messages">The conversation messages</param>
    /// <param name="connection"> Details required to connect to the selected LLM</param>
    /// <param name="token">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>The LLM's response</returns>
    Task<LLMCompletionResponse> GetChatCompletionAsync(List<LLMMessage> messages,
        ILLMConnection connection,
        CancellationToken token,
        AiSdkOptions options);

    /// <summary>
    /// Streams a chat completion response from the LLM
    /// </summary>
    /// <param name="messages">The conversation message</param>
    /// <param name="connection">Details required to connect to the selected LLM</param>
    /// <param name="token">Cancellation token</param>
    /// <param name="options">Additional options for the request</param>
    /// <returns>An asynchronous enumerable of response tokens</returns>
    IAsyncEnumerable<StreamingToken> StreamChatCompletionAsync(List<LLMMessage> messages,
        ILLMConnection connection,
        CancellationToken token,
        AiSdkOptions options);

    /// <summary>
    /// Processes multiple message batches in parallel to improve throughput.
    /// This method is designed for efficiently processing multiple conversations
    /// simultaneously, optimizing resource usage and network calls.
    /// </summary>
    /// <param name="messageBatches">List of message batches to process</param>
    /// <param name="connection">The LLM connection configuration to use for this request</param>
    /// <param name="token">Cancellation token to support request cancellation</param>
    /// <param name="options">Configuration options for LLM processing and JSON handling</param>
    /// <returns>List of LLMCompletionResponse objects - one for each input message batch</returns>
    Task<List<LLMCompletionResponse>> ProcessMessageBatchAsync(List<List<LLMMessage>> messageBatches, ILLMConnection connection,
        CancellationToken token, AiSdkOptions options);
}
