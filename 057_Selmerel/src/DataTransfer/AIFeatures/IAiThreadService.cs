using Selmerel.Core.RestApi;
using OpenAI.GPT3.ObjectModels.RequestModels;
using OpenAI.GPT3.ObjectModels.ResponseModels;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Thread lifecycle calls with a per-call OAuth token. Create, get, modify and delete all address
/// the thread by threadId.
/// </summary>
public interface IAiThreadService
{
    System.Threading.Tasks.Task<ThreadResponse> CreateThreadAsync(OAuthTokenParam authInfo, ThreadRequest request, CancellationToken token = default);

    System.Threading.Tasks.Task<ThreadResponse> GetThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default);

    /// <summary>
    /// Takes the same ThreadRequest type as CreateThreadAsync.
    /// </summary>
    System.Threading.Tasks.Task<ThreadResponse> ModifyThreadAsync(OAuthTokenParam authInfo, string threadId, ThreadRequest request, CancellationToken token = default);

    /// <summary>
    /// Returns a DeleteResponse rather than the thread, since the thread no longer exists
    /// afterwards.
    /// </summary>
    System.Threading.Tasks.Task<DeleteResponse> DeleteThreadAsync(OAuthTokenParam authInfo, string threadId, CancellationToken token = default);
}
