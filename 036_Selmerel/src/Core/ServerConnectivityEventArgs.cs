/*
 * Event data on a server's connectivity: its URI, connected flag, proxy and optional monitoring
 * status.
 */
namespace Selmerel.Core
{
    public class ServerConnectivityEventArgs : EventArgs
    {
        public string ServerUri { get; set; }
        public bool IsConnected { get; set; }
        public ITransferProxyBase Server { get; set; }
        public ServerMonitoringStatus? Status { get; set; }
    }
}
