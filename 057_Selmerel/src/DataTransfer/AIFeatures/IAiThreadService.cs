using Selmerel.Core.RestApi;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Thread lifecycle calls with a per-call OAuth token. Create, get, modify and delete all address
/// the thread by threadId.
/// </summary>
public interface IAiThreadService
{
    System.Threading.Tasks.Task<ThreadResponse> CreateThreadAsync(OAuthTokenParam authInfo, ThreadCreateRequest request, CancellationToken token = default);

    System.Threading.Tasks.Task<ThreadResponse> GetThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default);

    /// <summary>
    /// Takes the same ThreadCreateRequest type as CreateThreadAsync.
    /// </summary>
    System.Threading.Tasks.Task<ThreadResponse> ModifyThreadAsync(OAuthTokenParam authInfo, string threadId, ThreadCreateRequest request, CancellationToken token = default);

    /// <summary>
    /// Returns a DeletionStatusResponse rather than the thread, since the thread no longer exists
    /// afterwards.
    /// </summary>
    System.Threading.Tasks.Task<DeletionStatusResponse> DeleteThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default);
}
