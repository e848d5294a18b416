/*
 * Declares one provider-neutral surface over chat completions, embeddings, and the thread,
 * message, run and run-step operations of an assistants-style API. Unlike IAiRunService and
 * IAiRunStepService, no call here takes OAuthTokenParam. Only the non-streaming completion and the
 * embedding call receive credentials, as an organization id and API key. Thread and run calls take
 * only ids and request objects.
 */
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public interface IUnifiedAiService
{
    System.Threading.Tasks.Task<ChatCompletionCreateResponse> GetChatCompletionAsync(ChatCompletionCreateRequest request, string organizationId, string apiKey, CancellationToken cancellationToken = default, bool useJsonFormat = false);

    /// <summary>
    /// The streaming variant takes no organization id, API key or JSON-format flag, unlike
    /// GetChatCompletionAsync.
    /// </summary>
    IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionStreamAsync(ChatCompletionCreateRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<EmbeddingCreateResponse> GetEmbeddingsAsync(EmbeddingCreateRequest request, string organizationId, string apiKey, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<ThreadResponse> CreateThreadAsync(ThreadCreateRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<ThreadResponse> GetThreadAsync(string threadId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Modifying a thread reuses ThreadCreateRequest rather than a separate modify type.
    /// </summary>
    System.Threading.Tasks.Task<ThreadResponse> ModifyThreadAsync(string threadId, ThreadCreateRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<DeletionStatusResponse> DeleteThreadAsync(string threadId, CancellationToken cancellationToken = default);

    /// <summary>
    /// A message is added from a ChatMessage, the same type the streaming service consumes.
    /// </summary>
    System.Threading.Tasks.Task<MessageResponse> CreateThreadMessageAsync(string threadId, ChatMessage request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<MessageResponse> GetThreadMessageAsync(string threadId, string messageId, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<MessageResponse> ModifyThreadMessageAsync(string threadId, string messageId, ModifyMessageRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<MessageListResponse> ListThreadMessagesAsync(string threadId, MessageListRequest? request = null, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunResponse> CreateRunAsync(string threadId, RunCreateRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunResponse> GetRunAsync(string threadId, string runId, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunResponse> ModifyRunAsync(string threadId, string runId, RunModifyRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunListResponse> ListRunsAsync(string threadId, PaginationRequest? request = null, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunResponse> CancelRunAsync(string threadId, string runId, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunResponse> SubmitToolOutputsAsync(string threadId, string runId, SubmitToolOutputsToRunRequest request, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunStepResponse> GetRunStepAsync(string threadId, string runId, string stepId, CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task<RunStepListResponse> ListRunStepsAsync(string threadId, string runId, PaginationRequest? request = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Identifies which backing provider this instance talks to.
    /// </summary>
    AiProviderType ProviderType { get; }

    /// <summary>
    /// Lets callers check for an AiFeature before using an operation the current provider may not
    /// offer.
    /// </summary>
    bool SupportsFeature(AiFeature feature);
}
