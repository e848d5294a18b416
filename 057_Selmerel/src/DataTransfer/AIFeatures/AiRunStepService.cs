/*
 * Reads run steps from the provider's unified service, either one step by id or a list for a run.
 * Both methods run through the shared error handler under a linked token that combines the
 * configured timeout with the caller's token.
 */
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiRunStepService : IAiRunStepService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    /// <summary>
    /// Source of Timeout for each call's linked token.
    /// </summary>
    private readonly AiSdkOptions _options;

    public AiRunStepService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        AiSdkOptions options)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _options = options;
    }

    /// <summary>
    /// Needs the thread, run and step ids together; they are forwarded without local validation.
    /// </summary>
    public async Task<RunStepResponse> GetRunStepAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        string stepId,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.GetRunStepAsync(threadId, runId, stepId, linkedToken.Token);
        }, token);
    }

    /// <summary>
    /// A null pagination request is forwarded unchanged.
    /// </summary>
    public async Task<RunStepListResponse> ListRunStepsAsync(
        OAuthTokenParam authInfo,
        string threadId,
        string runId,
        PaginationRequest request = null,
        CancellationToken token = default)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            // Created inside the lambda so the timeout counts only the provider call, and disposed
            // once that call finishes.
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(_options.Timeout, token);
            return await _providerService.UnifiedService.ListRunStepsAsync(threadId, runId, request, linkedToken.Token);
        }, token);
    }
}
