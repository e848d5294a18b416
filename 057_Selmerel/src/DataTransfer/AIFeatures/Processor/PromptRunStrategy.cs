/*
 * A static factory picks the strategy subclass from the prompt's run-strategy type. RunAsync or
 * Run first checks the data against the prompt's filter, and the subclass then calls ResolveAndRun
 * once per batch of data. ResolveAndRun interpolates the user and system prompts and traces them.
 * Unless the run is a preview, it sends them to the AI processor through a loop that asks for the
 * rest of the reply while the JSON looks truncated. A run that fails the filter still adds a
 * CompletedPrompt to the shared context.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures.Options;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

internal abstract class PromptRunStrategy
{
    /// <summary>
    /// These fences mark a JSON block, and IsComplete uses them to find the JSON inside a reply
    /// that is not bare JSON.
    /// </summary>
    private const string StartOfJsonMarker = "```json\n";
    private const string EndOfJsonMarker = "```";

    protected PromptRunStrategy(Prompt prompt, PromptRunContext context)
    {
        Context = context;
        Processor = context.AiProcessor;
        Prompt = prompt;
    }

    protected PromptRunContext Context { get; }
    private IAiProcessor Processor { get; }
    protected Prompt Prompt { get; }


    public async Task RunAsync(PromptRunInfo info)
    {
        if (CanRun(info))
        {
            await PerformRunAsync(info);
            return;
        }

        // A filtered-out run is never sent to the AI. It is recorded with its own Data, empty
        // resolved text and an empty response.
        Context.AddCompletedPrompt(new CompletedPrompt(info.Prompt, string.Empty, info.Data, new()));
    }

    public void Run(PromptRunInfo info)
    {
        if (CanRun(info))
        {
            PerformRun(info);
            return;
        }

        Context.AddCompletedPrompt(new CompletedPrompt(info.Prompt, string.Empty, info.Data, new()));
    }

    protected abstract Task PerformRunAsync(PromptRunInfo info);

    private bool CanRun(PromptRunInfo info)
    {
        var context = new PromptInterpolationResolutionContext(info.Data, Context);
        return context.MeetsFilter(info);
    }

    protected virtual void PerformRun(PromptRunInfo info)
    {
        // The default synchronous path blocks the calling thread until PerformRunAsync finishes.
        PerformRunAsync(info).GetAwaiter().GetResult();
    }

    public static PromptRunStrategy Create(Prompt prompt, PromptRunContext context)
    {
        // Maps Once, OncePerItem and Chain to their strategy classes; any other value throws
        // ArgumentOutOfRangeException.
        return prompt.RunStrategyType switch
        {
            PromptRunStrategyType.Once => new PromptRunOnceStrategy(prompt, context),
            PromptRunStrategyType.OncePerItem => new PromptRunOncePerItemStrategy(prompt, context),
            PromptRunStrategyType.Chain => new PromptRunChainingStrategy(prompt, context),
            _ => throw new ArgumentOutOfRangeException($"Unknown prompt run strategy type {prompt.RunStrategyType}")
        };
    }

    protected async Task<CompletedPrompt> ResolveAndRun(PromptRunInfo runInfo)
    {
        var data = runInfo.Data;

        var p = new PromptInterpolationResolutionContext(data, Context);

        var resolvedUser = p.Resolve(Prompt);
        var resolvedSystem = p.ResolveSystemPrompt(Prompt);
        
        if (!string.IsNullOrWhiteSpace(Prompt.SetResultToPath) && Context.OutboundMeta != null)
        {
            // The resolved path is written back onto the Prompt object itself, so later runs that
            // use the same Prompt see the resolved text instead of the macros. The path is left
            // unchanged when OutboundMeta is null.
            Prompt.SetResultToPath = PromptRunContext.ResolveMacros(Prompt.SetResultToPath, Context.OutboundMeta);
        }

        // The resolved user prompt is traced in the SqlStatement field at Detailed level before
        // any request is made.
        var traceItem =
            new TraceItem(
                $"{Context.Context?.Action?.Name}: Sending prompt to AI",
                TraceSeverity.Debug)
            {
                ActionName = Context.Context?.Action?.Name,
                SqlStatement = resolvedUser,
                Level = FileTraceLevel.Detailed,
                AdditionalInfoType = AdditionalInfoType.AiPrompt
            };
        Context.TraceWriter.Write(traceItem);

        if (!string.IsNullOrWhiteSpace(resolvedSystem))
        {
            var systemPromptTraceItem =
                new TraceItem(
                    $"{Context.Context?.Action?.Name}: Sending system prompt to AI",
                    TraceSeverity.Debug)
                {
                    ActionName = Context.Context?.Action?.Name,
                    SqlStatement = resolvedSystem,
                    Level = FileTraceLevel.Detailed,
                    AdditionalInfoType = AdditionalInfoType.AiPrompt
                };
            Context.TraceWriter.Write(systemPromptTraceItem);
        }

        // In preview mode the AI is not called, and the CompletedPrompt carries a new, empty
        // LLMCompletionResponse.
        var result = runInfo.IsPreview ? null : await GetResultAsync(resolvedUser, resolvedSystem, runInfo);
        return new CompletedPrompt(Prompt, resolvedUser, data, result ?? new LLMCompletionResponse());
    }

    private async Task<LLMCompletionResponse> GetResultAsync(string resolvedUser, string resolvedSystem,
        PromptRunInfo runInfo)
    {
        var stopWatch = new Stopwatch();
        stopWatch.Start();

        var result =
            await GetResultFromLlmAsync(resolvedUser, resolvedSystem, runInfo.SdkOptions, runInfo.UseJsonFormat);
        // The elapsed time covers the whole continuation loop, not just the first request.
        var ts = stopWatch.Elapsed;

        var traceItem =
            new TraceItem(
                $"{Context.Context?.Action?.Name}: Received data from AI. Duration {ts}",
                TraceSeverity.Debug)
            {
                SqlStatement = result.Result,
                Level = FileTraceLevel.Detailed,
                AdditionalInfoType = AdditionalInfoType.AiResult
            };

        Context.TraceWriter.Write(traceItem);
        return result;
    }

    private async Task<LLMCompletionResponse> GetResultFromLlmAsync(string resolvedUser, string resolvedSystem,
        AiSdkOptions options, bool useJsonFormat = false)
    {
        var startTimestamp = DateTime.UtcNow;
        var threadId = Thread.CurrentThread.ManagedThreadId;

        Context.TraceWriter.Write(new TraceItem(
            $"{Context.Context?.Action?.Name}: LLM call start (thread {threadId}, {startTimestamp:O})",
            TraceSeverity.Debug)
        { Level = FileTraceLevel.Detailed });

        int maxTries = 3;
        LLMCompletionResponse result = await GetCompletionResult(resolvedUser, resolvedSystem, options, useJsonFormat);
        var sb = new StringBuilder(result.Result ?? string.Empty);

        // Because && short-circuits, maxTries drops only while the text is still incomplete, which
        // allows at most three follow-up requests. If the text is still incomplete after the
        // third, the test 0 > 0 fails and leaves maxTries at -1, which throws below. Text that
        // becomes complete on the third follow-up leaves maxTries at 0 and is returned.
        while (!IsComplete(sb.ToString()) && maxTries-- > 0)
        {
            const string prompt =
                "The following JSON response seems incomplete:\n\n" +
                "{0}\n\n" +
                "Please provide the remaining part of the response.";

            // Each follow-up sends all the text gathered so far, with the same system prompt, and
            // the answer is appended to that text rather than replacing it.
            string newPrompt = string.Format(prompt, sb.ToString());

            result = await GetCompletionResult(newPrompt, resolvedSystem, options, useJsonFormat);
            sb.Append(result.Result ?? string.Empty);
        }

        if (maxTries < 0)
        {
            throw new CPException("The response from the AI service is incomplete. Please try again.");
        }

        var endTimestamp = DateTime.UtcNow;

        Context.TraceWriter.Write(new TraceItem(
            $"{Context.Context?.Action?.Name}: LLM call end (thread {threadId}, {endTimestamp:O}, duration {(endTimestamp - startTimestamp).TotalSeconds:F2}s)",
            TraceSeverity.Debug)
        { Level = FileTraceLevel.Detailed });

        // Only the text is accumulated; log probabilities, token counts and perplexity come from
        // the last request alone.
        return new LLMCompletionResponse()
        {
            Result = sb.ToString().ExtractJsonFromLlmResponse(),
            LogProbs = result.LogProbs,
            OutputTokens = result.OutputTokens,
            InputTokens = result.InputTokens,
            PerplexityScore = result.PerplexityScore
        };
    }

    /// <summary>
    /// Empty or whitespace text counts as incomplete, so an empty reply is retried and ends in the
    /// exception if it stays empty. Text that begins with { or [ after leading whitespace must
    /// parse whole, and text without a fenced JSON block counts as complete. For example,
    /// "Here:\n```json\n{\"a\":1}\n```" yields the inner "{\"a\":1}\n", which parses.
    /// </summary>
    private static bool IsComplete(string llmResponse)
    {
        if (string.IsNullOrWhiteSpace(llmResponse))
        {
            return false;
        }

        if (llmResponse.TrimStart().StartsWith("{") || llmResponse.TrimStart().StartsWith("["))
        {
            return IsValidJson(llmResponse);
        }

        int startIndex = llmResponse.IndexOf(StartOfJsonMarker, StringComparison.Ordinal);
        if (startIndex == -1)
        {
            return true;
        }

        // The search for the closing fence starts after the opening marker, because the opening
        // marker begins with the same three backticks.
        int endIndex = llmResponse.IndexOf(EndOfJsonMarker, startIndex + StartOfJsonMarker.Length,
            StringComparison.Ordinal);
        if (endIndex == -1)
        {
            return false;
        }

        var response =
            llmResponse.Substring(startIndex + StartOfJsonMarker.Length, endIndex - startIndex - StartOfJsonMarker.Length);

        return IsValidJson(response);
    }

    /// <summary>
    /// Only JsonException is caught, so it alone means invalid.
    /// </summary>
    private static bool IsValidJson(string jsonString)
    {
        try
        {
            using var doc = JsonDocument.Parse(jsonString);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    private Task<LLMCompletionResponse> GetCompletionResult(string userPrompt, string systemPrompt, AiSdkOptions options, bool useJsonFormat)
    {
        // With a system prompt, the call sends a system message followed by the user message;
        // otherwise the user text goes through the plain-string overload.
        if (!string.IsNullOrWhiteSpace(systemPrompt))
        {
            var messages = new[]
            {
                ChatMessage.FromSystem(systemPrompt), ChatMessage.FromUser(userPrompt)
            };

            return Processor.GetCompletionResult(messages, options.CancellationToken, options, useJsonFormat);
        }
        
        return Processor.GetCompletionResult(userPrompt, options.CancellationToken, options, useJsonFormat);
    }
}
