/*
 * Creates, reads, modifies and deletes provider threads. Each method forwards one call to the
 * provider's unified service from inside the error handler. The call runs under a token source
 * that cancels after the configured timeout or when the caller's token does.
 */
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Fields are only read after construction, so no state carries over between calls.
/// </summary>
public class AiThreadService : IAiThreadService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    private readonly AiSdkOptions _options;

    public AiThreadService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        AiSdkOptions options)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _options = options;
    }

    /// <summary>
    /// Returns the provider's response for the new thread; the handler's rules decide which
    /// failures become CPException.
    /// </summary>
    public async Task<ThreadResponse> CreateThreadAsync(OAuthTokenParam authInfo, ThreadCreateRequest request, CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.CreateThreadAsync(request, linkedToken.Token);
        }, token);
    }

    public async Task<ThreadResponse> GetThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.GetThreadAsync(threadId, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// Takes a ThreadCreateRequest rather than a separate modify type, and passes it with the
    /// thread id to the provider's modify call.
    /// </summary>
    public async Task<ThreadResponse> ModifyThreadAsync(OAuthTokenParam authInfo, string threadId, ThreadCreateRequest request, CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ModifyThreadAsync(threadId, request, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// Returns the provider's deletion status; the handler converts a timeout or a caller
    /// cancellation into a localized CPException.
    /// </summary>
    public async Task<DeletionStatusResponse> DeleteThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            // Each call builds its own source, so one slow deletion does not shorten the time
            // allowed for a later call.
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.DeleteThreadAsync(threadId, linkedToken.Token);
        }, token);
    }
}
