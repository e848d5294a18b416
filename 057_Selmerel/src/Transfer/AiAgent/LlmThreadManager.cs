/*
 * Wraps an IAiProcessor so callers can manage threads, thread messages, runs and run steps without
 * passing a cancellation token on each call. Every method forwards its arguments to the processor
 * method of the same name, together with the token captured at construction. It awaits that call
 * and returns the processor's result unchanged, adding no validation, retries or caching. Because
 * the token is fixed per instance, cancelling it affects every pending and later call made through
 * that instance.
 */
using Selmerel.DataTransfer.AIFeatures;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using System.Threading;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Encapsulates methods for managing AI thread operations, including thread creation, modification, deletion, message handling, and run management.
/// </summary>
public class LlmThreadManager
{
    private readonly IAiProcessor _processor;
    /// <summary>
    /// Set once in the constructor. The same token goes to every processor call, so an instance
    /// whose token is already cancelled hands that cancelled token to each later call.
    /// </summary>
    private readonly CancellationToken _cancellationToken;

    public LlmThreadManager(IAiProcessor processor, CancellationToken cancellationToken)
    {
        _processor = processor;
        _cancellationToken = cancellationToken;
    }

    public async Task<ThreadResponse> CreateThreadAsync(ThreadCreateRequest request)
    {
        var result = await _processor.CreateThreadAsync(request, _cancellationToken);

        return result;
    }

    public async Task<ThreadResponse> GetThreadAsync(string threadId)
    {
        var result = await _processor.GetThreadAsync(threadId, _cancellationToken);

        return result;
    }

    /// <summary>
    /// Takes a ThreadCreateRequest rather than a separate modify type; the request goes to the
    /// processor exactly as given.
    /// </summary>
    public async Task<ThreadResponse> ModifyThreadAsync(string threadId, ThreadCreateRequest request)
    {
        var result = await _processor.ModifyThreadAsync(threadId, request, _cancellationToken);

        return result;
    }

    public async Task<DeletionStatusResponse> DeleteThreadAsync(string threadId)
    {
        var result = await _processor.DeleteThreadAsync(threadId, _cancellationToken);

        return result;
    }

    /// <summary>
    /// The ChatMessage is passed through unchanged as the message to add to the thread.
    /// </summary>
    public async Task<MessageResponse> CreateThreadMessageAsync(string threadId, ChatMessage request)
    {
        var result = await _processor.CreateThreadMessageAsync(threadId, request, _cancellationToken);

        return result;
    }

    public async Task<MessageResponse> GetThreadMessageAsync(string threadId, string messageId)
    {
        var result = await _processor.GetThreadMessageAsync(threadId, messageId, _cancellationToken);

        return result;
    }

    public async Task<MessageResponse> ModifyThreadMessageAsync(string threadId, string messageId, ModifyMessageRequest request)
    {
        var result = await _processor.ModifyThreadMessageAsync(threadId, messageId, request, _cancellationToken);

        return result;
    }

    /// <summary>
    /// A null request is forwarded as null, so the processor alone decides what paging or filtering
    /// applies in that case.
    /// </summary>
    public async Task<MessageListResponse> ListThreadMessagesAsync(string threadId, MessageListRequest? request = null)
    {
        var result = await _processor.ListThreadMessagesAsync(threadId, request, _cancellationToken);

        return result;
    }



    /// <summary>
    /// Starts a run on an existing thread; the thread id and request reach the processor as given.
    /// </summary>
    public async Task<RunResponse> CreateRunAsync(string threadId, RunCreateRequest request)
    {
        var result = await _processor.CreateRunAsync(threadId, request, _cancellationToken);

        return result;
    }

    public async Task<RunResponse> GetRunAsync(string threadId, string runId)
    {
        var result = await _processor.GetRunAsync(threadId, runId, _cancellationToken);

        return result;
    }

    public async Task<RunResponse> ModifyRunAsync(string threadId, string runId, RunModifyRequest request)
    {
        var result = await _processor.ModifyRunAsync(threadId, runId, request, _cancellationToken);

        return result;
    }

    /// <summary>
    /// As with message listing, a null pagination request is forwarded unchanged.
    /// </summary>
    public async Task<RunListResponse> ListRunsAsync(string threadId, PaginationRequest? request = null)
    {
        var result = await _processor.ListRunsAsync(threadId, request, _cancellationToken);

        return result;
    }

    /// <summary>
    /// Asks the processor to cancel the run itself. This is separate from the constructor token,
    /// which only concerns the call made from this side.
    /// </summary>
    public async Task<RunResponse> CancelRunAsync(string threadId, string runId)
    {
        var result = await _processor.CancelRunAsync(threadId, runId, _cancellationToken);

        return result;
    }

    /// <summary>
    /// Sends tool results for a paused run; the returned RunResponse is whatever the processor
    /// reports after the submission.
    /// </summary>
    public async Task<RunResponse> SubmitToolOutputsAsync(string threadId, string runId, SubmitToolOutputsToRunRequest request)
    {
        var result = await _processor.SubmitToolOutputsAsync(threadId, runId, request, _cancellationToken);

        return result;
    }

    public async Task<RunStepResponse> GetRunStepAsync(string threadId, string runId, string stepId)
    {
        var result = await _processor.GetRunStepAsync(threadId, runId, stepId, _cancellationToken);

        return result;
    }

    public async Task<RunStepListResponse> ListRunStepsAsync(string threadId, string runId, PaginationRequest? request = null)
    {
        var result = await _processor.ListRunStepsAsync(threadId, runId, request, _cancellationToken);

        return result;
    }
}
