/*
 * Exposes run operations on a provider thread: create, read, modify, list, cancel and submit tool
 * outputs. Each method wraps a single forwarded call to the provider's unified service in the
 * error handler. That call gets a fresh token source that ends after the configured timeout or
 * when the caller cancels, whichever comes first.
 */
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Fields are assigned once in the constructor and read on each call; the class adds no caching or
/// retries of its own.
/// </summary>
public class AiRunService : IAiRunService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    private readonly AiSdkOptions _options;

    public AiRunService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        AiSdkOptions options)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _options = options;
    }

    public async Task<RunResponse> CreateRunAsync(
        OAuthTokenParam authInfo,
        string threadId,
        RunCreateRequest request,
        CancellationToken token = default)
    {
        // The handler turns a timeout into a RequestTimedOut CPException and a caller cancellation
        // into a RequestCancelled one. Other failures are wrapped or rethrown by its rules.
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            // Example: with a Timeout of 30 seconds, a provider call still running 30 seconds
            // later is cancelled through this token even though the caller's token stays live.
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.CreateRunAsync(threadId, request, linkedToken.Token);
        }, token);
    }

    public async Task<RunResponse> GetRunAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.GetRunAsync(threadId, runId, linkedToken.Token);
        }, token);
    }

    public async Task<RunResponse> ModifyRunAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        RunModifyRequest request,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ModifyRunAsync(threadId, runId, request, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// Null pagination is passed through unchanged to the provider service.
    /// </summary>
    public async Task<RunListResponse> ListRunsAsync(
        OAuthTokenParam authInfo,
        string threadId,
        PaginationRequest request = null,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ListRunsAsync(threadId, request, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// Wrapped the same way as the other calls, so a cancel request that itself times out raises
    /// RequestTimedOut rather than finishing quietly.
    /// </summary>
    public async Task<RunResponse> CancelRunAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.CancelRunAsync(threadId, runId, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// Sends the tool outputs back on the given run; the run and thread ids go to the provider
    /// exactly as given, with no local checks.
    /// </summary>
    public async Task<RunResponse> SubmitToolOutputsAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        SubmitToolOutputsToRunRequest request,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.SubmitToolOutputsAsync(threadId, runId, request, linkedToken.Token);
        }, token);
    }
}
