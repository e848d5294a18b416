/*
 * Fetches a bearer token from the submission service and holds the deserialized JSON reply. The
 * token is requested by posting a password-grant form to the service URL with "Token" appended.
 * The async HTTP calls are run synchronously through AsyncHelpers. A non-success status or an
 * empty body does not throw: it returns an instance whose only set field is serverErrorResponse,
 * which callers test before using access_token.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace Selmerel.Transfer.Workflow
{
    public class SubmissionAuthenticationToken
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string userName { get; set; }
        /// <summary>
        /// The reply names the issue and expiry fields with a leading dot, so they are mapped
        /// explicitly.
        /// </summary>
        [JsonProperty(".issued")]
        public string issued { get; set; }
        [JsonProperty(".expires")]
        public string expires { get; set; }
        /// <summary>
        /// Not part of the service reply; set only on failure, to the reason phrase or "Server
        /// Error".
        /// </summary>
        public string serverErrorResponse { get; set; }

        /// <summary>
        /// Returns an authentication token.
        /// </summary>
        /// <param name="url">The URL of the submission service</param>
        /// <param name="userName">The user name</param>
        /// <param name="password">The password</param>
        /// <returns></returns>
        public static SubmissionAuthenticationToken GetToken(string url, string userName, string password)
        {
            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
            data.Add(new KeyValuePair<string, string>("grant_type", "password"));
            data.Add(new KeyValuePair<string, string>("username", userName));
            data.Add(new KeyValuePair<string, string>("Password", password));
            var content = new FormUrlEncodedContent(data);
            using (var client = new HttpClient())
            {
                // The URL is joined to "Token" with no separator, so a base of ".../svc/" gives
                // ".../svc/Token" and a base without the trailing slash gives ".../svcToken".
                var response = AsyncHelpers.RunAndResult(() => client.PostAsync(url + "Token", content), default);
                string responseString = AsyncHelpers.RunAndResult(() => response.Content.ReadAsStringAsync(), default);
                if (!string.IsNullOrEmpty(responseString) && response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<SubmissionAuthenticationToken>(responseString);
                }
                else
                {
                    // Falls back to "Server Error" only when the response has no reason phrase.
                    var error = (response != null && !string.IsNullOrEmpty(response.ReasonPhrase)) ? response.ReasonPhrase : "Server Error";
                    return new SubmissionAuthenticationToken { serverErrorResponse = error };

                }
            }
        }
    }
}
