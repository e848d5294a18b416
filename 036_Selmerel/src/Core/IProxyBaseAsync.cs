/*
 * Holds two contracts. The first is a disposable async server proxy with liveness, in-process and
 * cluster info and a Task-returning connectivity check. The second is a Python server config that
 * exposes the Python executable path.
 */
using Selmerel.DataContracts;
using System.Threading.Tasks;

namespace Selmerel.Core;

public interface IProxyBaseAsync : IDisposable
{
    bool IsAlive { get; }
    string ServerUri { get; }
    int Timeout { get; }
    bool IsInprocServer { get; }
    ClusterInfo ClusterInfo { get; set; }
    ServerMonitoringInfo ServerInfo { get; }
    bool IsConnected { get; set; }

    Task CheckConnectivity();
}

public interface IPythonServerConfig
{
    string PythonExePath { get; }
}
