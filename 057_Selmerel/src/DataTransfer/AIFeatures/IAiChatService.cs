using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Interface defining AI chat completion operations
/// </summary>
public interface IAiChatService
{
    /// <summary>
    /// Gets a basic chat completion result
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="messages">Collection of chat messages</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the completion result</returns>
    Task<string> GetResultAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        CancellationToken token);

    /// <summary>
    /// Gets a detailed completion result with additional metadata
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="messages">Collection of chat messages</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the detailed completion response</returns>
    Task<LLMCompletionResponse> GetCompletionResultAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        CancellationToken token,
        bool useJsonFormat = false);

    /// <summary>
    /// Gets a raw chat completion response with full response data
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="messages">Collection of chat messages</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the raw chat completion response</returns>
    Task<ChatCompletionCreateResponse> GetChatCompletionResponseAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        CancellationToken token,
        bool useJsonFormat = false);

    /// <summary>
    /// Gets a streaming chat completion response
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="messages">Collection of chat messages</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>IAsyncEnumerable of chat completion responses</returns>
    IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionResponseStreamAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        CancellationToken token,
        bool useJsonFormat = false);
}
