/*
 * Exposes message operations on a provider thread: create, read, modify and list. Each call is
 * handed to the error handler as a lambda, runs under a linked token built from the configured
 * timeout and the caller's token, and is forwarded to the provider's unified service.
 */
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Keeps no per-call state; its fields are set once in the constructor and only read afterwards.
/// </summary>
public class AiMessageService : IAiMessageService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    /// <summary>
    /// Supplies Timeout, the per-call limit fed into each linked token source.
    /// </summary>
    private readonly AiSdkOptions _options;

    public AiMessageService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        AiSdkOptions options)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _options = options;
    }

    public async Task<MessageResponse> CreateThreadMessageAsync(
        OAuthTokenParam authInfo,
        string threadId,
        ChatMessage request,
        CancellationToken token = default)
    {
        // The caller's token goes here as well as into the lambda, so the handler can see whether
        // the caller or the timeout cancelled the call.
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            // Disposed when the lambda returns, after the awaited provider call has completed or
            // thrown. Each invocation gets a fresh source, so the timeout covers one call rather
            // than the whole method.
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.CreateThreadMessageAsync(threadId, request, linkedToken.Token);
        }, token);
    }

    public async Task<MessageResponse> GetThreadMessageAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string messageId,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.GetThreadMessageAsync(threadId, messageId, linkedToken.Token);
        }, token);
    }

    public async Task<MessageResponse> ModifyThreadMessageAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string messageId,
        ModifyMessageRequest request,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ModifyThreadMessageAsync(threadId, messageId, request, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// A null request is forwarded unchanged to the provider service.
    /// </summary>
    public async Task<MessageListResponse> ListThreadMessagesAsync(
        OAuthTokenParam authInfo,
        string threadId,
        MessageListRequest request = null,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ListThreadMessagesAsync(threadId, request, linkedToken.Token);
        }, token);
    }
}
