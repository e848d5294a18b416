/*
 * Turns a batch of strings into one embedding vector by sending them to the provider's unified
 * service with a fixed embedding model, all inside the error-handling service's wrapper. Options
 * are read on every call, so the timeout reflects current settings, and that timeout is linked
 * with the caller's token so either one cancels the request.
 */
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiEmbeddingService : IAiEmbeddingService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    private readonly Func<AiSdkOptions> _getOptions;

    public AiEmbeddingService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        Func<AiSdkOptions> getOptions)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _getOptions = getOptions;
    }

    public async Task<double[]> GetEmbeddingsAsync(string[] input, CancellationToken token)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            var mergedOptions = _getOptions();

            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(mergedOptions.Timeout, token);
            var req = new EmbeddingCreateRequest()
            {
                InputAsList = input.ToList(),
                Model = Betalgo.Ranul.OpenAI.ObjectModels.Models.TextEmbeddingAdaV2
            };

            var res = await _providerService.UnifiedService.GetEmbeddingsAsync(req, null, null, linkedToken.Token);
            // Only the first returned vector is kept, so vectors for any later inputs are
            // discarded; if there is no data item or it has no embedding, an empty array is
            // returned instead of null.
            return res.Data.FirstOrDefault()?.Embedding?.ToArray() ?? Array.Empty<double>();
        }, token);
    }
}
