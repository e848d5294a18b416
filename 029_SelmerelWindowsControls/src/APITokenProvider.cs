/*
 * Turns REST operation descriptions and OAuth settings into trial responses and tokens for a
 * Windows Forms configuration UI. RunRequest builds a REST data-flow item from an operation, stops
 * if required parameters lack values, and returns the body of a trial call. The OAuth 2 entry
 * points split two ways. Interactive flows open a login form at the URL from GetRedirectUri and
 * leave the result to the caller's FormClosed handler. The other flows post form fields to a token
 * endpoint through MakeRequest and read the reply with ParseToken. Errors are mostly shown in
 * InfoBox dialogs instead of being thrown, so callers get null or an empty Token.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// All members are static and the class keeps no fields, so separate calls share no state.
    /// </summary>
    public static class APITokenProvider
    {
        /// <summary>
        /// Run request to fetch data on the basis of the provided operation, used to build layout based on the provided response content.
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static string RunRequest(RestOperation operation, string sharedApiConnection)
        {
            try
            {
                DataflowItemDataRestOpenApi flowItemData = new DataflowItemDataRestOpenApi
                                                             {
                                                                 SharedConnectionName = sharedApiConnection
                                                             };
                flowItemData.Name = operation.Summary;
                // ParseOrDefault is given RestMethod.Get as its fallback value.
                flowItemData.RestMethod = operation.Method.ParseOrDefault(RestMethod.Get);
                flowItemData.Resource = operation.ResourcePath;
                flowItemData.RequestBody = operation.RequestBody;
                flowItemData.RequestFormat = operation.RequestFormat;
                flowItemData.ContentType = operation.RestContentType;
                // Only header, query and path parameters are copied; parameters in any other
                // location are dropped, and the body travels separately in RequestBody.
                flowItemData.RestParameters = operation
                                              .RestParameterPropertiesList
                                              .Where(x => x.ParameterType == RestParameterLocationType.Header ||
                                                          x.ParameterType == RestParameterLocationType.Query ||
                                                          x.ParameterType == RestParameterLocationType.Path)
                                              .ToList();
                // The order matters: the layout is built, then required values are checked, and
                // only then is the request sent, so a missing value throws before any request goes
                // out.
                flowItemData.BuildInputLayout();
                HasRequiredDefaults(flowItemData);
                // The null-conditional yields null when the run returns no result object;
                // otherwise the raw content string is returned unchanged.
                var response = flowItemData.RunRequestToBuildLayout()?.Content;
                return response;
            }
            catch (Exception ex)
            {
                // The inner exception, when present, is shown in place of the outer one, and
                // control falls through to return null.
                InfoBox.ShowError(ex.InnerException ?? ex);
            }
            return null;
        }

        /// <summary>
        /// Returns nothing. It gathers every required parameter without a value and throws a
        /// CPException naming them, with the item name wrapped in double quotes; when nothing is
        /// missing it simply returns.
        /// </summary>
        private static void HasRequiredDefaults(DataflowItemDataRestOpenApi itemData)
        {
            List<string> missingParams = new List<string>();
            itemData.MissingValuesForRequiredParameters(null, false, missingParams);
            if (missingParams.Count > 0)
            {
                // If ToDelimitedPath yields null, an empty string fills the first placeholder.
                throw new CPException(string.Format(Localizable.Messages.RequiredFieldsNotProvidedPleaseProvideP0P1.Text, 
                                                    (missingParams.ToDelimitedPath() ?? ""), 
                                                    "\"" + itemData.Name + "\""));
            }
        }

        /// <summary>
        /// Implicit and authorization_code flows are interactive: a login form opens modelessly at
        /// the authorization URL and null is returned at once, so the token has to be picked up in
        /// sender.AuthFormClosed. Every other flow type is sent to AuthenticateByPassword, and its
        /// token is returned directly.
        /// </summary>
        public static Token GetOAuth2Token(ApiSecurityBaseControl sender, OAuthTokenParam tokenParams)
        {
            try
            {
                if (tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.Implicit || tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.authorization_code)
                {
                    var redirectUri = GetRedirectUri(tokenParams);
                    var login = new OAuth2LoginForm(redirectUri, tokenParams.CallbackUrl, tokenParams.IgnoreCertificateErrors);
                    login.Show();
                    // Show returns immediately, and closing the form needs the message loop to
                    // run, so this handler is attached before the form can close.
                    login.FormClosed += sender.AuthFormClosed;
                }
                else
                {
                    return AuthenticateByPassword(tokenParams);
                }

            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex.InnerException ?? ex);
            }
            return null;

        }

        /// <summary>
        /// Runs the OAuth 1 legs on one RestClient: get a request token, call the authorization URL
        /// with it, exchange it for an access token signed with a verifier, then call the client's
        /// base URL signed as a protected resource.
        /// </summary>
        public static Token GetOAuth1Token(ApiSecurityBaseControl sender, OAuthTokenParam tokenParams)
        {
            try
            {
                // The client's base URL is the request-token URL that OAuth1Helper builds from the
                // client id, secret and callback.
                var client =
                    new RestClient(OAuth1Helper.GetUrl(tokenParams.RequestTokenUrl,
                                                       tokenParams.ClientId,
                                                       tokenParams.ClientSecret.ToString(),
                                                       tokenParams.CallbackUrl));
                    
                var request = new RestRequest(Method.Get);
                var response = client.Execute(request);
                var oAuthToken = new OAuthToken();
                // The reply is read as a form-encoded query string; a missing key gives null for
                // the token or the secret.
                var kvp = HttpUtility.ParseQueryString(response.Content);
                var token = kvp["oauth_token"];
                var tokenSecret = kvp["oauth_token_secret"];
                oAuthToken.Token = token;
                oAuthToken.Secret = tokenSecret;

                request = new RestRequest(tokenParams.AuthUrl);
                request.AddParameter("oauth_token", oAuthToken.Token);
                request.AddParameter("oauth_callback", tokenParams.CallbackUrl);
                var authUrl = client.Execute(request);
                // For testing fake a successfull authorization with a
                // preset verification code
                var verifier = "123456";

                request = new RestRequest(tokenParams.AccesTokenUrl, Method.Post);

                // The authenticator is swapped before each signed call. ForAccessToken signs with
                // the request-token pair plus the verifier, and ForProtectedResource below signs
                // with the access-token pair.
                client.Authenticator = OAuth1Authenticator
                    .ForAccessToken(tokenParams.ClientId, tokenParams.ClientSecret.ToString(), oAuthToken.Token, oAuthToken.Secret, verifier);

                var accessToken = client.Execute(request);

                var accessTokenKvp = HttpUtility.ParseQueryString(accessToken.Content);
                var accessTokenString = accessTokenKvp["oauth_token"];
                var accessTokenSecret = accessTokenKvp["oauth_token_secret"];

                oAuthToken.Token = accessTokenString;
                oAuthToken.Secret = accessTokenSecret;

                // A request with no resource path targets the client's base URL.
                request = new RestRequest();

                client.Authenticator = OAuth1Authenticator
                    .ForProtectedResource(tokenParams.ClientId, tokenParams.ClientSecret.ToString(), oAuthToken.Token, oAuthToken.Secret);

                client.Execute(request);

            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex.InnerException ?? ex);
            }
            return null;
        }

        /// <summary>
        /// Posts the given fields to tokenUrl and parses the reply; any exception is shown in a
        /// dialog and null is returned.
        /// </summary>
        public static Token GetBearerToken(Dictionary<string, string> payLoad, string tokenUrl)
        {
            try
            {
                var response = MakeRequest(tokenUrl, payLoad);
                return ParseToken(response);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex, true);
            }
            return null;
        }

        /// <summary>
        /// Gets URL to which user shall be redirected to for interactive authentication.
        /// </summary>
        /// <param name="tokenParams">The token parameters.</param>
        /// <returns></returns>
        public static string GetRedirectUri(OAuthTokenParam tokenParams)
        {
            // Example: an authorization_code flow with ClientId "abc" and Scope "read write", and
            // no other fields set, produces AuthUrl + "?client_id=abc&scope=read+write". Secret
            // and password are left out of interactive flows.
            var paramDictionary = new Dictionary<string, string>()
            {
               {"client_id", tokenParams.ClientId }
            };

            var isInteractive = tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.Implicit ||
                                tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.authorization_code;

            if (!isInteractive && !string.IsNullOrWhiteSpace(tokenParams.ClientSecret?.Value))
            {
                paramDictionary.Add("client_secret", tokenParams.ClientSecret.Value);
            }

            // grant_type is added only for client_credentials or password flows, and then only
            // when Code is non-blank; the enum name is sent verbatim as the value.
            if (!string.IsNullOrWhiteSpace(tokenParams.Code) &&
                (tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.client_credentials ||
                tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.password))
            {
                paramDictionary.Add("grant_type", tokenParams.oAuthFlowObjectType.ToString());
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.Code))
            {
                paramDictionary.Add("code", tokenParams.Code);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.Username))
            {
                paramDictionary.Add("username", tokenParams.Username);
            }

            // Unlike ClientSecret, Password is read without a null check, so a null Password
            // throws here for non-interactive flows.
            if (!isInteractive && !string.IsNullOrWhiteSpace(tokenParams.Password.Value))
            {
                paramDictionary.Add("password", tokenParams.Password.Value);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.CallbackUrl))
            {
                paramDictionary.Add("redirect_uri", tokenParams.CallbackUrl);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.ResponseType))
            {
                paramDictionary.Add("response_type", tokenParams.ResponseType);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.Scope))
            {
                paramDictionary.Add("scope", tokenParams.Scope);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.Resource))
            {
                paramDictionary.Add("resource", tokenParams.Resource);
            }

            if (!string.IsNullOrWhiteSpace(tokenParams.State))
            {
                paramDictionary.Add("state", tokenParams.State);
            }

            var queryString = CreateQueryString(paramDictionary);

            // The parameters follow a literal '?', so AuthUrl must not already carry a query
            // string.
            return tokenParams.AuthUrl + "?" + queryString;
        }

        /// <summary>
        /// Exchanges an authorization code for a token at AccesTokenUrl. Optional fields are sent
        /// only when non-blank, and ClientSecret may be null. Exceptions from ParseToken reach the
        /// caller, while request failures give an empty Token.
        /// </summary>
        public static Token AuthenticateByAuthCode(OAuthTokenParam param, string code)
        {
            var paramDictionary = new Dictionary<string, string>()
            {
               {"client_id", param.ClientId },
               {"code", code },
               {"grant_type", "authorization_code" }
            };

            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            {
                paramDictionary.Add("client_secret", param.ClientSecret.Value);
            }

            if (!string.IsNullOrWhiteSpace(param.CallbackUrl))
            {
                paramDictionary.Add("redirect_uri", param.CallbackUrl);
            }

            if (!string.IsNullOrWhiteSpace(param.Resource))
            {
                paramDictionary.Add("resource", param.Resource);
            }

            if (!string.IsNullOrWhiteSpace(param.Scope))
            {
                paramDictionary.Add("scope", param.Scope);
            }

            if (!string.IsNullOrWhiteSpace(param.State))
            {
                paramDictionary.Add("state", param.State);
            }

            var response = MakeRequest(param.AccesTokenUrl, paramDictionary);
            return ParseToken(response);
        }

        /// <summary>
        /// Same pattern as the code exchange, except that redirect_uri and resource are never sent;
        /// client_id, refresh_token and grant_type always are.
        /// </summary>
        public static Token AuthenticateByRefreshToken(OAuthTokenParam param, string refreshToken)
        {
            var paramDictionary = new Dictionary<string, string>()
            {
               {"client_id", param.ClientId },
               {"refresh_token", refreshToken},
               {"grant_type", "refresh_token" }
            };

            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            {
                paramDictionary.Add("client_secret", param.ClientSecret.Value);
            }

            if (!string.IsNullOrWhiteSpace(param.Scope))
            {
                paramDictionary.Add("scope", param.Scope);
            }

            if (!string.IsNullOrWhiteSpace(param.State))
            {
                paramDictionary.Add("state", param.State);
            }

            var response = MakeRequest(param.AccesTokenUrl, paramDictionary);
            return ParseToken(response);

        }

        /// <summary>
        /// The flow's own enum name is sent as grant_type, so this one method serves every
        /// non-interactive flow that GetOAuth2Token routes here. The username is sent under both
        /// the username and user keys. Password must be non-null, because its Value is read without
        /// a check.
        /// </summary>
        public static Token AuthenticateByPassword(OAuthTokenParam param)
        {
            var paramDictionary = new Dictionary<string, string>()
            {
               {"client_id", param.ClientId },
               {"grant_type", param.oAuthFlowObjectType.ToString() } // password grant_type
            };

            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            {
                paramDictionary.Add("client_secret", param.ClientSecret.Value);
            }

            if (!string.IsNullOrWhiteSpace(param.Resource))
            {
                paramDictionary.Add("resource", param.Resource);
            }

            if (!string.IsNullOrWhiteSpace(param.Username))
            {
                paramDictionary.Add("username", param.Username);
            }

            if (!string.IsNullOrWhiteSpace(param.Username))
            {
                paramDictionary.Add("user", param.Username);
            }

            if (!string.IsNullOrWhiteSpace(param.Password.Value))
            {
                paramDictionary.Add("password", param.Password.Value);
            }

            if (!string.IsNullOrWhiteSpace(param.Scope))
            {
                paramDictionary.Add("scope", param.Scope);
            }

            if (!string.IsNullOrWhiteSpace(param.State))
            {
                paramDictionary.Add("state", param.State);
            }

            var response = MakeRequest(param.AccesTokenUrl, paramDictionary);
            return ParseToken(response);

        }

        /// <summary>
        /// Each pair becomes "&amp;key=value" with only the value URL-encoded, and Substring(1)
        /// drops the leading '&amp;'. Example: client_id "a b" plus state "x" gives
        /// "client_id=a+b&amp;state=x". A null value encodes to null and leaves "key=". The one
        /// caller always adds client_id, so the string is never empty.
        /// </summary>
        private static string CreateQueryString(Dictionary<string, string> parameters)
        {
            var output = parameters.Aggregate("", (c, p) => c + "&" + p.Key + "=" + HttpUtility.UrlEncode(p.Value)).Substring(1);
            return output;
        }

        /// <summary>
        /// Fills a Token from either a JSON object or an ampersand-separated form body, then
        /// reports status and error fields through dialogs without throwing. A body that matches
        /// neither shape yields an empty Token and shows no error; the empty string MakeRequest
        /// returns after a failure is one example.
        /// </summary>
        private static Token ParseToken(string response)
        {
            var token = new Token();
            var status = string.Empty;
            var error = string.Empty;
            var errorDescription = string.Empty;
            string message = string.Empty;

            //Response can be a JSON or a URL Encoded
            if (response.StartsWith("{"))
            {
                //JSON could be json.simple i.e. Dictionary<string, string>
                //or complex multi-level JSON
                var kvp = JsonConvert.DeserializeObject<Dictionary<string, Object>>(response);

                if (kvp.ContainsKey("access_token"))
                {
                    token.AccessToken.Value = kvp["access_token"].ToString();
                }

                if (kvp.ContainsKey("refresh_token"))
                {
                    token.RefreshToken.Value = kvp["refresh_token"].ToString();
                }

                if (kvp.ContainsKey("state"))
                {
                    token.State = kvp["state"].ToString();
                }

                // expires_in is read after expires and wins. Example: expires 100 and expires_in
                // 3600 set the expiry one hour ahead. A failed TryParse resets expiresIn to 0, so
                // an unparseable expires_in cancels an earlier valid expires.
                var expiresIn = 0.0;
                if (kvp.ContainsKey("expires"))
                {
                    double.TryParse(kvp["expires"].ToString(), out expiresIn);
                }

                if (kvp.ContainsKey("expires_in"))
                {
                    double.TryParse(kvp["expires_in"].ToString(), out expiresIn);
                }

                // ExpiresIn holds an absolute local time, not a duration; a lifetime of zero or
                // less leaves it unset.
                if (expiresIn > 0)
                {
                    token.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);
                }

                if (kvp.ContainsKey("status"))
                {
                    status = kvp["status"].ToString();
                }

                if (kvp.ContainsKey("message"))
                {
                    message = kvp["message"].ToString();
                }

                if (kvp.ContainsKey("error"))
                {
                    error = kvp["error"].ToString();
                }

                if (kvp.ContainsKey("error_description"))
                {
                    errorDescription = kvp["error_description"].ToString();
                }
            }
            else if (response.Contains('&'))
            {
                //URL Encoded 
                var items = response.Split('&');
                // Keys and values are used raw, without URL-decoding, and a later duplicate key
                // overwrites an earlier one; a pair without '=' is skipped.
                foreach (var item in items)
                {
                    var index = item.IndexOf('=');
                    if (index != -1)
                    {
                        var key = item.Substring(0, index);
                        var value = item.Substring(index + 1);
                        switch (key)
                        {
                            case "access_token":
                                {
                                    token.AccessToken.Value = value;
                                    break;
                                }
                            case "refresh_token":
                                {
                                    token.RefreshToken.Value = value;
                                    break;
                                }
                            case "state":
                                {
                                    token.State = value;
                                    break;
                                }
                            case "expires":
                            case "expires_in":
                                {
                                    double expiresIn;
                                    if (!double.TryParse(value, out expiresIn))
                                    {
                                        // This continues the foreach, skipping to the next pair
                                        // and leaving any earlier expiry in place.
                                        continue;
                                    }
                                    token.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);
                                    break;
                                }
                            case "status":
                                {
                                    status = value;
                                    break;
                                }
                            case "message":
                                {
                                    message = value;
                                    break;
                                }

                            case "error":
                                {
                                    error = value;
                                    break;
                                }
                            case "error_description":
                                {
                                    errorDescription = value;
                                    break;
                                }
                            default:
                                break;
                        }

                    }
                }
            }

            // Both checks only show dialogs, so the token is still returned when the server
            // reported an error; the status check runs first, so its dialog comes first.
            CheckandRaiseError(status, message);
            CheckandRaiseErrorWithDescription(error, errorDescription);

            return token;
        }

        private static void CheckandRaiseErrorWithDescription(string error, string error_description)
        {
            // An error is shown even without a description; a description without an error is not.
            if (string.IsNullOrEmpty(error))
            {
                return;
            }

            // Example: error "invalid_grant" with no description shows "invalid_grant: .".
            var errorMessage = $"{error}: {error_description}.";
            InfoBox.ShowError(errorMessage);
        }

        private static void CheckandRaiseError(string status, string message)
        {
            // A status that is blank, not a number, or 200 is not reported.
            int statusCode;
            if (!int.TryParse(status, out statusCode) || statusCode == 200)
            {
                return;
            }

            // Example: status "401" with message "Unauthorized" shows "(401): Unauthorized"; with
            // no message only "(401): " is shown.
            var errorMessage = $"({status}): ";
            if (!string.IsNullOrEmpty(message))
            {
                errorMessage += message;
            }
            InfoBox.ShowError(errorMessage);
        }

        /// <summary>
        /// Always POSTs. Fields go out form-encoded first, and a 415 Unsupported Media Type reply
        /// triggers exactly one retry that sends the same fields as a JSON object. The method
        /// blocks on .Result, so it runs synchronously on the calling thread. Other non-success
        /// status codes still return their body. Failures show a dialog and return an empty string.
        /// A null payload on the form path throws in FormUrlEncodedContent before the try block, so
        /// that exception reaches the caller.
        /// </summary>
        public static string MakeRequest(string uri, Dictionary<string, string> payload = null, bool isJson = false)
        {
            string responseBody = "";
            // The handler is disposed together with the client when the using block ends.
            HttpClientHandler httpClientHandler = new HttpClientHandler();

            using (var client = new HttpClient(httpClientHandler))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("cache-control", "no-cache");
                var request = new HttpRequestMessage(HttpMethod.Post, uri);

                if (!isJson)
                {
                    request.Content = new FormUrlEncodedContent(payload);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                else //Some services allow only complex JSON body for token acquire. 
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                }

                try
                {
                    var postTask = client.SendAsync(request);
                    // .Result wraps failures in an AggregateException, which is why the catch
                    // below looks through nested InnerException levels.
                    var postResult = postTask.Result;

                    //If content-type failed, then some services need JSON body
                    if (postResult.StatusCode == HttpStatusCode.UnsupportedMediaType && !isJson)
                    {
                        // The retry's result is returned directly; the 415 response is discarded.
                        return MakeRequest(uri, payload, true);
                    }

                    var responseTask = postResult.Content.ReadAsStringAsync();
                    var responseResult = responseTask.Result;
                    responseBody = responseResult;
                }
                catch (Exception ex)
                {
                    // When the exception three InnerException levels down is a SocketException,
                    // its message is shown; null-conditionals send shallower chains to the else
                    // branch, which shows the top-level message.
                    if (ex?.InnerException?.InnerException?.InnerException?.GetType() == typeof(SocketException))
                    {
                        InfoBox.ShowError(ex, ex?.InnerException?.InnerException?.InnerException?.Message);
                    }
                    else
                    {
                        InfoBox.ShowError(ex, ex?.Message);
                    }
                }

                return responseBody;
            }
        }
    }
}
