/*
 * Holds the client's link to one transfer server and hands out proxies for it. Setting
 * CurrentServerUri picks the proxy: the in-process name maps to the Embedded proxy, any other URI
 * to a REST client, and CurrentServerChanged is raised. When enabled, each timer tick calls
 * CheckConnectivity, which checks or recreates the proxy and raises ServerConnectivityStateChanged
 * when its status moves. Current falls back to Embedded and Preview to Current, so callers get a
 * proxy before any URI is set once AddEmbedded was called.
 */
namespace Selmerel.Transfer.Server
{
	using Selmerel.Core;
	using Selmerel.DataContracts;
	using Selmerel.Sdk;
	using System;
	using System.Collections.Generic;

	public class ServerApis : SelmerelTimer, IServerApis
	{
        protected ITransferServerProxy _current;
        public int ConnectionTimeout { get; set; } = 100;
        public bool Compressed { get; set; } = true;
        private string _currentServerUri;


        public ServerApis(bool checkConnectivity = true, int interval = 30000) : base(interval)
        {
            if (checkConnectivity)
            {
                // With checkConnectivity false, timer ticks run no check.
                Elapsed += (_, _) => CheckConnectivity();
            }
        }
        /// <summary>
        /// Uses the stored proxy's timeout when one is held; otherwise ConnectionTimeout, with zero
        /// or negative values replaced by 100, so ConnectionTimeout 0 gives 100.
        /// </summary>
        protected int CurrentTimeout => _current?.Timeout ?? (ConnectionTimeout <= 0 ? 100 : ConnectionTimeout);
        public string CurrentServerUri
        {
            get => _currentServerUri;
            set
            {
                if (_currentServerUri != value)
                {
                    _currentServerUri = value;
                    // Setting null keeps the previous proxy but still raises CurrentServerChanged.
                    if (value != null)
                        Current = IsInprocUrl(value) ? Embedded : new TransferRestServerClient(value, ConnectionTimeout, Compressed);
                    RaiseCurrentServerChanged();
                }
            }
        }
        public void Reset()
        {
        }
        public ITransferServerProxy Current
        {
            get => _current ?? Embedded;
            set => _current = value;
        }
        private ITransferServerProxy _Preview;
        public ITransferServerProxy Preview
        {
            get => _Preview ?? Current;
            set => _Preview = value;
        }
        /// <summary>
        /// A direct cast: throws InvalidCastException if the current proxy does not implement the
        /// async interface.
        /// </summary>
        public ITransferServerProxyAsync CurrentAsync => (ITransferServerProxyAsync)Current;
        public event EventHandler<EventArgs> CurrentServerChanged;
        public virtual void CheckConnectivity(bool forceUpdateProxy = false)
        {
            if (IsInprocUrl(CurrentServerUri))
            {
                Embedded?.CheckConnectivity();
                return;
            }
            if (string.IsNullOrWhiteSpace(CurrentServerUri))
            {
                // Clears the stored proxy, so Current falls back to Embedded.
                Current = null;
                return;
            }
            var old = _current;
            try
            {
                // Read through Current, so with no stored proxy this is the embedded proxy's
                // status, or null when neither exists.
                var previousState = Current?.ServerInfo.Status;
                var timeout = CurrentTimeout;


                if (old == null)
                {
                    // A freshly created proxy is stored without a connectivity check in this pass;
                    // the next call checks it.
                    old = CreateTransfer(CurrentServerUri, timeout);
                }
                else if (forceUpdateProxy)
                {
                    old = CreateTransfer(CurrentServerUri, timeout);
                    old.CheckConnectivity();
                }
                else
                {
                    old.CheckConnectivity();
                }
                Current = old;
                // Here old is non-null, so the event is skipped only when a previous status
                // existed and equals the new one; a null previous status always raises it.
                if ((previousState.HasValue || old == null) && (!previousState.HasValue || old != null) && previousState == old.ServerInfo.Status)
                    return;
                ServerConnectivityStateChanged?.Invoke(this, new ServerConnectivityEventArgs
                {
                    IsConnected = old != null && old.IsConnected,
                    ServerUri = CurrentServerUri,
                    Server = old
                });
            }
            catch (Exception ex)
            {
                // Keeps any error already on the proxy and records this one only when none exists;
                // the event then reports whatever old holds, which is the prior proxy if creation
                // threw.
                if (old != null)
                    old.ServerInfo.ErrorInfo ??= new ErrorInfo(ex);

                ServerConnectivityStateChanged?.Invoke(this, new ServerConnectivityEventArgs
                {
                    IsConnected = old != null && old.IsConnected,
                    ServerUri = CurrentServerUri,
                    Server = old
                });
            }
        }
        /// <summary>
        /// The one server known here is the current one; with no URI set nothing matches.
        /// </summary>
        public bool Exists(Predicate<ServerConnection> match)
        {
            return !string.IsNullOrWhiteSpace(CurrentServerUri) && match(new ServerConnection(CurrentServerUri));
        }
        public virtual ITransferServerProxy CreateTransfer(string url, int timeout)
        {
            var proxy = new TransferRestServerClient(url, timeout, Compressed);
            return proxy;
        }
        /// <summary>
        /// True when exactly one side is null or both hold different values; two nulls count as
        /// unchanged.
        /// </summary>
        private bool StatusChanged(ServerMonitoringStatus? before, ServerMonitoringStatus? after)
        {
            if (!before.HasValue && after.HasValue)
                return true;
            if (before.HasValue && !after.HasValue)
                return true;

            return !Equals(before, after);
        }

        protected void RaiseStatusChange(ServerMonitoringStatus? previous, ServerMonitoringStatus? current, ITransferServerProxy proxy)
        {
            if (StatusChanged(previous, current))
            {
                // Unlike the events from CheckConnectivity, this one carries the new Status.
                ServerConnectivityStateChanged?.Invoke(this, new ServerConnectivityEventArgs
                {
                    IsConnected = proxy != null && proxy.IsConnected,
                    ServerUri = CurrentServerUri,
                    Server = proxy,
                    Status = current
                });
            }
        }

        public virtual IAdmServerProxy CreateAdm(string url, int timeout)
        {
            return IsInprocUrl(url) ? JaldaLinContext.AdmRemotingProxyFactory.CreateProxy() : new AdmClient(url, timeout, Compressed);
        }
        public ITransferServerMultitenantProxy CreateMultiTenantServer(string url, int timeout)
        {
            // Always targets the fixed route api/MultiTenant on the given URL.
            var proxy = new ClientForMultitenantLandlordServer(url, "api/MultiTenant", timeout, false);
            return proxy;
        }
        public virtual IDbAgentProxy CreateDbAgent(string url, int timeout)
        {
            return new DbAgentClient(url, timeout, Compressed);
        }
        public void AddEmbedded(ITransferServerProxy proxy)
        {
            Embedded = proxy;
        }
        public ITransferServerProxy Embedded { get; protected set; }
        /// <summary>
        /// Builds a new DbAgentClient on every read; null when no URI is set.
        /// </summary>
        public IDbAgentProxy CurrentDb => !string.IsNullOrWhiteSpace(CurrentServerUri) ? new DbAgentClient(CurrentServerUri, CurrentTimeout, Compressed) : null;
        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
        public event EventHandler<ServerConnectivityEventArgs> ServerConnectivityStateChanged;

        private void RaiseCurrentServerChanged()
        {
            CurrentServerChanged?.Invoke(this, EventArgs.Empty);
        }

        protected bool IsInprocUrl(string url)
        {
            return url == ServerConstants.InprocServerName;
        }


        protected TransferServer CreateLicensedInprocServer()
        {
            // Only a full client whose license allows an embedded server gets one, and it is also
            // stored as the client's EmbeddedHost; otherwise null.
            if (JaldaLinContext.ProductType == ProductType.ClientFull && JaldaLinContext.Client.LicenseManager.AllowEmbeddedServer)
            {
                var host = TransferServerBuilder.BuildInProcTransferServer();

                JaldaLinContext.Client.EmbeddedHost = host;
                return host;
            }
            return null;
        }
        protected TransferServer CreatePreviewServer()
        {
            // A server running only the preview job manager, named like the in-process server.
            List<ServerComponentTypes> list = new() { ServerComponentTypes.PreviewJobManager };
            var options = new TransferServerOptions
            {
                ComponentTypes = list,
                Name = ServerConstants.InprocServerName
            };
            var host = new TransferServer(options);
            return host;
        }
	}
}
