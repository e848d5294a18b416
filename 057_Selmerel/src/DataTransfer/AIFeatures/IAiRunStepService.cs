/*
 * Declares read-only access to the steps of one run. A caller either fetches a single step by
 * thread, run and step id, or lists a run's steps with optional paging; both calls are
 * authenticated by OAuthTokenParam.
 */
using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public interface IAiRunStepService
{
    System.Threading.Tasks.Task<RunStepResponse> GetRunStepAsync(OAuthTokenParam authInfo, string threadId, string runId, string stepId, CancellationToken token = default);

    System.Threading.Tasks.Task<RunStepListResponse> ListRunStepsAsync(OAuthTokenParam authInfo, string threadId, string runId, PaginationRequest? request = null, CancellationToken token = default);
}
