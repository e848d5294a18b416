/*
 * Wraps an IAiProcessor and one AiSdkOptions object under a name, exposing text, message-array and
 * streaming calls that all pass those options to the processor. Only GetResultAsync takes a
 * caller's cancellation token; the rest use the token stored in the options. UpdateParameters and
 * SetTools change the options in place, so later calls on the same client use the new values. The
 * extension methods add a fixed instruction in front of the caller's text and send it through
 * GetCompletionAsync(string).
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server.Interaction;
using Microsoft.Extensions.Configuration;
using Betalgo.Ranul.OpenAI;
using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

public class LlmClient : NamedBase
{
    private readonly IAiProcessor _processor;
    /// <summary>
    /// The factory hands this same instance to AiProcessorFactory.Create, so changes made here are
    /// made to the object the processor was built with.
    /// </summary>
    private readonly AiSdkOptions _options;
    public AiSdkOptions Options => _options;

    public LlmClient(string name, IAiProcessor processor, AiSdkOptions options)
    {
        Name = name;
        _processor = processor;
        _options = options;
    }

    public async Task<string> GetResultAsync(string input, CancellationToken cancellationToken)
    {
        // The caller's token replaces the stored one for this call only; the options passed still
        // carry their own CancellationToken.
        var result = await _processor.GetResultFromAPI(input, cancellationToken, Options);

        return result;
    }

    public async Task<string> GetCompletionAsync(string input)
    {
        return await _processor.GetResultFromAPI(input, _options.CancellationToken, _options);
    }

    public async Task<string> GetCompletionAsync(LlmInteraction[] messages)
    {
        // Each interaction is converted with ToChatMessage and keeps its order in the request.
        var formatted = messages.Select(m => m.ToChatMessage()).ToList();
        var result = await _processor.GetCompletionResult(formatted.ToArray(), _options.CancellationToken, _options);
        // A null Result becomes an empty string; use GetCompletionResponseAsync to get the whole
        // response.
        return result.Result ?? string.Empty;
    }

    public async Task<LLMCompletionResponse> GetCompletionResponseAsync(string input)
    {
        var result = await _processor.GetCompletionResult(input, _options.CancellationToken, _options);

        return result;
    }

    public async Task<LLMCompletionResponse> GetCompletionResponseAsync(LlmInteraction[] messages)
    {
        var formatted = messages.Select(m => m.ToChatMessage()).ToList();
        var result = await _processor.GetCompletionResult(formatted.ToArray(), _options.CancellationToken, _options);
        return result;
    }

    public IAsyncEnumerable<string> GetStreamingResultAsync(string input)
    {
        // The processor's sequence is returned as is, without being enumerated here.
        return _processor.StreamResultFromAPI(input, _options.CancellationToken, _options);
    }

    public IAsyncEnumerable<StreamingToken> StreamCompletionResult(string input)
    {
        return _processor.StreamCompletionResult(input, _options.CancellationToken, _options);
    }

    public void UpdateParameters(LlmProperties parameters)
    {
        _options.Temperature = parameters.Temperature;
        _options.MaxTokens = parameters.MaxTokens;
        _options.TopP = parameters.TopP;
        // Timeout is read as seconds, so a value of 30 becomes a 30-second TimeSpan.
        _options.Timeout = TimeSpan.FromSeconds(parameters.Timeout);
    }

    public void SetTools(List<object> tools)
    {
        _options.Tools = tools;
    }
}

/// <summary>
/// Each helper puts a fixed instruction before the text, so results follow the client's current
/// options.
/// </summary>
public static class LlmClientExtensions
{
    public static async Task<string> GetShortSummary(this LlmClient client, string text)
    {
        var prompt = "Summarize the conversation below into a concise paragraph of no more than 5 sentences, highlighting only the key insights, decisions, and actionable items:\n\n" + text;
        return await client.GetCompletionAsync(prompt);
    }

    public static async Task<string> GetEmbeddingSummaryAsync(this LlmClient client, string text)
    {
        var prompt = $"Create a comprehensive summary of the following content, optimized for semantic search. " +
                     $"Preserve key topics, technical details, names, dates, numbers, and actionable items. " +
                     $"The summary must maintain the core meaning while being under 5000 tokens. " +
                     $"Content to summarize:\n\n{text}";

        return await client.GetCompletionAsync(prompt);
    }

    public static async Task<string> GetTitleAsync(this LlmClient client, string message)
    {
        // The verbatim string ends with a newline and the indentation spaces, which go into the
        // prompt before the message.
        var prompt = @"Generate a concise, descriptive title (5 words max) in Title Case that captures the intent of this user message:
                " + message;

        return await client.GetCompletionAsync(prompt);
    }
}
