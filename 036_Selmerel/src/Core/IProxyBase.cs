/*
 * Disposable client proxy to a server URI. It has a timeout, a connection flag, a connectivity
 * check, sync and async server info fetches, and cancellation of pending requests.
 */
namespace Selmerel.Core;

public interface IProxyBase : IDisposable
{
    string ServerUri { get; }
    int Timeout { get; }
    bool IsConnected { get; set; }
    ServerMonitoringInfo ServerInfo { get; }
    void CheckConnectivity();
    ServerMonitoringInfo GetServerInfo();

    Task<ServerMonitoringInfo> GetServerInfoAsync();

    void CancelPendingRequests();
}
