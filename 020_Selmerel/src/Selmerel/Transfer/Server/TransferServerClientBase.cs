/*
 * Client-side proxy base for a server object of type T, reached over TCP remoting by address or
 * wrapped directly when in-process. The URI constructor only records a NotReachable placeholder.
 * CheckConnectivity and CheckConnectivityImp connect on demand through ConnectToServer, then
 * refresh ServerInfo, ClusterInfo and IpAddresses from the server's GetServerInfo. Connection
 * failures are stored in ServerInfo rather than thrown. The Server getter throws a ServerException
 * with that stored error whenever no connection exists, and Dispose disconnects remote proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using AppContext = Selmerel.Core.JaldaLinContext;

namespace Selmerel.Transfer.Server
{
    public abstract class TransferServerClientBase<T> : DisposableBase, ITransferProxyBase
        where T : MarshalByRefObjectCore, IServer
    {
        private T _previewServer;
        protected T _server;

        /// <summary>
        /// Only records the URI and a NotReachable status whose error text says a connection is being
        /// attempted; no connection is made unless forceConnect is set.
        /// </summary>
        protected TransferServerClientBase(string serverUri, bool forceConnect = false, int timeout = 100)
        {
            ServerUri = serverUri;
            Timeout = timeout;
            var errorInfo = new ErrorInfo(string.Format(Localizable.Messages.AttemptingToConnectToServerP0.Text, ServerUri));
            ServerInfo = new ServerMonitoringInfo
            {
                Status = ServerMonitoringStatus.NotReachable,
                ErrorInfo = errorInfo
            };
            // With forceConnect the connection attempt runs here, so a failure shows up in
            // ServerInfo as NotReachable rather than as an exception.
            if (forceConnect)
            {
                CheckConnectivity();
            }
        }

        /// <summary>
        /// Wraps a server that is already available and marks it connected and in-process. A null
        /// server makes the Server getter on the next line throw, because ServerInfo is not yet
        /// set.
        /// </summary>
        protected TransferServerClientBase(T server, T previewServer = null)
        {
            Server = server;
            ServerInfo = Server.GetServerInfo()?.Result;
            IsConnected = true;
            IsInprocServer = true;
            PreviewServer = previewServer;
        }

        protected abstract string ServiceName { get; }

        public string[] IpAddresses { get; protected set; } = [];

        [XmlIgnore]
        public ClusterInfo ClusterInfo { get; set; } = new();

        public string[] Aliases
        {
            get
            {
                if (ServerUri == null)
                    return [];

                // The port is everything after the first colon: host:8085 with one IP entry ip1
                // gives host:8085 and ip1:8085. A URI without a colon makes IndexOf return -1, so
                // the whole URI becomes the port suffix.
                var port = ServerUri.Substring(ServerUri.IndexOf(":", AppContext.Comparers.CaseSensitiveStringComparison) + 1);

                var aliases = new List<string>
                {
                    ServerUri
                };

                aliases.AddRange(IpAddresses.Select(address => $"{address}:{port}"));

                return aliases.ToArray();
            }
        }

        public bool IsRemote
        {
            get
            {
                try
                {
                    // True only for a connected, out-of-process server whose name is not the
                    // in-process name, this machine's name or one of its addresses. Socket and IO
                    // failures while evaluating these checks are rethrown as ServerException.
                    return !IsInprocServer
                           && _server != null
                           && _server.Name != ServerConstants.InprocServerName
                           && _server.Name != System.Environment.MachineName
                           && !IsMyIpAddress(_server.Name);
                }
                catch (System.Net.Sockets.SocketException socketEx)
                {
                    throw new ServerException(Localizable.Messages.ErrorConnectingToTheServer.Text, socketEx);
                }
                catch (System.IO.IOException ex)
                {
                    throw new ServerException(Localizable.Messages.ErrorConnectingToTheServer.Text, ex);
                }
            }
        }

        internal T Server
        {
            get
            {
                // With no connection this throws instead of returning null, using the last
                // recorded error when one exists.
                if  (_server == null)
                {
                    if (ServerInfo?.ErrorInfo != null)
                    {
                        throw new ServerException(ServerInfo.ErrorInfo);
                    }

                    throw new ServerException(string.Format(Localizable.Messages.AttemptingToConnectToServerP0.Text, ServerUri));
                }

                return _server;
            }
            set => _server = value;
        }

        public T PreviewServer
        {
            // Falls back to Server, so it throws the same way when neither server is set.
            get => _previewServer ?? Server;
            set => _previewServer = value;
        }

        public string Name
        {
            get
            {
                // Before a connection exists the name is the upper-cased URI; assignments to Name
                // are discarded.
                if (_server == null)
                    return ServerUri.ToUpper();

                return _server.Name;
            }
            set
            {
            }
        }

        public virtual void CheckConnectivity()
        {
            // An in-process server that does not use a repository is only health-checked;
            // everything else goes through CheckConnectivityImp, which can also connect. After the
            // URI constructor IsInprocServer is false, so the && stops before Server is read and
            // the missing connection does not throw.
            if (IsInprocServer && !Server.UsesRepository)
            {
                CheckServerHealth();
            }
            else
            {
                CheckConnectivityImp();
            }
        }

        public bool IsConnected { get; set; }
        public string ServerUri { get; set; }
        public int Timeout { get; set; }

        public bool IsInprocServer { get; set; }

        [XmlIgnore]
        public ServerMonitoringInfo ServerInfo { get; set; }

        /// <summary>
        /// Does nothing; disconnecting from remoting happens in Dispose.
        /// </summary>
        public void Close()
        {
            // do nothing
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Reading Server throws when there is no connection. The catch swallows this, so
                // disposing an unconnected client skips the disconnect and still runs the base
                // dispose.
                var server = Server;

                // Only remote servers are disconnected from remoting; in-process servers and the
                // in-process name are left alone.
                if (disposing && !IsInprocServer && ServerUri != ServerConstants.InprocServerName)
                {
                    RemotingServices.Disconnect(server);
                }
            }
            catch
            {
                //ignore
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Always re-queries the server; a failed connection comes back as a NotReachable
        /// ServerInfo rather than as an exception.
        /// </summary>
        public ServerMonitoringInfo GetServerInfo()
        {
            CheckConnectivityImp();
            return ServerInfo;
        }

        public virtual async Task<ServerMonitoringInfo> GetServerInfoAsync()
        {
            await Task.Run(() =>
            {
                CheckConnectivityImp();
                return;
            });
            return ServerInfo;
        }

        public virtual void CancelPendingRequests()
        {
        }

        public void CheckServerHealth()
        {
            // Server is read outside the try, so a missing server reaches the caller as a
            // ServerException. Failures of the query itself, including a null result, are recorded
            // as NotReachable instead.
            var server = Server;

            try
            {
                var status = server.GetServerInfo();
                ClusterInfo = new ClusterInfo
                {
                    DisplayName = status.Result.ClusterDisplayName,
                    FullName = status.Result.ClusterName,
                };
                ServerInfo = status.Result;
                IpAddresses = status.Result.IpAddresses;
            }
            catch (Exception ex)
            {
                ClusterInfo = new ClusterInfo();

                var exception = new ServerException(string.Format(Localizable.Messages.FailedToEstablishAConnectionToP0_P1.Text, ServerUri, ex.Message), ex);

                ServerInfo = new ServerMonitoringInfo
                {
                    Status = ServerMonitoringStatus.NotReachable,
                    ErrorInfo = new ErrorInfo(exception)
                };
            }
        }

        internal static bool IsMyIpAddress(string myAddress)
        {
            try
            {
                // Compares the string form of each address resolved for this machine's name with
                // the given text; any DNS failure counts as no match.
                return System.Net.Dns.GetHostEntry(System.Environment.MachineName).AddressList.Any(address => address.ToString() == myAddress);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal T ConnectToServer(string uri)
        {
            var serviceUrl = GetServiceUrl(uri);

            // Each failure type is mapped to a ServerException with a matching message; anything
            // unrecognized is reported as a failed connection.
            try
            {
                using (var controller = new TcpChannelController())
                    return MarshalByRefObjectCore.GetObject<T>(serviceUrl);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new ServerException(string.Format(Localizable.Messages.AConnectionToP0CouldNotBeMade.Text, uri), ex);
            }
            catch (RemotingException ex)
            {
                throw new ServerException(string.Format(Localizable.Messages.AnErrorOccuredDuringCommunicationWithP0.Text, uri), ex);
            }
            catch (System.UriFormatException ex)
            {
                throw new ServerException(string.Format(Localizable.Messages.P0IsNotAValidServerName_P1.Text, uri, ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new ServerException(string.Format(Localizable.Messages.AConnectionToP0CouldNotBeMade.Text, uri), ex);
            }
        }

        protected Exception BuildServerException(Exception ex)
        {
            return new ServerException(ex.Message, ex);
        }

        public virtual void CheckConnectivityImp()
        {
            try
            {
                // Reuses an existing connection, otherwise connects to ServerUri. _server is
                // assigned only after both queries succeed, so a failed first connection leaves it
                // null and the next call tries again. An existing connection that fails is kept.
                var server = _server == null ? ConnectToServer(ServerUri) : Server;

                var status = server.GetServerInfo();
                ClusterInfo = new ClusterInfo
                {
                    DisplayName = status.Result?.ClusterDisplayName,
                    FullName = status.Result?.ClusterName,
                };
                ServerInfo = status.Result;
                IpAddresses = status.Result?.IpAddresses;

                // This second query replaces ServerInfo, while ClusterInfo and IpAddresses keep
                // the values from the first.
                ServerInfo = server.GetServerInfo()?.Result;

                _server = server;
            }
            catch (Exception ex)
            {
                ClusterInfo = new ClusterInfo();

                var exception = new ServerException(string.Format(Localizable.Messages.FailedToEstablishAConnectionToP0_P1.Text, ServerUri, ex.Message), ex);

                ServerInfo = new ServerMonitoringInfo
                { 
                    Status = ServerMonitoringStatus.NotReachable,
                    ErrorInfo = new ErrorInfo(exception)
                };
            }
        }

        internal string GetServiceUrl(string uri)
        {
            string result = "tcp://" + uri + "/" + ServiceName;
            return result;
        }
    }
}
