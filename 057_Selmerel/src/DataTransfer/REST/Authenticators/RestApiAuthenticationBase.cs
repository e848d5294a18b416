/*
 * Base for REST token authenticators, plus shared helpers. CreateInstance picks a subclass whose
 * GetToken posts credentials through MakeRequest and turns the reply into a Token.
 * GetAuthenticator separately maps the configured method to a RestSharp authenticator for API
 * calls. MakeRequest posts form data or JSON, can attach a client certificate, retries a 415 once
 * as JSON, and throws on any other failure status. ParseToken accepts a JSON object or an
 * ampersand-separated reply and fills whichever token fields it finds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using RestSharp;
using Selmerel.Core;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Selmerel.DataContracts;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Server;
using Selmerel.Localization;
using ClientCertificate = Selmerel.Core.ClientCertificate;
using Selmerel.Core.RestApi;
using System.Text.Json;
using RestSharp.Authenticators;
using RestSharp.Authenticators.OAuth;
using System.Security.Cryptography.X509Certificates;

namespace Selmerel.DataTransfer.REST.Authenticators
{
    public abstract class RestApiAuthenticationBase
    {
        protected readonly DataflowItemDataRestOpenApi ItemData;
        public abstract Token GetToken();


        public RestApiAuthenticationBase(DataflowItemDataRestOpenApi itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// When CanGetAccessToken is false, the bearer subclass posts username and password;
        /// otherwise the refresh-token subclass runs the OAuth request.
        /// </summary>
        public static RestApiAuthenticationBase CreateInstance(DataflowItemDataRestOpenApi itemData)
        {
            if (!itemData.CanGetAccessToken)
            {
                return new RestApiAuthenticationBearer(itemData);
            }

            return new RestApiAuthenticationRefreshToken(itemData);
        }

        /// <summary>
        /// Returns null for None and for any method not listed, so no authenticator is attached.
        /// Both OAuth2 variants send the stored access token in a Bearer header, and AzureADV1 uses
        /// NTLM with the user and password.
        /// </summary>
        public static IAuthenticator GetAuthenticator(DataflowItemDataRestOpenApi itemData)
        {
            switch (itemData.AuthenticationMethod)
            {
                case AuthenticationMethod.None:
                    return null;
                case AuthenticationMethod.Basic:
                    return new HttpBasicAuthenticator(itemData.UserId.Value, itemData.Password.Value);
                case AuthenticationMethod.OAuthV1:
                    return OAuth1Authenticator.ForProtectedResource(itemData.ConsumerKey, itemData.ConsuerSecret, itemData.AccessToken, itemData.AccessSecret, OAuthSignatureMethod.HmacSha1);
                case AuthenticationMethod.OAuth2Basic:
                case AuthenticationMethod.OAuth2RequestBody:
                    return new OAuth2AuthorizationRequestHeaderAuthenticator2(itemData.AccessToken, "Bearer");
                case AuthenticationMethod.AzureADV1:
                    return new NtlmAuthenticator(itemData.UserId.Value, itemData.Password.Value);
            }

            return null;
        }

        /// <summary>
        /// Looks up and reads the client certificate configured for the URI. A missing certificate
        /// throws HttpRequestException with the URI in the localized message.
        /// </summary>
        private static X509Certificate2 GetCertificate(string uri)
        {
            ClientCertificate clientCertificate = ClientCertificateExtensionMethods.GetClientCertificate(uri);
            if (clientCertificate == null)
            {
                throw new HttpRequestException(string.Format(Localizable.Messages.CertificateNotFound.Text, uri));
            }
            X509Certificate2 certificate = ClientCertificateReaderFactory.CreateReader(clientCertificate).ReadCertificate();

            return certificate;
        }

        /// <summary>
        /// Posts payload to uri and returns the body text, blocking on the async send. With no
        /// options it sends form-encoded data without a certificate.
        /// </summary>
        protected static string MakeRequest(string uri, Dictionary<string, string> payload = null, RequestOptions options = null)
        {
            if(options == null)
            {
                options = new RequestOptions();
            }
            var handler = CreateHandler();

            // The certificate has to be on the handler before the client is built from it.
            if (options.IncludeSSLCertificate)
            {
                var certificate = GetCertificate(uri);
                handler.ClientCertificates.Add(certificate);
            }

            // Disposing the client at the end also disposes the handler it was given.
            using var client = new HttpClient(handler);
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("cache-control", "no-cache");

            var req = new HttpRequestMessage(HttpMethod.Post, uri);

            if (!options.IsJson)
            {
                // A null payload throws here in form mode, while the JSON branch serializes it as
                // the text null.
                req.Content = new FormUrlEncodedContent(payload);
                req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            else
            {
                req.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            }

            var tokenResponse = AsyncHelpers.RunAndResult(() => client.SendAsync(req));
            // A 415 on a form post is retried once as JSON; the retry sets IsJson, so it cannot
            // loop, and it keeps IncludeSSLCertificate.
            if (tokenResponse.StatusCode == HttpStatusCode.UnsupportedMediaType && !options.IsJson)
            {
                //some API support Json format rather then x-plain/text
                RequestOptions requestOptions = new RequestOptions() { IsJson = true, IncludeSSLCertificate = options.IncludeSSLCertificate };
                return MakeRequest(uri, payload, requestOptions);
            }

            // The response body is used as the error text, and the reason phrase is used only when
            // the body is blank.
            if (!tokenResponse.IsSuccessStatusCode)
            {
                var errorMessage = AsyncHelpers.RunAndResult(() => tokenResponse.Content?.ReadAsStringAsync());
                throw new HttpRequestException(string.IsNullOrWhiteSpace(errorMessage) ? tokenResponse.ReasonPhrase : errorMessage);
            }

            var response = AsyncHelpers.RunAndResult(() => tokenResponse.Content.ReadAsStringAsync());

            return response;
        }


        private static HttpClientHandler CreateHandler()
        {
            return new HttpClientHandler();
        }

        /// <summary>
        /// The reply's shape decides the parser. A reply starting with "{" goes to the JSON parser,
        /// otherwise any '&amp;' sends it to the query-string parser. Anything else, such as a
        /// single pair like "access_token=abc", returns a Token with nothing set.
        /// </summary>
        protected static Token ParseToken(string response)
        {
            var token = new Token();

            if (response.StartsWith("{"))
            {
                ParseTokenJson(response, token);
            }
            else if (response.Contains('&'))
            {
                ParseTokenQueryString(response, token);
            }

            return token;
        }

        /// <summary>
        /// For example, "access_token=abc&amp;expires_in=3600" sets AccessToken to abc and
        /// ExpiresIn to one hour from now. Pairs without '=' and unknown names are skipped. Each
        /// pair is split at its first '=', so "a=b=c" gives the value "b=c". Values are used
        /// without URL decoding, and a repeated name keeps its last value.
        /// </summary>
        private static void ParseTokenQueryString(string response, Token token)
        {
            var pairs = response.Split('&');
            foreach (var pair in pairs)
            {
                var equalPosition = pair.IndexOf('=');
                if (equalPosition != -1)
                {
                    var name = pair.Substring(0, equalPosition);
                    var value = pair.Substring(equalPosition + 1);
                    switch (name)
                    {
                        case "access_token":
                            token.AccessToken.Value = value;
                            break;
                        case "refresh_token":
                            token.RefreshToken.Value = value;
                            break;
                        case "state":
                            token.State = value;
                            break;
                        case "expires":
                        case "expires_in":
                            token.ExpiresIn = GetDateTime(value);
                            break;

                        case "refresh_expires_in":
                            token.RefreshExpiresIn = GetDateTime(value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Treats the value as seconds from local now; a value that does not parse as a number
        /// gives DateTime.MinValue.
        /// </summary>
        private static DateTime GetDateTime(string value)
        {
            bool parsed = double.TryParse(value, out var doubleValue);
            if (!parsed) return DateTime.MinValue;

            return DateTime.Now.AddSeconds(doubleValue);
        }

        /// <summary>
        /// Values are read as strings, so a numeric expires_in such as 3600 arrives as "3600". Only
        /// access_token, refresh_token, state, expires and expires_in are read here;
        /// refresh_expires_in is not.
        /// </summary>
        private static void ParseTokenJson(string response, Token token)
        {
            var values = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
            if (values.ContainsKey("access_token"))
            {
                token.AccessToken.Value = values["access_token"];
            }

            if (values.ContainsKey("refresh_token"))
            {
                token.RefreshToken.Value = values["refresh_token"];
            }

            if (values.ContainsKey("state"))
            {
                token.State = values["state"];
            }

            // expires_in is read after expires, so it wins when both are present. A failed
            // TryParse writes 0, so expires "100" with expires_in "abc" ends at 0. When the final
            // value is not positive, ExpiresIn keeps its default instead of being set.
            double expires = 0;
            if (values.ContainsKey("expires"))
            {
                double.TryParse(values["expires"], out expires);
            }

            if (values.ContainsKey("expires_in"))
            {
                double.TryParse(values["expires_in"], out expires);
            }

            if (expires > 0)
            {
                token.ExpiresIn = DateTime.Now.AddSeconds(expires);
            }
        }
    }
}
