/*
 * Builds RestSharp clients from one REST item's settings: base URL, certificate validation,
 * decompression, redirects left unfollowed, an optional client certificate, the Connection header
 * and an authenticator chosen by the item's authentication method. CreateClient is the main entry,
 * and CreateRedirectClient serves redirect targets. For the OauthV2 method the token is taken from
 * the item while still valid, otherwise from a shared token cache or freshly generated. The result
 * is written back onto the item's AuthInfo and AccessToken, so the item data is mutable state
 * shared with RestApiInvoker.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.REST.Authenticators;
using Selmerel.Transfer;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.REST
{
    public class RestApiClientBuilder
    {
        readonly DataflowItemDataRestOpenApi ItemData;
        /// <summary>
        /// Static lock object, so token renewal is serialized across every builder instance, not
        /// just this one.
        /// </summary>
        private readonly static object Unsafe = new object();

        public RestInvokerTraceWriter TraceHandler;

        public RestApiClientBuilder(IFlowRuntimeContext context, DataflowItemDataRestOpenApi itemData)
        {
            ItemData = itemData;
            TraceHandler = new RestInvokerTraceWriter(context, itemData);
        }

        /// <summary>
        /// The authenticator is resolved first because SetClientProperties reads NTLM credentials
        /// from it, and on the OauthV2 path this step may fetch or renew a token.
        /// </summary>
        public RestClient CreateClient()
        {
            var options = new RestClientOptions(ItemData.BaseUrl);
            var authenticator = GetAuthenticator();
            SetClientProperties(options, authenticator);
            WriteRedirectInfo();

            AddClientCertificates(options);

            return CreateClient(options, authenticator);
        }

        private void AddClientCertificates(RestClientOptions options)
        {
            // A certificate is attached only when the item asks for one and the base URL yields
            // one; otherwise the options keep RestSharp's default.
            if (!ItemData.AddClientCertificates)
            {
                return;
            }

            var clientCertificate = ItemData.BaseUrl.GetClientCertificate();

            if (clientCertificate is null)
            {
                return;
            }

            var reader = ClientCertificateReaderFactory.CreateReader(clientCertificate);
            var certificate = reader.ReadCertificate();

            options.ClientCertificates = new X509CertificateCollection { certificate };

        }

        private void SetClientProperties(RestClientOptions options, IAuthenticator authenticator)
        {
            // The server certificate is accepted only when the TLS handshake reported no policy
            // errors, so a name mismatch or an untrusted chain fails the connection.
            options.RemoteCertificateValidationCallback = (_, _, _, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            options.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            // Redirect responses come back to the caller as they are;
            // RestApiInvoker.HandleRedirect inspects them.
            options.FollowRedirects = false;
            // NTLM credentials go to the handler that RestSharp builds with the client.
            options.Credentials = (authenticator as NtlmAuthenticator)?.Credentials;
        }

        private RestClient CreateClient(RestClientOptions options, IAuthenticator authenticator)
        {
            var client = new RestClient(options) { Authenticator = authenticator };
            ConnectionHeader(client);
            return client;
        }

        /// <summary>
        /// Unlike CreateClient, this attaches no client certificate and writes no redirect trace,
        /// though the Connection header rule still applies. With CanRedirectWithAuthInfo false the
        /// authenticator is null, so no credentials or tokens reach the redirect host.
        /// </summary>
        public RestClient CreateRedirectClient(string redirectedLocation)
        {
            var options = new RestClientOptions(redirectedLocation);

            var authenticator = ItemData.CanRedirectWithAuthInfo ? GetAuthenticator() : null;

            SetClientProperties(options, authenticator);

            return CreateClient(options, authenticator);
        }

        private void WriteRedirectInfo()
        {
            if (!ItemData.FollowRedirects)
            {
                return;
            }

            if (ItemData.FollowRedirects && !ItemData.CanRedirectWithAuthInfo)
            {
                TraceHandler.WriteRedirectWithoutAuth(ItemData.RedirectLimit);
                return;
            }

            TraceHandler.WriteRedirectWithAuth(ItemData.RedirectLimit);
        }

        private void ConnectionHeader(RestClient client)
        {
            if (ItemData.KeepConnectionAlive)
            {
                return;
            }

            client.AddDefaultHeader("Connection", "Close");
        }
        /// <summary>
        /// Returns null for None and for any unlisted method, which leaves the client
        /// unauthenticated. An API key goes in a header when its location is Header and in the
        /// query string for any other location. OauthV2 may renew the token, while OAuth2_OPTIONS2
        /// uses the stored token as it is, or an empty string when none is stored.
        /// </summary>
        protected IAuthenticator GetAuthenticator()
        {
            IAuthenticator? authenticator;
            switch (ItemData.AuthenticationMethod)
            {
                case AuthenticationMethod.None:
                    authenticator = null;
                    break;
                case AuthenticationMethod.Basic:
                    authenticator = new HttpBasicAuthenticator(ItemData.AuthInfo.Username, ItemData.AuthInfo.Password.Value);
                    break;
                case AuthenticationMethod.APIKey:
                    authenticator = new APIKeyAuthenticator(TraceHandler, ItemData.AuthInfo.Key, ItemData.AuthInfo.ApiKeyValue?.Value, ItemData.AuthInfo.ApiKeyLocation == ApiKeyLocationType.Header ? ParameterType.HttpHeader : ParameterType.QueryString);
                    break;
                case AuthenticationMethod.OauthV2:
                    var accessToken = TryGetAccessToken();
                    authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator2(accessToken, "Bearer");
                    break;
                case AuthenticationMethod.OAuth2_OPTIONS2:
                    var token = ItemData.AuthInfo.Token?.AccessToken.Value ?? string.Empty;
                    authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator2(token, "Bearer");
                    break;
                case AuthenticationMethod.IntegratedAuth:
                    authenticator = new IntegratedAuthenticator();
                    break;
                case AuthenticationMethod.NTLM:
                    authenticator = new NtlmAuthenticator(ItemData.AuthInfo.Username, ItemData.AuthInfo.Password.Value);
                    break;
                default:
                    authenticator = null;
                    break;
            }

            return authenticator;
        }

        /// <summary>
        /// With no token object on AuthInfo, the Bearer header is built from an empty string and no
        /// renewal is tried.
        /// </summary>
        private string TryGetAccessToken()
        {
            if (ItemData.AuthInfo.Token != null)
            {
                return GetToken();
            }

            return string.Empty;
        }

        /// <summary>
        /// Example: an ExpiresIn later than now returns the stored token. An ExpiresIn of
        /// DateTime.MinValue counts as no known expiry, so the stored value is used and renewal
        /// happens only when that value is null. Any other past ExpiresIn leads to renewal. The
        /// comparison uses local time.
        /// </summary>
        private string GetToken()
        {
            if (ItemData.AuthInfo.Token.ExpiresIn >= DateTime.Now)
            {
                return ItemData.AuthInfo.Token?.AccessToken.Value ?? string.Empty;
            }

            return ItemData.AuthInfo.Token.ExpiresIn == DateTime.MinValue
                ? (ItemData.AuthInfo.Token?.AccessToken.Value ?? RequestNewToken())
                : RequestNewToken();
        }
        /// <summary>
        /// The shared cache is tried first, and a token is generated only when the cache has none
        /// with a non-blank value. If neither source yields a token, the value already on AuthInfo
        /// is returned, which may be the expired one.
        /// </summary>
        private string RequestNewToken()
        {
            lock (Unsafe)
            {
                if (!ItemData.AuthInfo.Token.ExpiresIn.Equals(DateTime.MinValue))
                {
                    TraceHandler.WriteExpiryInfoOfToken(ItemData.AuthInfo.Token.ExpiresIn);
                }

                var token = TokenCacheSingleton.Instance.GetToken(ItemData.AuthInfo);

                if (token != null && !string.IsNullOrWhiteSpace(token.AccessToken.Value))
                {
                    SetToken(token);
                    TraceHandler.WriteTakingFromCache(token.ExpiresIn);
                }
                else
                {
                    if (TryGetNewToken(out Token? newToken))
                    {
                        SetToken(newToken);
                        TokenCacheSingleton.Instance.TryAdd(ItemData.AuthInfo);

                        if (newToken != null) TraceHandler.WriteAddingGeneratedTokenToCache(newToken.ExpiresIn);
                    }
                }

                return ItemData.AuthInfo.Token?.AccessToken.Value;
            }
        }

        /// <summary>
        /// Besides replacing the token on AuthInfo, this copies its access value to
        /// ItemData.AccessToken, which RestApiInvoker also reads and updates.
        /// </summary>
        private void SetToken(Token? token)
        {
            if (token is null)
            {
                return;
            }

            ItemData.AuthInfo.Token = token;
            ItemData.AuthInfo.Token.AccessToken = token.AccessToken;
            ItemData.AuthInfo.Token.ExpiresIn = token.ExpiresIn;
            ItemData.AccessToken = token.AccessToken.Value;
        }
        /// <summary>
        /// A token is generated only when the item reports refresh tokens in play. When this
        /// returns true the token may still be null, and SetToken then ignores it.
        /// </summary>
        private bool TryGetNewToken(out Token? token)
        {
            if (ItemData.AreRefreshTokensInPlay())
            {
                WriteGenerationInfo();

                var authImplementedInstance = RestApiAuthenticationBase.CreateInstance(ItemData);
                token = authImplementedInstance.GetToken();

                return true;
            }

            token = null;
            return false;
        }

        /// <summary>
        /// When no refresh token is stored and the item is not exempted, two extra lines record
        /// that the access token is missing. The refresh-token line is written in every case.
        /// </summary>
        private void WriteGenerationInfo()
        {
            if (string.IsNullOrEmpty(ItemData.AuthInfo?.Token?.RefreshToken?.Value) && !ItemData.ExemptedByUserClick(ItemData.AuthInfo))
            {
                TraceHandler.WriteAccessTokenNotConfigured();
                TraceHandler.WriteRequestingNewToken();
            }

            TraceHandler.WriteRequestingUsingRefreshingToken();
        }
    }
}
