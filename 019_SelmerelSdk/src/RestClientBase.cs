/*
 * Builds and holds the HttpClient for one server and service, plus the authentication, token
 * refresh and server-status logic shared by the REST clients derived from it. The constructor
 * picks a client through CreateClient, which reuses a process-wide cached HttpClient with matching
 * settings unless this instance owns one. It then hands that client to a RestClientHelpers through
 * which derived classes send their requests. Once AuthenticationInfo is set, AddAuthenticator
 * moves the instance to an HttpClient of its own before writing credentials into its headers.
 * GetStream retries once after a 401 when a refreshable token scheme is in use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Sdk
{
    public class RestClientBase : DisposableBase
    {
        #region Static

        /// <summary>
        /// Shared across instances without credentials: clients with the same server, service, timeout and headers
        /// reuse one HttpClient and its connections, matched case-insensitively.
        /// </summary>
        private static readonly ConcurrentDictionary<string, HttpClient> CachedClients = new ConcurrentDictionary<string, HttpClient>(StringComparer.OrdinalIgnoreCase);

        #endregion

        public string ServerUri { get; private set; }
        public string ServiceUri { get; private set; }
        public ClusterInfo ClusterInfo { get; set; } = new ClusterInfo();
        public Selmerel.Core.RestApi.OAuthTokenParam AuthenticationInfo { get; set; }

        protected HttpClient Client { get; private set; }

        /// <summary>
        /// Kept so AddAuthenticator can rebuild an owned client with the same headers the
        /// constructor used.
        /// </summary>
        private readonly HttpHeaderTypes _headers;
        /// <summary>
        /// False until AddAuthenticator first runs with AuthenticationInfo set; while false the
        /// instance may share a cached client.
        /// </summary>
        private bool _ownsClient;

        private void CreateClient(string serverUri, string serviceUri, int timeout, HttpHeaderTypes headers = HttpHeaderTypes.JsonFormat)
        {
            var key = string.Format("{0}_{1}_{2}_{3}", serverUri, serviceUri, timeout, headers);
            if (!_ownsClient && CachedClients.TryGetValue(key, out var client))
            {
                Client = client;
                return;
            }

            ServerUri = serverUri;
            ServiceUri = serviceUri;

            // The callback accepts a server certificate only when the platform reports no SSL
            // policy errors.
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => errors == SslPolicyErrors.None
            };

            // TLS 1.2 is pinned only when JaldaLinContext enables it; otherwise the handler keeps
            // its default protocol choice.
            if (JaldaLinContext.IsSecurityProtocolEnabled(nameof(SslProtocols.Tls12)))
            {
                handler.SslProtocols = SslProtocols.Tls12;
            }

            // The HttpClient itself never times out; the timeout number is used only in the cache
            // key and passed to RestClientHelpers.
            Client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

            if (headers.HasFlag(HttpHeaderTypes.XmlFormat))
            {
                Client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/xml"));
            }

            if (headers.HasFlag(HttpHeaderTypes.JsonFormat))
            {
                Client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            }

            // With the Compressed flag, gzip is added only if no Accept-Encoding value exists yet;
            // without it, any existing Accept-Encoding values are removed.
            if (headers.HasFlag(HttpHeaderTypes.Compressed))
            {
                if (!Client.DefaultRequestHeaders.AcceptEncoding.Any())
                {
                    Client.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));
                }
            }
            else
            {
                if (Client.DefaultRequestHeaders.AcceptEncoding.Any())
                {
                    Client.DefaultRequestHeaders.AcceptEncoding.Clear();
                }
            }

            // If another instance added the same key first, TryAdd leaves that entry in place and
            // this instance keeps the client it just built.
            if (!_ownsClient)
            {
                CachedClients.TryAdd(key, Client);
            }
        }

        /// <summary>
        /// For example, true gives JsonFormat | Compressed and false gives JsonFormat alone.
        /// </summary>
        private static HttpHeaderTypes CreateHeader(bool compressed)
        {
            var header = HttpHeaderTypes.JsonFormat;
            
            if (compressed)
            {
                header |= HttpHeaderTypes.Compressed;
            }

            return header;
        }

        public RestClientBase(string serverUri, string serviceUri, int timeout, bool compressed) : this(serverUri, serviceUri, timeout, CreateHeader(compressed))
        {
        }

        public RestClientBase(string serverUri, string serviceUri, int timeout, HttpHeaderTypes headers = HttpHeaderTypes.JsonFormat)
        {
            ServerUri = serverUri;
            ServiceUri = serviceUri;
            Timeout = timeout;
            _headers = headers;

            // Runs before Helpers is created, so RestClientHelpers receives the chosen client.
            CreateClient(serverUri, serviceUri, timeout, headers);

            // new Uri throws if serverUri is not an absolute URI.
            ServicePointManager
                .FindServicePoint(new Uri(serverUri))
                .ConnectionLeaseTimeout = 60 * 1000; // 1 minutes

            Helpers = new RestClientHelpers(
                serverUri,
                serviceUri,
                timeout,
                Client
            );
        }

        /// <summary>
        /// Its client is swapped through UseClient when AddAuthenticator moves the instance to an
        /// owned client.
        /// </summary>
        protected RestClientHelpers Helpers;

        /// <summary>
        /// Only a client of this instance's own, made for its credentials, is disposed; cached
        /// clients stay open for the other instances.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _ownsClient)
            {
                Client?.Dispose();
            }

            base.Dispose(disposing);
        }

        public string Name => ServerUri;

        /// <summary>
        /// Takes alternating names and values. For example, ("id", 5, "name", null) gives two
        /// entries, and a null value is kept. An empty or odd-length array throws, and so does a
        /// name that is not a non-blank string.
        /// </summary>
        protected static UrlParamList BuildParams(params object[] nameValues)
        {
            var parameterList = new UrlParamList();

            if (nameValues.Length == 0 || nameValues.Length % 2 != 0)
            {
                throw new ServerException(string.Format("Incorrect number of name/value parameters."));
            }

            for (var x = 0; x < nameValues.Length; x += 2)
            {
                var name = nameValues[x] as string;
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ServerException(string.Format("Parameter name cannot be null."));
                }

                var value = nameValues[x + 1];
                parameterList.Add(name, value);
            }

            return parameterList;
        }

        public int Timeout { get; }

        public bool IsInprocServer => false;

        public bool IsConnected { get; set; }

        protected bool IsLinuxServer { get; set; }

        #region ServerInfo Property
        ServerMonitoringInfo _serverInfo;
        public ServerMonitoringInfo ServerInfo
        {
            // Fetched on first read only. The base GetServerInfoAsync returns a non-null object on
            // every path, so a NotReachable result is kept and later reads do not retry;
            // CheckServerHealth replaces it.
            get => _serverInfo ?? (_serverInfo = GetServerInfo());

            set
            {
                _serverInfo = value;

                // Path mappings are initialized whenever a new info object is assigned, including
                // through the lazy getter.
                _serverInfo?.ServerPathMappings?.Initialize();
            }
        }
        #endregion

        protected void AddAuthenticator()
        {
            if (AuthenticationInfo != null)
            {
                // Credentials go into the client's default headers, so an instance with credentials
                // uses a client of its own.
                if (!_ownsClient)
                {
                    // This must be set before CreateClient; otherwise CreateClient would return
                    // the cached shared client, and the credentials would be written into headers
                    // that other instances use.
                    _ownsClient = true;
                    CreateClient(ServerUri, ServiceUri, Timeout, _headers);
                    Helpers.UseClient(Client);
                }

                // The adder is chosen anew from AuthenticationInfo on each call and applies its
                // items to whichever client is current.
                Helpers.AuthenticationAdder = new AuthenticationAdderFactory()
                    .GetAuthenticationAdder(AuthenticationInfo);

                Helpers.AuthenticationAdder.AddAuthenticationItems(
                    AuthenticationInfo, 
                    Client);
            }
        }

        private bool IsUnauthorized(Exception ex)
        {
            // True only when the exception returned by FindFirstNonWrapper is a ServiceException
            // with response code 401.
            var serviceException = ex.FindFirstNonWrapper() as ServiceException;
            
            return serviceException?.ResponseCode == 401;
        }

        private bool AreRefreshTokensInPlay(bool refreshThisRequest)
        {
            // Refresh applies only to the OAuth authorization code and password flow schemes, and
            // only when the caller allows it for this request.
            return AuthenticationInfo != null && refreshThisRequest && 
                (AuthenticationInfo.ApiSecuritySchemeType == ApiSecuritySchemeType.OAuthAuthorizationCode ||
                 AuthenticationInfo.ApiSecuritySchemeType == ApiSecuritySchemeType.PasswordPasswordFlow);
        }

        public Stream GetStream(Uri uri, bool useRefreshToken = true)
        {
            try
            {
                SetTokens();

                AddAuthenticator();

                // .Result blocks, and any failure comes out wrapped in an AggregateException,
                // which the catch unwraps.
                return Helpers.GetStream(uri).Result;
            }
            catch (Exception e)
            {
                if (IsUnauthorized(e) && AreRefreshTokensInPlay(useRefreshToken))
                {
                    // The returned token is not stored here; the retried call's SetTokens stores
                    // it in AuthenticationInfo.Token.
                    ApiTokenManager.Instance.GetToken(AuthenticationInfo);

                    AddAuthenticator();

                    // Passing false allows at most one retry: a second 401 fails
                    // AreRefreshTokensInPlay and is rethrown.
                    return GetStream(uri, false);
                }

                // Rethrows the exception FindFirstNonWrapper finds instead of the
                // AggregateException from .Result.
                throw e.FindFirstNonWrapper();
            }
        }

        /// <summary>
        /// Same flow as the Uri overload, including the single retry after a 401.
        /// </summary>
        public Stream GetStream(string uri, bool useRefreshToken = true)
        {
            try
            {
                SetTokens();

                AddAuthenticator();

                return Helpers.GetStream(uri).Result;
            }
            catch (Exception e)
            {
                if (IsUnauthorized(e) && AreRefreshTokensInPlay(useRefreshToken))
                {
                    ApiTokenManager.Instance.GetToken(AuthenticationInfo);

                    AddAuthenticator();

                    return GetStream(uri, false);
                }

                throw e.FindFirstNonWrapper();
            }
        }

        protected void SetTokens()
        {
            if (AreRefreshTokensInPlay(true))
            {
                // Runs before every GetStream so the token in AuthenticationInfo is current before
                // AddAuthenticator writes it into the headers.
                AuthenticationInfo.Token = ApiTokenManager.Instance.GetToken(AuthenticationInfo);
            }
        }

        public void CheckServerHealth()
        {
            ServerInfo = GetServerInfo();
        }

        public async Task CheckServerHealthAsync()
        {
            ServerInfo = await GetServerInfoAsync();
        }

        /// <summary>
        /// Cancels every request still running on this client's HttpClient, which clients with the
        /// same server, service, timeout and headers share.
        /// </summary>
        public void CancelPendingRequests()
        {
            // Also cancels requests that other instances sharing this HttpClient still have
            // running.
            Client.CancelPendingRequests();
        }

        public void CheckConnectivity()
        {
            CheckServerHealth();
        }

        public ServerMonitoringInfo GetServerInfo()
        {
            // Runs the async call on the thread pool and blocks until it finishes; the async
            // method catches its own exceptions, so this returns its result.
            return Task.Run(GetServerInfoAsync).Result;
        }

        /// <summary>
        /// Never throws: a failure comes back as a NotReachable status with ErrorInfo, and
        /// ClusterInfo is reset.
        /// </summary>
        public virtual async Task<ServerMonitoringInfo> GetServerInfoAsync()
        {
            try
            {
                var serverInfo = await Helpers.GetAsync<ServerMonitoringInfo>("ServerInfo");

                if (serverInfo != null)
                {
                    ClusterInfo = new ClusterInfo
                                  {
                                      DisplayName = serverInfo.ClusterDisplayName,
                                      FullName = serverInfo.ClusterName,
                                      ServerPathMappings = serverInfo.ServerPathMappings
                                  };

                    IsConnected = true;
                    IsLinuxServer = serverInfo.IsLinuxServer;

                    // The server's CompressResponse value is stored in JaldaLinContext, not on
                    // this instance, so it reaches beyond this client.
                    if (JaldaLinContext.Servers != null)
                    {
                        JaldaLinContext.Servers.Compressed = serverInfo.CompressResponse;
                    }

                    return serverInfo;
                }

                // A null reply from the server is reported as NotReachable, the same as a failed
                // request.
                ClusterInfo = new ClusterInfo();

                var errorInfo = new ErrorInfo($"Attempting to connect to server {ServerUri}.");

                return new ServerMonitoringInfo
                {
                    ErrorInfo = errorInfo,
                    Status = ServerMonitoringStatus.NotReachable
                };
            }
            catch (Exception ex)
            {
                ClusterInfo = new ClusterInfo();

                // For an AggregateException, only its first inner exception is reported.
                var exception = ex is AggregateException aggregateException ?
                    aggregateException.InnerExceptions.FirstOrDefault() :
                    ex;

                var serviceException = new ServiceException(
                    string.Format(Selmerel.Localization.Localizable.Messages.AConnectionToP0CouldNotBeMade.Text, ServerUri),
                    exception);

                var errorInfo = new ErrorInfo(exception);

                return new ServerMonitoringInfo
                {
                    Status = ServerMonitoringStatus.NotReachable,
                    ErrorInfo = errorInfo,
                };
            }
        }
    }
}
