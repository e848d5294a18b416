/*
 * Declares two streaming completion calls over the same authenticated message list. One yields
 * plain text pieces; the other yields StreamingToken items and can ask for JSON-formatted output.
 */
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;

namespace Selmerel.DataTransfer.AIFeatures;

public interface IAiStreamingService
{
    IAsyncEnumerable<string> StreamResultAsync(OAuthTokenParam authInfo, IEnumerable<ChatMessage> messages, CancellationToken token);

    IAsyncEnumerable<StreamingToken> StreamCompletionResultAsync(
        OAuthTokenParam authInfo,
        IEnumerable<ChatMessage> messages,
        CancellationToken token,
        bool useJsonFormat = false);
}
