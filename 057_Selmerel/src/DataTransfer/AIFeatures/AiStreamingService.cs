/*
 * Streams chat completions from the provider, either as plain text fragments or as token records
 * that carry finish metadata. Both stream methods read options fresh and build a streaming request
 * from the model and max-token settings. They then add temperature, log probabilities, response
 * format and tools only when the model name passes prefix checks. A timeout linked to the caller's
 * token cancels the underlying stream.
 */
using System.Runtime.CompilerServices;
using Selmerel.DataContracts;
using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiStreamingService : IAiStreamingService
{
    private readonly IAiProviderService _providerService;
    private readonly IAiErrorHandlingService _errorHandlingService;
    private readonly Func<AiSdkOptions> _getOptions;

    public AiStreamingService(
        IAiProviderService providerService,
        IAiErrorHandlingService errorHandlingService,
        Func<AiSdkOptions> getOptions)
    {
        _providerService = providerService;
        _errorHandlingService = errorHandlingService;
        _getOptions = getOptions;
    }

    /// <summary>
    /// Mutates the request in place, and every check reads request.Model, so it must run after
    /// Model is set. With a blank model, temperature, format and tools are all skipped, but
    /// LogProbs can still be set.
    /// </summary>
    private void AddConditionalOptions(ChatCompletionCreateRequest request, AiSdkOptions options)
    {
        // Only add parameters for models that support them
        if (SupportsTemperatureParam(request))
            request.Temperature = (float)options.Temperature;

        // LogProbs is assigned only when the option is true, so false leaves the request's default
        // untouched.
        if (options.EvaluationMetrics)
            request.LogProbs = options.EvaluationMetrics;

        if (SupportsStructuredFormat(request))
            request.ResponseFormat = options.AiResponseFormat.ToResponseFormat();

        // Tools need both a supported model and a non-null Tools option; a model like
        // "gpt-3.5-turbo" gets neither a response format nor tools.
        if (SupportsStructuredFormat(request) && options.Tools != null)
            request.Tools = options.Tools.ToToolDefinitions();
    }

    private static bool SupportsTemperatureParam(ChatCompletionCreateRequest request)
    {
        // O3 and O1 models don't support temperature parameter
        if (string.IsNullOrWhiteSpace(request.Model))
            return false;

        // This is a prefix test: "o1-mini" and "o3-mini" lose temperature, while "o4-mini" and
        // "gpt-4o" keep it. The match is case-sensitive, so "O1" still receives a temperature.
        return !request.Model.StartsWith("o3") &&
               !request.Model.StartsWith("o1");
    }

    private static bool SupportsStructuredFormat(ChatCompletionCreateRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Model))
            return false;

        // List of models that support structured outputs
        var supportedModels = new List<string>
        {
            "gpt-4.1",
            "gpt-4.1-mini",
            "gpt-4.5",
            "o4-mini",
            "o4-mini-high",
            "o3",
            "o1",
            "gpt-4o-mini",
            "gpt-4o",
        };

        // Prefix matching lets names like "gpt-4.1-nano" pass via "gpt-4.1" and "o1-preview" via
        // "o1". The result does not depend on the order of the list.
        foreach (var supportedModel in supportedModels)
        {
            if (request.Model.StartsWith(supportedModel))
                return true;
        }

        return false;
    }

    public async IAsyncEnumerable<string> StreamResultAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        [EnumeratorCancellation] CancellationToken token)
    {
        var mergedOptions = _getOptions();
        // Because this is an iterator, the linked source lives for the whole enumeration and is
        // disposed only when the consumer finishes or disposes the enumerator.
        using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(mergedOptions.Timeout, token);

        var request = new ChatCompletionCreateRequest()
        {
            Messages = messages.ToList(),
            Model = mergedOptions.Model,
            MaxTokens = mergedOptions.MaxTokens,
            Stream = true
        };

        // Add conditional options based on model capabilities
        AddConditionalOptions(request, mergedOptions);

        var streamingReq = _providerService.UnifiedService.GetChatCompletionStreamAsync(
            request,
            linkedToken.Token);

        // await using disposes the provider stream even when the consumer stops enumerating early.
        await using var enumerator = streamingReq.GetAsyncEnumerator();

        while (await enumerator.MoveNextAsync())
        {
            var res = enumerator.Current;
            var content = res.Choices.FirstOrDefault()?.Delta?.Content;

            // Every chunk without text is dropped, including a final chunk that only carries a
            // finish reason, so callers of this method cannot see why the stream ended.
            if (string.IsNullOrEmpty(content))
                continue;

            yield return content;
        }
    }

    /// <summary>
    /// Streams completion results and returns StreamingToken objects with full metadata
    /// </summary>
    public async IAsyncEnumerable<StreamingToken> StreamCompletionResultAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        [EnumeratorCancellation] CancellationToken token,
        bool useJsonFormat = false)
    {
        // The iterator body runs on the first MoveNextAsync, so options are read then, not when
        // the method is called.
        var mergedOptions = _getOptions();
        using var linkedToken = _errorHandlingService.CreateLinkedTokenSource(mergedOptions.Timeout, token);

        var request = new ChatCompletionCreateRequest()
        {
            Messages = messages.ToList(),
            Model = mergedOptions.Model,
            MaxTokens = mergedOptions.MaxTokens,
            Stream = true
        };

        // Add conditional options based on model capabilities
        AddConditionalOptions(request, mergedOptions);

        var streamingReq = _providerService.UnifiedService.GetChatCompletionStreamAsync(
            request,
            linkedToken.Token);

        await using var enumerator = streamingReq.GetAsyncEnumerator();

        while (await enumerator.MoveNextAsync())
        {
            var res = enumerator.Current;
            var chatChoice = res.Choices.FirstOrDefault();
            var content = chatChoice?.Delta?.Content;

            // Empty-content chunks are dropped unless they carry a finish reason, so completion
            // is still reported when the final chunk has no text.
            if (string.IsNullOrEmpty(content) && chatChoice?.FinishReason == null)
                continue;

            // IsComplete is true exactly when a finish reason is present. A final chunk with both
            // text and a finish reason yields one token that carries both, and Content is never
            // null.
            yield return new StreamingToken
            {
                Content = content ?? string.Empty,
                IsComplete = chatChoice?.FinishReason != null,
                FinishReason = chatChoice?.FinishReason,
                Model = res.Model
            };
        }
    }
}
