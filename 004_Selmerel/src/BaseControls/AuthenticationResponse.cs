/*
 * Reads an OAuth2 redirect URI and fills public properties with what the authorization server
 * returned. The constructor stores the URI and parses it at once, so the properties are ready as
 * soon as the object exists. A URI with no query string is treated as a token response carried in
 * the fragment. A URI with a query string is read for an authorization code, or for error fields
 * when no code is present.
 */
using System;
using System.Linq;
using System.Web;

namespace Selmerel.BaseControls
{
    public class AuthenticationResponse
    {
       readonly Uri CallbackUri;

       public AuthenticationResponse(Uri callbackUri)
       {
            CallbackUri = callbackUri;
            ExtractInfo();
       }

       private void ExtractInfo()
       {
            if (string.IsNullOrWhiteSpace(CallbackUri.Query))
            {
                ExtractTokenInfo();
                return;
            }

            ExtractAuthCode();
       }

       private void ExtractTokenInfo()
       {
            // Uri.Fragment keeps its leading '#', and ParseQueryString strips only a leading '?',
            // so the first fragment key comes out with the '#' attached.
            var query = HttpUtility.ParseQueryString(CallbackUri.Fragment);

            ExtractAccessToken(query);
            ExtractRefreshToken(query);
            ExtractExpiry(query);
       }

        private void ExtractAuthCode()
        {
            var query = HttpUtility.ParseQueryString(CallbackUri.Query);
            if (query.AllKeys.Contains("code"))
            {
                Code = query["code"];
                return;
            }

            // Error and ErrorDescription stay null when the query has neither key.
            ExtractError();
        }

        private void ExtractError()
        {
            var query = HttpUtility.ParseQueryString(CallbackUri.Query);
            if (query.AllKeys.Contains("error"))
            {
                Error = query["error"];
            }

            if (query.AllKeys.Contains("error_description"))
            {
                ErrorDescription = query["error_description"];
            }
        }

        private void ExtractAccessToken(System.Collections.Specialized.NameValueCollection query)
        {
            // Checks "#access_token" first because the token is usually the first fragment key and
            // keeps the '#' prefix, then falls back to the plain key.
            AccessToken = string.IsNullOrEmpty(query["#access_token"]) ? query["access_token"] : query["#access_token"];
        }

        private void ExtractRefreshToken(System.Collections.Specialized.NameValueCollection query)
        {
            RefreshToken = query["refresh_token"];
        }

        private void ExtractExpiry(System.Collections.Specialized.NameValueCollection query)
        {
            // Prefers "expires_in" and falls back to "expires". If neither parses as an int,
            // ExpiresIn keeps default(DateTime). Example: expires_in=3600 gives the local time one
            // hour from parsing.
            if (int.TryParse(string.IsNullOrEmpty(query["expires_in"]) ? query["expires"] : query["expires_in"], out int timespan))
            {
                ExpiresIn = DateTime.Now.AddSeconds(timespan);
            }
        }

        public string Code { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiresIn { get; set; }
        public string Error { get; set; }
        public string ErrorDescription { get; set; }
    }
}
