using System.Net;

namespace Selmerel.Transfer.OpenAi;

/// <summary>
/// Handles only 307 and 308, the statuses that require resending with the same method.
/// </summary>
internal static class HttpClientExtension2
{

    /// <summary>
    /// Sends a request and handles HTTP 307 redirects by automatically following the redirect location.
    /// </summary>
    /// <param name="_httpClient"></param>
    /// <param name="request">The HTTP request message to send.</param>
    /// <returns>Task containing an HttpResponseMessage from the final destination.</returns>
    public static async Task<HttpResponseMessage> SendRequestWithRedirectHandling(this HttpClient _httpClient, HttpRequestMessage request)
    {
        var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

        // Only one redirect hop is followed; a second redirect response is returned as is.
        if (response.StatusCode is HttpStatusCode.RedirectKeepVerb or HttpStatusCode.PermanentRedirect)
        {
            var redirectLocation = response.Headers.Location;

            if (redirectLocation != null)
            {
                // The request body is not carried over. This suits bodiless requests such as the
                // GET status poll.
                var redirectRequest = new HttpRequestMessage(request.Method, redirectLocation);

                foreach (var header in request.Headers)
                {
                    // Copies headers such as Accept; the client's default Authorization header is
                    // added by HttpClient itself.
                    redirectRequest.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                response = await _httpClient.SendAsync(redirectRequest, HttpCompletionOption.ResponseHeadersRead);
            }
        }

        return response;
    }
}
