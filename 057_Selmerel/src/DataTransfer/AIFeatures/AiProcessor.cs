using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Base for service connectors. Derived classes must supply GetResultFromAPI. Completion, streaming
/// and thread members either fall back to it or throw until a connector overrides them.
/// </summary>
public abstract class AiProcessor : IAiProcessor
{
    protected AiProcessor()
    {
    }

    /// <summary>
    /// The one member every connector must provide. SummarizeContext and the default
    /// StreamResultFromAPI both go through it, so they work for any connector.
    /// </summary>
    public abstract Task<string> GetResultFromAPI(
        string prompt,
        CancellationToken? token,
        AiSdkOptions options = null);

    /// <summary>
    /// Throws NotImplementedException unless overridden. The default StreamCompletionResult calls
    /// this overload, so streaming completions also throw for connectors that skip it.
    /// </summary>
    public virtual Task<LLMCompletionResponse> GetCompletionResult(
        string prompt,
        CancellationToken? token,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Message-array overload. It also throws unless overridden, and nothing in this class calls
    /// it.
    /// </summary>
    public virtual Task<LLMCompletionResponse> GetCompletionResult(
        ChatMessage[] messages,
        CancellationToken? token,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Defaults to 4000. Connectors with a different model limit override it.
    /// </summary>
    public virtual int MaxTokens => 4000;

    /// <summary>
    /// Sends the text with CancellationToken.None, so a summary request can't be cancelled from
    /// outside. The options argument is left null.
    /// </summary>
    public async Task<string> SummarizeContext(string contextText)
    {
        // The instruction comes first and the conversation is appended after the blank line.
        // Reordering these would put the instruction after the text it refers to.
        var summarizePrompt =
            "Role: System\nSummarize the following conversation while preserving key information:\n\n";

        // A null contextText concatenates as empty, so the model receives only the instruction.
        summarizePrompt += contextText;

        var summary = await GetResultFromAPI(summarizePrompt, CancellationToken.None);
        return summary;
    }

    /// <summary>
    /// Streams completion results as the AI generates them
    /// </summary>
    /// <param name="prompt">The prompt to send to the API</param>
    /// <param name="token">Cancellation token</param>
    /// <param name="options">Additional options for the AI SDK</param>
    /// <returns>An async enumerable of streamed chunks</returns>
    public virtual IAsyncEnumerable<string> StreamResultFromAPI(
        string prompt,
        CancellationToken? token = default,
        AiSdkOptions options = null)
    {
        return StreamResultCore(prompt, token ?? CancellationToken.None, options);
    }

    private async IAsyncEnumerable<string> StreamResultCore(
        string prompt,
        [EnumeratorCancellation] CancellationToken token, AiSdkOptions options)
    {
        // The default waits for the complete response and yields it as a single chunk. Callers get
        // real incremental output only from connectors that override this method.
        var result = await GetResultFromAPI(prompt, token, options);
        // Exactly one item, so a caller that collects the stream gets the same string
        // GetResultFromAPI returned.
        yield return result;
    }

    /// <summary>
    /// Streams completion results as the AI generates them
    /// </summary>
    /// <param name="prompt">The prompt to send to the API</param>
    /// <param name="token">Cancellation token</param>
    /// <param name="options">Additional options for the AI SDK</param>
    /// <param name="useJsonFormat">Whether to request JSON format from the API</param>
    /// <returns>An async enumerable of streaming tokens</returns>
    public virtual IAsyncEnumerable<StreamingToken> StreamCompletionResult(
        string prompt,
        CancellationToken? token = default,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        return StreamCompletionCore(prompt, token ?? CancellationToken.None, options, useJsonFormat);
    }

    private async IAsyncEnumerable<StreamingToken> StreamCompletionCore(
        string prompt,
        [EnumeratorCancellation] CancellationToken token, AiSdkOptions options, bool useJsonFormat)
    {
        // Relies on the prompt overload of GetCompletionResult, so this throws when enumerated if
        // a connector has not overridden that method.
        var result = await GetCompletionResult(prompt, token, options, useJsonFormat);

        // The single token is already final: IsComplete is true and FinishReason is fixed at
        // "stop", whatever the service reported. Model is left null.
        yield return new StreamingToken
        {
            Content = result.Result,
            IsComplete = true,
            Model = null,
            FinishReason = "stop",
            Usage = result.OutputTokens.HasValue
                ? new Dictionary<string, int> { ["OutputTokens"] = result.OutputTokens.Value }
                : null
        };
    }

    #region Thread API Methods

    /// <summary>
    /// Creates a new thread
    /// </summary>
    /// <param name="request">Thread creation request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Thread response</returns>
    public virtual Task<ThreadResponse> CreateThreadAsync(ThreadCreateRequest request, CancellationToken? token = default)
    {
        // Every thread, message and run member below throws the same NotImplementedException.
        // Callers must catch it or know their connector overrides the call. Only the throw is
        // shown, so nothing here validates the arguments.
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Retrieves a thread by its ID
    /// </summary>
    /// <param name="threadId">The ID of the thread to retrieve</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Thread response</returns>
    public virtual Task<ThreadResponse> GetThreadAsync(string threadId, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Modifies an existing thread
    /// </summary>
    /// <param name="threadId">The ID of the thread to modify</param>
    /// <param name="request">Thread modification request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Thread response</returns>
    public virtual Task<ThreadResponse> ModifyThreadAsync(string threadId, ThreadCreateRequest request,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Deletes a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread to delete</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Delete response</returns>
    public virtual Task<DeletionStatusResponse> DeleteThreadAsync(string threadId, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Creates a message in a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="request">Message creation request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Message response</returns>
    public virtual Task<MessageResponse> CreateThreadMessageAsync(string threadId, ChatMessage request,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Gets a message from a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="messageId">The ID of the message</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Message response</returns>
    public virtual Task<MessageResponse> GetThreadMessageAsync(string threadId, string messageId,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Modifies a message in a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="messageId">The ID of the message</param>
    /// <param name="request">Message modification request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Message response</returns>
    public virtual Task<MessageResponse> ModifyThreadMessageAsync(string threadId, string messageId,
        ModifyMessageRequest request, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Lists messages in a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="request">List request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Message list response</returns>
    public virtual Task<MessageListResponse> ListThreadMessagesAsync(string threadId,
        MessageListRequest request = null, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Creates a run for a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="request">Run creation request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run response</returns>
    public virtual Task<RunResponse> CreateRunAsync(string threadId, RunCreateRequest request,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Gets a run from a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run response</returns>
    public virtual Task<RunResponse> GetRunAsync(string threadId, string runId, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Modifies a run in a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="request">Run modification request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run response</returns>
    public virtual Task<RunResponse> ModifyRunAsync(string threadId, string runId, RunModifyRequest request,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Lists runs for a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="request">List request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run list response</returns>
    public virtual Task<RunListResponse> ListRunsAsync(string threadId, PaginationRequest request = null,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Cancels a run in a thread
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run response</returns>
    public virtual Task<RunResponse> CancelRunAsync(string threadId, string runId, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Submits tool outputs for a run
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="request">Tool outputs request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run response</returns>
    public virtual Task<RunResponse> SubmitToolOutputsAsync(string threadId, string runId,
        SubmitToolOutputsToRunRequest request, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Gets a run step from a run
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="stepId">The ID of the run step</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run step response</returns>
    public virtual Task<RunStepResponse> GetRunStepAsync(string threadId, string runId, string stepId,
        CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    /// <summary>
    /// Lists run steps for a run
    /// </summary>
    /// <param name="threadId">The ID of the thread</param>
    /// <param name="runId">The ID of the run</param>
    /// <param name="request">List request parameters</param>
    /// <param name="token">Cancellation token</param>
    /// <returns>Run step list response</returns>
    public virtual Task<RunStepListResponse> ListRunStepsAsync(string threadId, string runId,
        PaginationRequest request = null, CancellationToken? token = default)
    {
        throw new NotImplementedException("Thread operations are not supported by this processor");
    }

    #endregion
}
