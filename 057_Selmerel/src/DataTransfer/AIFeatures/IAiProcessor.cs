using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Selmerel.DataContracts;
using ChatMessage = Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Interface defining AI processing capabilities including chat completions, threads, messages, and runs.
/// Provides methods for both direct completion generation and thread-based conversations.
/// </summary>
public interface IAiProcessor
{
    /// <summary>
    /// Gets a simple text result from AI based on a prompt.
    /// </summary>
    /// <param name="prompt">The prompt to send to the AI.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <param name="options">Optional AI configuration settings.</param>
    /// <returns>The AI-generated text response.</returns>
    Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions options = null);

    /// <summary>
    /// Gets a detailed completion result with metadata from AI.
    /// </summary>
    /// <param name="prompt">The prompt to send to the AI.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <param name="options">Optional AI configuration settings.</param>
    /// <returns>A detailed LLM completion response including metadata.</returns>
    Task<LLMCompletionResponse> GetCompletionResult(string prompt, CancellationToken? token, AiSdkOptions options = null,
        bool useJsonFormat = false);

    /// <summary>
    /// Gets a detailed completion result with metadata from AI.
    /// </summary>
    /// <param name="messages">The prompt which contains summary and other chat messages to send to the AI.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <param name="options">Optional AI configuration settings.</param>
    /// <returns>A detailed LLM completion response including metadata.</returns>
    Task<LLMCompletionResponse> GetCompletionResult(ChatMessage[] messages, CancellationToken? token,
        AiSdkOptions options = null,
        bool useJsonFormat = false);

    /// <summary>
    /// Gets the maximum number of tokens allowed for the AI model.
    /// </summary>
    int MaxTokens { get; }

    /// <summary>
    /// Summarizes the given context using the AI model.
    /// </summary>
    /// <param name="contextText">The text to summarize.</param>
    /// <returns>A summarized version of the input text.</returns>
    Task<string> SummarizeContext(string contextText);

    /// <summary>
    /// Streams AI responses for a given prompt.
    /// </summary>
    /// <param name="prompt">The prompt to send to the AI.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <param name="options">Optional AI configuration settings.</param>
    /// <returns>An async enumerable of text chunks from the AI response.</returns>
    IAsyncEnumerable<string> StreamResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions options = null);

    /// <summary>
    /// Streams completion results with metadata for a given prompt.
    /// </summary>
    /// <param name="prompt">The prompt to send to the AI.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <param name="options">Optional AI configuration settings.</param>
    /// <returns>An async enumerable of streaming tokens with metadata.</returns>
    IAsyncEnumerable<StreamingToken> StreamCompletionResult(string prompt, CancellationToken? token,
        AiSdkOptions options = null, bool useJsonFormat = false);

    /// <summary>
    /// Creates a new conversation thread.
    /// </summary>
    /// <param name="request">The thread creation parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The created thread response.</returns>
    Task<ThreadResponse> CreateThreadAsync(ThreadCreateRequest request, CancellationToken? token = default);

    /// <summary>
    /// Retrieves an existing thread by ID.
    /// </summary>
    /// <param name="threadId">The ID of the thread to retrieve.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The thread details.</returns>
    Task<ThreadResponse> GetThreadAsync(string threadId, CancellationToken? token = default);

    /// <summary>
    /// Modifies an existing thread's properties.
    /// </summary>
    /// <param name="threadId">The ID of the thread to modify.</param>
    /// <param name="request">The modification parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The modified thread response.</returns>
    Task<ThreadResponse> ModifyThreadAsync(string threadId, ThreadCreateRequest request, CancellationToken? token = default);

    /// <summary>
    /// Deletes a thread by ID.
    /// </summary>
    /// <param name="threadId">The ID of the thread to delete.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The deletion confirmation response.</returns>
    Task<DeletionStatusResponse> DeleteThreadAsync(string threadId, CancellationToken? token = default);

    /// <summary>
    /// Creates a new message in a thread.
    /// </summary>
    /// <param name="threadId">The thread ID to add the message to.</param>
    /// <param name="request">The message content and parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The created message response.</returns>
    Task<MessageResponse> CreateThreadMessageAsync(string threadId, ChatMessage request,
                                                  CancellationToken? token = default);

    /// <summary>
    /// Retrieves a specific message from a thread.
    /// </summary>
    /// <param name="threadId">The thread ID containing the message.</param>
    /// <param name="messageId">The message ID to retrieve.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The message details.</returns>
    Task<MessageResponse> GetThreadMessageAsync(string threadId, string messageId,
                                               CancellationToken? token = default);

    /// <summary>
    /// Modifies an existing message in a thread.
    /// </summary>
    /// <param name="threadId">The thread ID containing the message.</param>
    /// <param name="messageId">The message ID to modify.</param>
    /// <param name="request">The modification parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The modified message response.</returns>
    Task<MessageResponse> ModifyThreadMessageAsync(string threadId, string messageId,
                                                  ModifyMessageRequest request, CancellationToken? token = default);

    /// <summary>
    /// Lists messages in a thread with optional filtering and pagination.
    /// </summary>
    /// <param name="threadId">The thread ID to list messages from.</param>
    /// <param name="request">Optional list parameters for filtering and pagination.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>A list of messages matching the request parameters.</returns>
    Task<MessageListResponse> ListThreadMessagesAsync(string threadId, MessageListRequest request = null,
                                                     CancellationToken? token = default);

    /// <summary>
    /// Creates a new run for a thread (starts AI processing).
    /// </summary>
    /// <param name="threadId">The thread ID to create the run in.</param>
    /// <param name="request">The run creation parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The created run response.</returns>
    Task<RunResponse> CreateRunAsync(string threadId, RunCreateRequest request, CancellationToken? token = default);

    /// <summary>
    /// Retrieves run details by ID.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID to retrieve.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The run details.</returns>
    Task<RunResponse> GetRunAsync(string threadId, string runId, CancellationToken? token = default);

    /// <summary>
    /// Modifies run metadata.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID to modify.</param>
    /// <param name="request">The modification parameters.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The modified run response.</returns>
    Task<RunResponse> ModifyRunAsync(string threadId, string runId, RunModifyRequest request, CancellationToken? token = default);

    /// <summary>
    /// Lists runs for a thread with optional filtering and pagination.
    /// </summary>
    /// <param name="threadId">The thread ID to list runs from.</param>
    /// <param name="request">Optional list parameters for filtering and pagination.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>A list of runs matching the request parameters.</returns>
    Task<RunListResponse> ListRunsAsync(string threadId, PaginationRequest request = null, CancellationToken? token = default);

    /// <summary>
    /// Cancels an active run that is requiring action.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID to cancel.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The cancelled run response.</returns>
    Task<RunResponse> CancelRunAsync(string threadId, string runId, CancellationToken? token = default);

    /// <summary>
    /// Submits tool outputs for a run requiring action.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID requiring tool outputs.</param>
    /// <param name="request">The tool outputs to submit.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The updated run response.</returns>
    Task<RunResponse> SubmitToolOutputsAsync(string threadId, string runId, SubmitToolOutputsToRunRequest request, CancellationToken? token = default);

    /// <summary>
    /// Retrieves details about a specific run step.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID containing the step.</param>
    /// <param name="stepId">The step ID to retrieve.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>The run step response.</returns>
    Task<RunStepResponse> GetRunStepAsync(string threadId, string runId, string stepId, CancellationToken? token = default);

    /// <summary>
    /// Lists steps for a specific run with optional filtering and pagination.
    /// </summary>
    /// <param name="threadId">The thread ID containing the run.</param>
    /// <param name="runId">The run ID to list steps from.</param>
    /// <param name="request">Optional list parameters for filtering and pagination.</param>
    /// <param name="token">Optional cancellation token.</param>
    /// <returns>A list of run steps matching the request parameters.</returns>
    Task<RunStepListResponse> ListRunStepsAsync(string threadId, string runId, PaginationRequest request = null, CancellationToken? token = default);
}
