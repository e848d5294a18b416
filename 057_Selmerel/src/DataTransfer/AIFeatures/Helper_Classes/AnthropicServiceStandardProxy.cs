/*
 * Adapts an Anthropic service to ILLMCompletionService. It copies the caller's sampling options
 * into new options carrying the explicit token, forwards the prompt, then stamps the provider and
 * model onto the response. The connection argument is not used, and streaming throws
 * NotSupportedException.
 */
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI;
using ILLMConnection = Selmerel.DataContracts.AI.ILLMConnection;

namespace Selmerel.DataTransfer.AIFeatures.Helper_Classes;

public class AnthropicServiceStandardProxy : ILLMCompletionService
{
    private readonly IAnthropicAiService _anthropicAiService;

    public AnthropicServiceStandardProxy(HttpClient httpClient)
    {
        // Uses default AnthropicOptions with the HttpClient supplied by the caller.
        var options = new AnthropicOptions();
        _anthropicAiService = new AnthropicAIService(options, httpClient);
    }

    public async Task<LLMCompletionResponse> GetCompletionResponseAsync(string prompt, ILLMConnection connection,
        CancellationToken cancelationToken, AiSdkOptions options)
    {
        // Building a new object puts the cancelation token into the options without modifying the
        // caller's options instance.
        var aiSdkOptions = new AiSdkOptions()
        {
            MaxTokens = options.MaxTokens,
            Temperature = options.Temperature,
            TopP = options.TopP,
            Model = options.Model,
            CancellationToken = cancelationToken,
        };

        var completion = await _anthropicAiService.GetCompletionResponseAsync(prompt, cancelationToken, aiSdkOptions);
        completion.Provider = "Anthropic";
        completion.Model = options.Model;

        // Cost is computed locally only when the service did not report one.
        if (completion.TotalCost == null)
        {
            completion.CalculateAndSetCost();
        }

        return completion;
    }

    public IAsyncEnumerable<StreamingToken> StreamCompletionResponseAsync(string prompt, ILLMConnection connection,
        CancellationToken cancelationToken, AiSdkOptions options = null)
    {
        throw new NotSupportedException();
    }
}
