/*
 * Declares the run operations of an assistants-style thread API. Each takes the caller's
 * OAuthTokenParam first and a cancellation token last. Each is scoped to a thread id, plus a run
 * id once the run exists. Creating, fetching, modifying, cancelling and submitting tool outputs
 * all return the resulting RunResponse. ListRunsAsync returns a RunListResponse and accepts an
 * optional PaginationRequest.
 */
using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public interface IAiRunService
{
    System.Threading.Tasks.Task<RunResponse> CreateRunAsync(OAuthTokenParam authInfo, string threadId, RunCreateRequest request, CancellationToken token = default);

    System.Threading.Tasks.Task<RunResponse> GetRunAsync(OAuthTokenParam authInfo, string threadId, string runId, CancellationToken token = default);

    System.Threading.Tasks.Task<RunResponse> ModifyRunAsync(OAuthTokenParam authInfo, string threadId, string runId, RunModifyRequest request, CancellationToken token = default);

    System.Threading.Tasks.Task<RunListResponse> ListRunsAsync(OAuthTokenParam authInfo, string threadId, PaginationRequest? request = null, CancellationToken token = default);

    System.Threading.Tasks.Task<RunResponse> CancelRunAsync(OAuthTokenParam authInfo, string threadId, string runId, CancellationToken token = default);

    System.Threading.Tasks.Task<RunResponse> SubmitToolOutputsAsync(OAuthTokenParam authInfo, string threadId, string runId, SubmitToolOutputsToRunRequest request, CancellationToken token = default);
}
