/*
 * Keeps one process-wide cache of OAuth settings with their tokens, and renews a token at its
 * token endpoint once it has expired. GetToken looks the settings up by a key built from the auth
 * URL, flow type and resource, stores the caller's settings the first time, and then either
 * returns the cached token or posts a refresh_token grant. The reply is parsed from JSON or from
 * ampersand-separated pairs into a new Token, which replaces the cached one. Reads and writes of
 * the shared dictionary go through one lock.
 */
using Selmerel.Core.RestApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Selmerel.Sdk
{
    public class ApiTokenManager
    {
        #region Private
        /// <summary>
        /// Created lazily by Instance; the constructor is private, so Instance is the only way to
        /// get an object.
        /// </summary>
        private static ApiTokenManager _Instance;
        private ApiTokenManager() { }
        private object _Locker = new object();
        /// <summary>
        /// Static and shared by all callers; guarded by _Locker, which acts as a single lock
        /// because Instance hands out one object.
        /// </summary>
        private static Dictionary<string, OAuthTokenParam> _storedTokens = new Dictionary<string, OAuthTokenParam>();

        #endregion

        #region Public Static Methods

        public static ApiTokenManager Instance
        {
            get
            {
                // Double-checked: the outer test skips locking once the instance exists, the inner
                // one keeps two threads that both saw null from creating two objects.
                if (_Instance == null)
                {
                    lock (typeof(ApiTokenManager))
                    {
                        if (_Instance == null)
                        {
                            _Instance = new ApiTokenManager();
                        }
                    }
                }

                return _Instance;
            }
        }

        private string GetAuthInfoKey(OAuthTokenParam authInfo)
        {
            // Plain concatenation with no separator: AuthUrl "u", flow type "F" and Resource "r"
            // give "uFr".
            return $"{authInfo.AuthUrl}{authInfo.oAuthFlowObjectType}{authInfo.Resource}";
        }

        public Token GetToken(OAuthTokenParam authInfo)
        {
            var th = GetStoredAuthInfo(GetAuthInfoKey(authInfo));

            if (th == null)
            {
                // On first use the caller's own object becomes the cache entry, so later changes
                // to its Token show up in the cache.
                th = authInfo;
                StoreAuthInfo(authInfo);
            }

            // An absent token is not counted as expired and comes back as null; a token without a
            // refresh token is returned even when expired, since it cannot be renewed.
            if (!IsTokenExpired(th.Token) || th.Token?.RefreshToken == null)
            {
                return th.Token;
            }

            var newToken = RefreshAndGetToken(th);
            // When the reply carries no refresh token, the old one is copied over so a later
            // refresh still has one.
            if (string.IsNullOrEmpty(newToken.RefreshToken.Value))
                newToken.RefreshToken.Value = th.Token.RefreshToken.Value;
            th.Token = newToken;
            // th is already the stored object, so this writes the same entry back under the same
            // key.
            StoreAuthInfo(th);
            return th.Token;
        }

        private OAuthTokenParam GetStoredAuthInfo(string url)
        {
            // Read under the same lock that StoreAuthInfo takes.
            lock (_Locker)
            {
                if (url != null && _storedTokens.ContainsKey(url))
                {
                    return _storedTokens[url];
                }
            }

            return null;
        }
        void StoreAuthInfo(OAuthTokenParam authInfo)
        {
            lock (_Locker)
            {
                var key = GetAuthInfoKey(authInfo);
                // Overwrites an existing key instead of calling Add, which throws on a duplicate.
                if (_storedTokens.ContainsKey(key))
                {
                    _storedTokens[key] = authInfo;
                }
                else
                {
                    _storedTokens.Add(key, authInfo);
                }
            }
        }

        private bool IsTokenExpired(Token token)
        {
            // Lifted comparison: when token, or its expiry if that is nullable, is null the result
            // is false, so a missing value never counts as expired.
            return token?.ExpiresIn < DateTime.Now;
        }

        private Token RefreshAndGetToken(OAuthTokenParam authenticationInfo)
        {
            // The OAuth 2 refresh_token grant; the optional fields below are added only when
            // non-blank.
            var payload = new Dictionary<string, string>
            {
                {"client_id", authenticationInfo.ClientId},
                {"refresh_token", authenticationInfo.Token?.RefreshToken?.Value},
                {"grant_type", "refresh_token"}
            };

            if (!string.IsNullOrWhiteSpace(authenticationInfo.ClientSecret?.Value))
                payload.Add("client_secret", authenticationInfo.ClientSecret.Value);
            if (!string.IsNullOrWhiteSpace(authenticationInfo.Scope))
                payload.Add("scope", authenticationInfo.Scope);
            if (!string.IsNullOrWhiteSpace(authenticationInfo.State))
                payload.Add("state", authenticationInfo.State);

            return ParseToken(MakeRequest(authenticationInfo.AccesTokenUrl, payload));
        }

        private string MakeRequest(string uri, Dictionary<string, string> payload)
        {
            // A new client for each request, disposed when the using block ends.
            var clientHandler = new HttpClientHandler();

            using (var client = new HttpClient(clientHandler))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("cache-control", "no-cache");
                var request = new HttpRequestMessage(HttpMethod.Post, uri);
                request.Content = new FormUrlEncodedContent(payload);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

                // Blocks the calling thread until the reply arrives.
                var response = client.SendAsync(request).Result;

                if (!response.IsSuccessStatusCode)
                {
                    // The body of a failed reply becomes the exception message, falling back to
                    // the reason phrase when the body is blank.
                    var responseContent = response.Content?.ReadAsStringAsync()?.Result;
                    if (string.IsNullOrWhiteSpace(responseContent))
                    {
                        throw new HttpRequestException(response.ReasonPhrase);
                    }

                    throw new HttpRequestException(responseContent);
                }

                return response.Content.ReadAsStringAsync().Result;
            }
        }

        private static Token ParseToken(string response)
        {
            var t = new Token();

            // A leading brace is read as a JSON object of string values; otherwise text with '&'
            // is read as key=value pairs; anything else gives an empty Token.
            if (response.StartsWith("{"))
            {
                var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                if (dic.ContainsKey("access_token"))
                    t.AccessToken.Value = dic["access_token"];
                if (dic.ContainsKey("refresh_token"))
                    t.RefreshToken.Value = dic["refresh_token"];
                if (dic.ContainsKey("state"))
                    t.State = dic["state"];

                double expiresIn = 0;
                // When both expires and expires_in are present, expires_in wins because it is read
                // second; text that does not parse leaves 0, and 0 or less leaves ExpiresIn unset.
                if (dic.ContainsKey("expires"))
                {
                    double.TryParse(dic["expires"], out expiresIn);
                }
                if (dic.ContainsKey("expires_in"))
                {
                    double.TryParse(dic["expires_in"], out expiresIn);
                }
                if (expiresIn > 0)
                {
                    // Example: expires_in 3600 sets ExpiresIn one hour after now.
                    t.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);
                }
            }

            else if (response.Contains('&'))
            {
                var splitResponse = response.Split('&');

                foreach (var kay in splitResponse)
                {
                    var i = kay.IndexOf('=');
                    // Pairs without '=' are skipped; only the first '=' splits, so a value may
                    // itself contain '='.
                    if (i == -1) continue;

                    var k = kay.Substring(0, i);
                    var v = kay.Substring(i + 1);

                    switch (k)
                    {
                        case "access_token":
                            t.AccessToken.Value = v;
                            break;
                        case "refresh_token":
                            t.RefreshToken.Value = v;
                            break;
                        case "state":
                            t.State = v;
                            break;
                        case "expires":
                        case "expires_in":
                            double expiresIn;
                            // Here any value that parses is used, zero or negative included, and a
                            // later expiry key overwrites an earlier one.
                            if (double.TryParse(v, out expiresIn))
                            {
                                t.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);
                            }

                            break;
                    }
                }
            }

            return t;
        }


        #endregion


    }

}
