using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer;

/// <summary>
/// Anthropic calls take the OpenAI client's request and response types so callers can switch providers
/// without changing types. A null authToken means the service's own configured credentials are
/// used.
/// </summary>
public interface IAnthropicAiService
{
    /// <summary>
    /// Send an API request to Anthropic that contains a user text prompt.
    /// </summary>
    /// <param name="prompt">A simple text prompt.</param>
    /// <param name="options">Query params for the API call.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="authToken">Auth token to use for the request.</param>
    /// <returns></returns>
    Task<string> GetCompletionAsync(string prompt, CancellationToken token, 
        AiSdkOptions options = null, EncryptedString? authToken = null);
    
    /// <summary>
    /// Send an API request to Anthropic that contains a user message.
    /// </summary>
    /// <param name="prompt">Text to complete.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="options">Config for the API call.</param>
    /// <returns></returns>
    Task<LLMCompletionResponse> GetCompletionResponseAsync(
        string prompt,
        CancellationToken token,
        AiSdkOptions options = null,
        EncryptedString? authToken = null);

    /// <summary>
    /// Send an API request to Anthropic that contains a NLP completion.
    /// </summary>
    /// <param name="messages"></param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="options">Config for the API call.</param>
    /// <returns></returns>
    Task<LLMCompletionResponse> GetCompletionResponseAsync(
        ChatMessage[] messages,
        CancellationToken token,
        AiSdkOptions options = null,
        EncryptedString? authToken = null);

    /// <summary>
    /// Send an API request to Anthropic that contains a NLP completion.
    /// </summary>
    /// <param name="prompt">Text to complete.</param>
    /// <param name="token">Cancellation token.</param>
    /// <param name="options">Config for the API call.</param>
    /// <returns></returns>
    IAsyncEnumerable<string> StreamCompletionAsync(
        string prompt,
        [EnumeratorCancellation] CancellationToken token,
        AiSdkOptions options = null,
        EncryptedString? authToken = null
        );

    /// <summary>
    /// Like StreamCompletionAsync, but yields StreamingToken items carrying metadata rather than
    /// bare text.
    /// </summary>
    IAsyncEnumerable<StreamingToken> StreamCompletionResponseAsync(
    string prompt,
    [EnumeratorCancellation] CancellationToken token,
    AiSdkOptions options = null,
    EncryptedString? authToken = null
    );

    /// <summary>
    /// Gets a basic chat completion response from Anthropic.
    /// </summary>
    /// <param name="request">The chat completion data..</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<ChatCompletionCreateResponse> GetChatCompletionAsync(ChatCompletionCreateRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a streaming chat completion response from Anthropic.
    /// </summary>
    /// <param name="request">The chat completion data.</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionStreamAsync(ChatCompletionCreateRequest request, CancellationToken cancellationToken = default);
}
