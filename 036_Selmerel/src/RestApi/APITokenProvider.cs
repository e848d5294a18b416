/*
 * Builds OAuth 2 authorization URLs and obtains tokens by authorization code, refresh token or
 * password-style grants. Each token method fills a parameter dictionary with only the non-blank
 * optional values, merges extra provider parameters through AddAdditionalParameters, posts it with
 * MakeRequest and hands the reply to ParseToken. ParseToken accepts JSON or ampersand-separated
 * replies and throws on reported errors or when neither a token nor an error is present.
 * Everything is static and nothing is shared between calls.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;

namespace Selmerel.RestApi
{
    public static class APITokenProvider
    {
        /// <summary>
        /// Returns AuthUrl plus a query string; client_id always goes first, and each other
        /// parameter goes in only when its value is not blank.
        /// </summary>
        public static string GetRedirectUri(OAuthTokenParam tokenParams)
        {
            var parameters = new Dictionary<string, string>
            {
                { "client_id",  tokenParams.ClientId}
            };
            if (!string.IsNullOrWhiteSpace(tokenParams.ClientSecret?.Value))
                parameters.Add(Strings.client_secret, tokenParams.ClientSecret.Value);
            // grant_type is added only with a code and a password or client_credentials flow,
            // using the enum name as its value.
            if (!string.IsNullOrWhiteSpace(tokenParams.Code) && (tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.password || tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.client_credentials))
                parameters.Add(Strings.grant_type, tokenParams.oAuthFlowObjectType.ToString());
            // The code itself is added whenever it is non-blank, whatever the flow.
            if (!string.IsNullOrWhiteSpace(tokenParams.Code))
                parameters.Add(Strings.code1, tokenParams.Code);
            if (!string.IsNullOrWhiteSpace(tokenParams.Username))
                parameters.Add(Strings.username, tokenParams.Username);
            // Password itself must be non-null here, since only its Value is checked, unlike
            // ClientSecret.
            if (!string.IsNullOrWhiteSpace(tokenParams.Password.Value))
                parameters.Add(Strings.password, tokenParams.Password.Value);
            if (!string.IsNullOrWhiteSpace(tokenParams.CallbackUrl))
                parameters.Add(Strings.redirect_uri, tokenParams.CallbackUrl);
            if (!string.IsNullOrWhiteSpace(tokenParams.ResponseType))
                parameters.Add(Strings.response_type, tokenParams.ResponseType);
            if (!string.IsNullOrWhiteSpace(tokenParams.Scope))
                parameters.Add(Strings.scope, tokenParams.Scope);
            if (!string.IsNullOrWhiteSpace(tokenParams.Resource))
                parameters.Add(Strings.resource, tokenParams.Resource);
            if (!string.IsNullOrWhiteSpace(tokenParams.State))
                parameters.Add(Strings.state, tokenParams.State);

            // Runs after the standard keys so provider extras cannot overwrite them.
            AddAdditionalParameters(parameters, tokenParams);

            var queryString = CreateQueryString(parameters);
            var url = tokenParams.AuthUrl + "?" + queryString;
            return url;
        }

        /// <summary>
        /// Adds each extra pair whose key is not yet present; with client_id already set, a pair
        /// client_id=y is skipped while prompt=consent is added. Returns early when either the
        /// extras object or its pair list is null.
        /// </summary>
        private static void AddAdditionalParameters(Dictionary<string, string> parameters, OAuthTokenParam tokenParams)
        {
            if (tokenParams.OAuth2AdditionalParams == null || tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs == null)
                return;

            tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs.ForEach(pair =>
            {
                if (parameters.ContainsKey(pair.Key))
                    return;

                parameters.Add(pair.Key, pair.Value);
            });
        }

        /// <summary>
        /// Exchanges an authorization code; client_id, code and grant_type use literal keys, and
        /// username and password are never sent.
        /// </summary>
        public static Token AuthenticateByAuthCode(OAuthTokenParam param, string code)
        {
            var parameters = new Dictionary<string, string>
            {
                { "client_id",  param.ClientId},
                {"code",  code},
                {"grant_type", "authorization_code" },
            };
            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
                parameters.Add(Strings.client_secret, param.ClientSecret.Value);
            if (!string.IsNullOrWhiteSpace(param.CallbackUrl))
                parameters.Add(Strings.redirect_uri, param.CallbackUrl);
            if (!string.IsNullOrWhiteSpace(param.Resource))
                parameters.Add(Strings.resource, param.Resource);
            if (!string.IsNullOrWhiteSpace(param.Scope))
                parameters.Add(Strings.scope, param.Scope);
            if (!string.IsNullOrWhiteSpace(param.State))
                parameters.Add(Strings.state, param.State);

            AddAdditionalParameters(parameters, param);

            // Posts form-encoded first; MakeRequest itself retries as JSON on a 415 reply.
            var reply = MakeRequest(param.AccesTokenUrl, parameters, isJson: false);
            return ParseToken(reply);
        }

        /// <summary>
        /// The refresh grant sends no redirect URI, resource or additional parameters.
        /// </summary>
        public static Token AuthenticateByRefreshToken(
            OAuthTokenParam param,
            string refreshToken
        )
        {
            var parameters = new Dictionary<string, string>
            {
                { "client_id",  param.ClientId},
                {"refresh_token",  refreshToken},
                {"grant_type", "refresh_token" },
            };
            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
                parameters.Add(Strings.client_secret, param.ClientSecret.Value);
            if (!string.IsNullOrWhiteSpace(param.Scope))
                parameters.Add(Strings.scope, param.Scope);
            if (!string.IsNullOrWhiteSpace(param.State))
                parameters.Add(Strings.state, param.State);

            var reply = MakeRequest(param.AccesTokenUrl, parameters, isJson: false);
            return ParseToken(reply);
        }

        /// <summary>
        /// grant_type comes from the flow enum name, and Username is sent twice, under the
        /// Strings.username and Strings.user1 keys.
        /// </summary>
        public static Token AuthenticateByPassword(OAuthTokenParam param)
        {
            var parameters = new Dictionary<string, string>
            {
                { "client_id",  param.ClientId},
                { "grant_type",  param.oAuthFlowObjectType.ToString()},
            };
            if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
                parameters.Add(Strings.client_secret, param.ClientSecret.Value);
            if (!string.IsNullOrWhiteSpace(param.Resource))
                parameters.Add(Strings.resource, param.Resource);
            if (!string.IsNullOrWhiteSpace(param.Username))
                parameters.Add(Strings.username, param.Username);
            if (!string.IsNullOrWhiteSpace(param.Username))
                parameters.Add(Strings.user1, param.Username);
            if (!string.IsNullOrWhiteSpace(param.Password.Value))
                parameters.Add(Strings.password, param.Password.Value);
            if (!string.IsNullOrWhiteSpace(param.Scope))
                parameters.Add(Strings.scope, param.Scope);
            if (!string.IsNullOrWhiteSpace(param.State))
                parameters.Add(Strings.state, param.State);

            AddAdditionalParameters(parameters, param);

            var reply = MakeRequest(param.AccesTokenUrl, parameters, isJson: false);
            return ParseToken(reply);
        }

        /// <summary>
        /// Aggregate builds "&amp;k=v" per pair and Substring(1) drops the first ampersand, so {a:
        /// "1", b: "x y"} gives "a=1&amp;b=x+y"; only values are URL-encoded, and an empty
        /// dictionary would throw in Substring, which callers avoid because client_id is always
        /// present.
        /// </summary>
        private static string CreateQueryString(Dictionary<string, string> parameters) =>
            parameters.Aggregate("", (c, p) => $"{c}&{p.Key}={HttpUtility.UrlEncode(p.Value)
                }").Substring(1);

        private static Token ParseToken(string reply)
        {
            // A blank reply stays untrimmed; a null one then throws at StartsWith, and other text
            // without a token falls through to the malformed-reply check.
            string trimmedReply = string.IsNullOrWhiteSpace(reply) ? reply : reply.Trim();
            var response = new Token();
            var status = string.Empty;
            var error = string.Empty;
            var error_description = string.Empty;
            var message = string.Empty;
            if (trimmedReply.StartsWith("{")) // JSON object response
            {
                // Values are read through ToString, so numbers and nested objects arrive as their
                // text.
                var json = JsonConvert.DeserializeObject<Dictionary<string, object>>(trimmedReply);
                if (json.ContainsKey("access_token"))
                    response.AccessToken.Value = json["access_token"].ToString();

                if (json.ContainsKey("refresh_token"))
                    response.RefreshToken.Value = json["refresh_token"].ToString();

                if (json.ContainsKey("refresh_expires_in"))
                    response.RefreshExpiresIn = GetDateTime(json["refresh_expires_in"].ToString());

                if (json.ContainsKey("state"))
                    response.State = json["state"]?.ToString();

                // expires_in is parsed after expires and wins; a failed parse resets seconds to 0,
                // so expires "3600" with expires_in "abc" sets no expiry.
                var seconds = 0.0;
                if (json.ContainsKey("expires"))
                    double.TryParse(json["expires"].ToString(), out seconds);

                if (json.ContainsKey("expires_in"))
                    double.TryParse(json["expires_in"].ToString(), out seconds);
                if (seconds > 0)
                {
                    // Stored as an absolute local time, e.g. 3600 seconds means one hour after
                    // parsing.
                    response.ExpiresIn = DateTime.Now.AddSeconds(seconds);
                }

                if (json.ContainsKey("status"))
                    status = json["status"].ToString();

                if (json.ContainsKey("message"))
                    message = json["message"].ToString();

                if (json.ContainsKey("error"))
                    error = json["error"].ToString();

                if (json.ContainsKey("error_description"))
                    error_description = json["error_description"].ToString();
            }
            else if (trimmedReply.Contains('&'))
            {
                // Form-style reply: values are not URL-decoded, pairs without '=' are ignored, a
                // value keeps everything after the first '=', and a repeated key overwrites the
                // earlier one.
                var pairs = trimmedReply.Split('&');
                foreach (var pair in pairs)
                {
                    var pos = pair.IndexOf('=');
                    if (pos != -1)
                    {
                        var key = pair.Substring(0, pos);
                        var val = pair.Substring(pos + 1);
                        switch (key)
                        {
                            case "access_token":
                                response.AccessToken.Value = val;
                                break;

                            case "refresh_token":
                                response.RefreshToken.Value = val;
                                break;
                            case "state":
                                response.State = val;
                                break;

                            case "expires":
                            case "expires_in":
                                // Unlike expires in the JSON branch, an unparseable expiry here
                                // becomes DateTime.MinValue rather than staying unset.
                                response.ExpiresIn = GetDateTime(val);
                                break;

                            case "status":
                                status = val;
                                break;

                            case "message":
                                message = val;
                                break;

                            case "error":
                                error = val;
                                break;

                            case "error_description":
                                error_description = val;
                                break;

                            case "refresh_expires_in":
                                response.RefreshExpiresIn = GetDateTime(val);
                                break;
                        }
                    }
                }
            }

            // Status is checked first, so a non-200 status message is thrown in preference to an
            // error field.
            CheckandRaiseError(status, message);
            CheckandRaiseErrorWithDescription(error, error_description);

            // Reached only when nothing was thrown; a reply with no status, message, error or
            // token is rejected, while status 200 alone passes with empty tokens.
            if (string.IsNullOrWhiteSpace(status)
                && string.IsNullOrWhiteSpace(message)
                && string.IsNullOrWhiteSpace(error)
                && string.IsNullOrWhiteSpace(error_description)
                && (string.IsNullOrWhiteSpace(response.RefreshToken?.Value)
                    && string.IsNullOrWhiteSpace(response.AccessToken?.Value)))
            {
                throw new Exception(Selmerel.Localization.Localizable.Messages.ApiReturnedMalformed.Text);
            }

            return response;
        }

        /// <summary>
        /// Turns a seconds count into local now plus that many seconds; text that is not a number
        /// gives DateTime.MinValue.
        /// </summary>
        private static DateTime GetDateTime(string value)
        {
            if (!double.TryParse(value, out var seconds))
                return DateTime.MinValue;
            return DateTime.Now.AddSeconds(seconds);
        }

        private static void CheckandRaiseErrorWithDescription(string error, string error_description)
        {
            // An error raises even without a description; a description without an error is ignored here.
            if (string.IsNullOrEmpty(error))
            {
                return;
            }

            // E.g. invalid_grant with "bad code" gives "invalid_grant: bad code.", and without a
            // description "invalid_grant.".
            throw new Exception(string.IsNullOrEmpty(error_description) ? error + "." : error + ": " + error_description + ".");
        }

        private static void CheckandRaiseError(string status, string message)
        {
            // A status that is blank, not a number, or 200 is not an error.
            if (!int.TryParse(status, out var statusCode) || statusCode == 200)
                return;

            // E.g. status 401 with message Unauthorized gives "(401): Unauthorized"; an empty
            // message leaves "(401): ".
            var errorMsg = "(" + status + "): ";
            if (!string.IsNullOrEmpty(message))
            {
                errorMsg += message;
            }

            throw new Exception(errorMsg);
        }

        /// <summary>
        /// Posts the payload and returns the response body as text, blocking on the async calls; a
        /// new client is created and disposed per call, and it disposes its handler with it. In
        /// form mode the payload must not be null, since FormUrlEncodedContent rejects null.
        /// </summary>
        public static string MakeRequest(string uri, Dictionary<string, string> payload = null, bool isJson = false)
        {
            var responseString = "";

            var httpClientHandler = new HttpClientHandler();

            using (var httpClient = new HttpClient(httpClientHandler))
            {
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add(Strings.cachecontrol, Strings.nocache);

                var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
                if (!isJson)
                {
                    requestMessage.Content = new FormUrlEncodedContent(payload);
                    requestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(Strings.applicationxwwwformurlencoded);
                }
                else
                {
                    requestMessage.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                    requestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                }
                try
                {
                    // Blocking through Result wraps transport failures in AggregateException.
                    var response = httpClient.SendAsync(requestMessage).Result;

                    // A 415 reply to a form post is retried once as JSON; the retry has isJson set
                    // to true, so it cannot recurse again.
                    if (response.StatusCode == System.Net.HttpStatusCode.UnsupportedMediaType && !isJson)
                        return MakeRequest(uri, payload, true);

                    if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                        throw new SelmerelApiForbiddenException(Selmerel.Localization.Localizable.Messages.ApiIsForbidden.Text);

                    // Other statuses, including errors, return their body so ParseToken can read
                    // error fields from it.
                    responseString = response.Content.ReadAsStringAsync().Result;
                }
                catch (ApiExceptionBase)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }

                return responseString;
            }
        }
    }
}
