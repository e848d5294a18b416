using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using ChatMessage = Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Interface defining AI message operations
/// </summary>
public interface IAiMessageService
{
    /// <summary>
    /// Creates a message within a specified thread
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="threadId">ID of the thread to create message in</param>
    /// <param name="request">Message creation request data</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the created message response</returns>
    Task<MessageResponse> CreateThreadMessageAsync(OAuthTokenParam authInfo, string threadId, ChatMessage request, CancellationToken token = default);

    /// <summary>
    /// Retrieves a specific message from a thread
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="threadId">ID of the thread containing the message</param>
    /// <param name="messageId">ID of the message to retrieve</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the message response</returns>
    Task<MessageResponse> GetThreadMessageAsync(OAuthTokenParam authInfo, string threadId, string messageId, CancellationToken token = default);

    /// <summary>
    /// Modifies an existing message in a thread
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="threadId">ID of the thread containing the message</param>
    /// <param name="messageId">ID of the message to modify</param>
    /// <param name="request">Modification request data</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the modified message response</returns>
    Task<MessageResponse> ModifyThreadMessageAsync(OAuthTokenParam authInfo, string threadId, string messageId, ModifyMessageRequest request, CancellationToken token = default);

    /// <summary>
    /// Lists all messages in a thread with optional filtering
    /// </summary>
    /// <param name="authInfo">Authentication information</param>
    /// <param name="threadId">ID of the thread to list messages from</param>
    /// <param name="request">Optional list request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Task containing the message list response</returns>
    Task<MessageListResponse> ListThreadMessagesAsync(OAuthTokenParam authInfo, string threadId, MessageListRequest request = default, CancellationToken token = default);
}
