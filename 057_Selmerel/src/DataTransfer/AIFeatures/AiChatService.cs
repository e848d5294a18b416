/*
 * Sends chat messages to an AI provider and returns the reply as plain text, as a summary with
 * token counts and metrics, as the raw response, or as a stream of chunks. Each public method
 * reads the options through the delegate and links a timeout token with the caller's token. It
 * then builds a ChatCompletionCreateRequest, applies the token limit, temperature and top-p
 * helpers followed by the model-dependent extras, and calls the provider's unified service. The
 * three non-streaming methods run inside the error-handling service's wrapper, while the streaming
 * method calls the provider directly and yields each chunk.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiChatService : IAiChatService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    /// <summary>
    /// Invoked at the start of every call rather than once in the constructor, so changed options
    /// apply to the next request.
    /// </summary>
    private readonly Func<AiSdkOptions> _getOptions;

    public AiChatService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        Func<AiSdkOptions> getOptions)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _getOptions = getOptions;
    }

    /// <summary>
    /// The model argument is not read; the name comes from the configured provider type, and any
    /// unlisted type is reported as "OpenAi".
    /// </summary>
    private string GetProviderFromModel(string model)
    {
        return _providerService.ProviderType switch
        {
            AiProviderType.OpenAi => "OpenAi",
            AiProviderType.Anthropic => "Anthropic",
            AiProviderType.LlamaAi => "LlamaAi",
            AiProviderType.TogetherAi => "TogetherAi",
            _ => "OpenAi"
        };
    }

    /// <summary>
    /// Perplexity is the exponential of the negative mean token log probability: log probs -0.5 and
    /// -1.5 give a sum of -2 over 2 tokens, so exp(1) ≈ 2.718. Returns 0 when the first choice
    /// carries no log probs.
    /// </summary>
    private double CalculatePerplexityScore(ChatCompletionCreateResponse completionResult)
    {
        var logProbs = completionResult.Choices.First().LogProbs?.Content?
            .Select(c => c.LogProb)
            .ToList();

        if (logProbs == null || !logProbs.Any())
            return 0;

        var totalLogProb = logProbs.Count;

        var sumLogProb = logProbs.Sum();

        return Math.Exp(-sumLogProb / totalLogProb);
    }

    /// <summary>
    /// Runs after the SetTokenLimit, SetTemperature and SetTopP helpers, so a temperature assigned
    /// here replaces whatever they set on the request.
    /// </summary>
    private void AddConditionalOptions(ChatCompletionCreateRequest request, AiSdkOptions options)
    {
        //Function callings work based on providing the Tools param in the LLM request.
        //Perplexity score calculation works based on the LogProbs param in the LLM request.

        if (SupportsTemperatureParam(request))
            request.Temperature = (float)options.Temperature;

        // LogProbs is only assigned when metrics are on, so a false setting leaves the request's
        // existing value untouched.
        if (options.EvaluationMetrics)
            request.LogProbs = options.EvaluationMetrics;

        if (SupportsStructuredFormat(request))
            request.ResponseFormat = options.AiResponseFormat.ToResponseFormat();

        // Tools need both a model on the structured list and a non-null tool set.
        if (SupportsStructuredFormat(request) && options.Tools != null)
            request.Tools = options.Tools.ToToolDefinitions();
    }

    private static bool SupportsTemperatureParam(ChatCompletionCreateRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Model))
            return false;

        // "o3-mini" and "o1-preview" return false, while "gpt-4o" returns true; an empty or
        // whitespace model also returns false.
        return request.Model.StartsWith("o3") == false && request.Model.StartsWith("o1") == false;
    }

    private static bool SupportsStructuredFormat(ChatCompletionCreateRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Model))
            return false;

        List<string> supportedModels =
        [
            "gpt-4.1",
            "gpt-4.1-mini",
            "gpt-4.5",
            "o4-mini",
            "o4-mini-high",
            "o3",
            "o1",
            "gpt-4o-mini",
            "gpt-4o"
        ];

        // Matching is by prefix, so "gpt-4o-mini" matches and so does "o1-preview" through "o1";
        // "gpt-4.1-nano" also passes through "gpt-4.1".
        foreach (var model in supportedModels)
        {
            if (request.Model.StartsWith(model))
                return true;
        }

        return false;
    }

    public async Task<string> GetResultAsync(OAuthTokenParam authInfo, IEnumerable<ChatMessage> messages, CancellationToken token)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            var options = _getOptions();
            // The linked source cancels when either the timeout passes or the caller cancels, and
            // it is disposed when the lambda finishes.
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(options.Timeout, token);
            
            // A null authInfo yields null organization and key values, which are passed on to the
            // provider as they are.
            var organizationId = authInfo?.OrganizationId.Value;
            var apiKey = authInfo?.ApiKeyValue.Value;
            var request = new ChatCompletionCreateRequest
            {
                Messages = messages.ToList(),
                Model = options.Model,
                MaxTokens = options.MaxTokens
            };
            request.SetTokenLimit(options.MaxTokens, options.Model);
            request.SetTemperature(options.Temperature, options.Model);
            request.SetTopP(options.TopP, options.Model);
            AddConditionalOptions(request, options);
            var result = await _providerService.UnifiedService.GetChatCompletionAsync(request, organizationId, apiKey, linkedToken.Token);
            // Returns an empty string when there are no choices or the first choice has no
            // content.
            return result.Choices.FirstOrDefault()?.Message?.Content ?? string.Empty;
        }, token);
    }

    /// <summary>
    /// Unlike GetResultAsync, this passes useJsonFormat to the provider and packs usage, metrics
    /// and tool calls alongside the text.
    /// </summary>
    public async Task<LLMCompletionResponse> GetCompletionResultAsync(OAuthTokenParam authInfo, IEnumerable<ChatMessage> messages, CancellationToken token, bool useJsonFormat = false)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync<LLMCompletionResponse>(async () =>
        {
            var options = _getOptions();
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(options.Timeout, token);
            
            var organizationId = authInfo?.OrganizationId.Value;
            var apiKey = authInfo?.ApiKeyValue.Value;
            var request = new ChatCompletionCreateRequest
            {
                Messages = messages.ToList(),
                Model = options.Model,
                MaxTokens = options.MaxTokens
            };
            request.SetTokenLimit(options.MaxTokens, options.Model);
            request.SetTemperature(options.Temperature, options.Model);
            request.SetTopP(options.TopP, options.Model);
            AddConditionalOptions(request, options);
            var result = await _providerService.UnifiedService.GetChatCompletionAsync(request, organizationId, apiKey, linkedToken.Token, useJsonFormat);
            return new LLMCompletionResponse
            {
                Result = result.Choices.FirstOrDefault()?.Message?.Content ?? string.Empty,
                OutputTokens = (result.Usage?.CompletionTokens) ?? 0,
                InputTokens = result.Usage?.PromptTokens ?? 0,
                PerplexityScore = (options.EvaluationMetrics ? CalculatePerplexityScore(result) : 0),
                FunctionCalls = result?.Choices?.FirstOrDefault()?.Message?.ToolCalls?.Select(t => t.ToFunctionDefinition()).ToArray(),
                LogProbs = options.EvaluationMetrics 
                    ? JsonSerializer.Serialize( result.Choices.FirstOrDefault()?.LogProbs) 
                    : string.Empty,
                Model = options.Model,
                Provider = GetProviderFromModel(options.Model)
            };
        }, token);
    }

    /// <summary>
    /// Returns the provider response unchanged, after the same request setup and under the same
    /// error wrapper.
    /// </summary>
    public async Task<ChatCompletionCreateResponse> GetChatCompletionResponseAsync(OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages, CancellationToken token, bool useJsonFormat = false)
    {
        return await _errorHandlingService.ExecuteWithErrorHandlingAsync(async () =>
        {
            var options = _getOptions();
            using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(options.Timeout, token);
            
            var organizationId = authInfo?.OrganizationId.Value;
            var apiKey = authInfo?.ApiKeyValue.Value;
            var request = new ChatCompletionCreateRequest
            {
                Messages = messages.ToList(),
                Model = options.Model,
                MaxTokens = options.MaxTokens
            };
            request.SetTokenLimit(options.MaxTokens, options.Model);
            request.SetTemperature(options.Temperature, options.Model);
            request.SetTopP(options.TopP, options.Model);
            AddConditionalOptions(request, options);
            var result = await _providerService.UnifiedService.GetChatCompletionAsync(request, organizationId, apiKey, linkedToken.Token, useJsonFormat);
            return result;
        }, token);
    }

    public async IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionResponseStreamAsync(
        OAuthTokenParam authInfo, 
        IEnumerable<ChatMessage> messages,
        [EnumeratorCancellation] CancellationToken token, 
        bool useJsonFormat = false)
    {
        var options = _getOptions();
        // Because this is an iterator, the linked token stays alive until enumeration finishes or
        // the enumerator is disposed, covering the whole stream.
        using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(options.Timeout, token);
        
        // Stream = true asks the provider for incremental chunks instead of one full response.
        var request = new ChatCompletionCreateRequest
        {
            Messages = messages.ToList(),
            Model = options.Model,
            MaxTokens = options.MaxTokens,
            Stream = true
        };
        request.SetTokenLimit(options.MaxTokens, options.Model);
        request.SetTemperature(options.Temperature, options.Model);
        request.SetTopP(options.TopP, options.Model);
        AddConditionalOptions(request, options);
        
        // This call is not wrapped by the error-handling service, so exceptions reach the
        // consumer's enumeration, and the timeout or the caller's token can stop it between
        // chunks.
        await foreach (var result in _providerService.UnifiedService.GetChatCompletionStreamAsync(request, linkedToken.Token))
        {
            yield return result;
        }
    }
}
