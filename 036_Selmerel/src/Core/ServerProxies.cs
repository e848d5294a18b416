/*
 * Holds the proxy caches for the transfer, admin and database agent servers. It checks
 * connectivity to the current server URI again whenever that URI changes and each time the base
 * timer fires, and relays connectivity events from all three caches through one event.
 */
using System;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public class ServerProxies : SelmerelTimer
    {
        public ITransferServerProxyCache<ITransferServerProxy> Transfer
        {
            get => _transfer;
            // Assigning a cache subscribes the relay handler to that cache's connectivity event.
            set
            {
                _transfer = value;
                value.ServerConnectivityStateChanged += Server_ServerConnectivityStateChanged;
            }
        }

        public IServerProxyCache<IAdmServerProxy> Adm
        {
            get => _adm;
            set
            {
                _adm = value;
                value.ServerConnectivityStateChanged += Server_ServerConnectivityStateChanged;
            }
        }

        public IServerProxyCache<IDbAgentProxy> DbAgent
        {
            get => _dbAgent;
            set
            {
                _dbAgent = value;
                value.ServerConnectivityStateChanged += Server_ServerConnectivityStateChanged;
            }
        }

        /// <summary>
        /// 10000 is passed to the base timer, and every Elapsed runs CheckConnectivity.
        /// </summary>
        public ServerProxies() : base(10000)
        {
            this.Elapsed += ServerProxies_Elapsed;
        }

        public string CurrentServerUri
        {
            get => _currentServerUri;
            set
            {
                // Only a real change triggers the check and the event. The check runs first, so
                // CurrentServerChanged handlers see updated Current and CurrentDb.
                if (_currentServerUri != value)
                {
                    _currentServerUri = value;

                    CheckConnectivity();

                    RaiseCurrentServerChanged();
                }
            }
        }

        public ITransferServerProxy Embedded => Transfer.Embedded;

        public ITransferServerProxy Current { get; private set; }

        public IDbAgentProxy CurrentDb { get; private set; }

        public ITransferServerProxy GetServer(string serverUri, int timeout) =>
            Transfer.GetServerProxy(serverUri, timeout: timeout);

        private void ServerProxies_Elapsed(object sender, EventArgs e)
        {
            CheckConnectivity();
        }

        private void CheckConnectivity()
        {
            // A null cache leaves Current or CurrentDb null, and the admin result is not stored.
            Current = Transfer?.CheckConnectivity(CurrentServerUri);

            Adm?.CheckConnectivity(CurrentServerUri);

            CurrentDb = DbAgent?.CheckConnectivity(CurrentServerUri);
        }

        public event EventHandler<EventArgs> CurrentServerChanged;

        private void RaiseCurrentServerChanged()
        {
            CurrentServerChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Forwards the original sender and arguments. Exceptions thrown by subscribers are
        /// discarded here and do not reach the cache that raised the event.
        /// </summary>
        private void Server_ServerConnectivityStateChanged(object sender, ServerConnectivityEventArgs e)
        {
            try
            {
                ServerConnectivityStateChanged?.Invoke(sender, e);
            }
            catch (Exception)
            {
            }
        }

        public event EventHandler<ServerConnectivityEventArgs> ServerConnectivityStateChanged;
        private IServerProxyCache<IAdmServerProxy> _adm;
        private string _currentServerUri;
        private IServerProxyCache<IDbAgentProxy> _dbAgent;
        private ITransferServerProxyCache<ITransferServerProxy> _transfer;
    }
}
