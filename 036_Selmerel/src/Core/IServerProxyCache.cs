/*
 * Declares a disposable cache of proxies of type T keyed by server URI, with connectivity state
 * kept per URI.
 */
using System;

namespace Selmerel.Core
{
    public interface IServerProxyCache<T> : IDisposable
    {
        T GetActiveProxy(ClusterInfo info, bool throwError);
        /// <summary>
        /// Omitted arguments default to port -1 and timeout 0.
        /// </summary>
        T GetServerProxy(string serverUri, int portNumber = -1, int timeout = 0);
        void Remove(string serverUri);
        void SetConnected(string serverUri, bool isConnected);
        T CheckConnectivity(string currentServerUri);
        
        event EventHandler<ServerConnectivityEventArgs> ServerConnectivityStateChanged;
    }
}
