/*
 * A tenant-aware REST helper that adds a DbAgentCookie header, carrying a random session id, to
 * every authenticated request. One helper instance sends the same id on consecutive requests. When
 * the base retry check calls a ServiceException transient, the id is replaced, so the retried
 * request carries a new cookie value.
 */
namespace Selmerel.Sdk
{
    using System.Net.Http;
    using Selmerel.DataContracts;

    public class RestClientHelperWithSessionAffinityCookie : RestClientHelpersWithTenant
    {
        /// <summary>
        /// A new Guid is created per instance, so separate helpers never share a cookie value.
        /// </summary>
        private string SessionId { get; set; } = Guid.NewGuid().ToString();

        public RestClientHelperWithSessionAffinityCookie(
            string serviceUri, string baseUri, int timeout, HttpClient client)
            : base(serviceUri, baseUri, timeout, client)
        {
        }

        protected override bool IsTransient(Exception caughtException)
        {
            var retry = base.IsTransient(caughtException);

            // The id changes only when the base check says to retry and the failure is a
            // ServiceException; other transient errors keep the current id.
            if (retry && caughtException is ServiceException)
            {
                SessionId = Guid.NewGuid().ToString();
            }

            return retry;
        }

        protected override HttpRequestMessage CreateHttpRequestWithAuthToken(HttpMethod method, Uri uri, StringContent content = null)
        {
            var httpRequestMessage = base.CreateHttpRequestWithAuthToken(method, uri, content);
            // Added after the base request, including its auth token, has been built, so the
            // cookie sits alongside those headers.
            httpRequestMessage.Headers.Add("Cookie", "DbAgentCookie=" + SessionId);
            return httpRequestMessage;
        }
    }
}
