/*
 * Downloads a string with WebClient while a cancellation token is registered to call CancelAsync;
 * the registration is disposed once the download ends.
 */
using System;
using System.Net;

using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class SelmerelWebClient : WebClient
{
    public async Task<string> DownloadStringTaskAsync(string url, CancellationToken cancellationToken)
    {
        var uri = new Uri(url);
        using (cancellationToken.Register(CancelAsync))
        {
            return await base.DownloadStringTaskAsync(uri);
        }
    }
}
