/*
 * Contract for a disposable server component that takes ServerEvent items through AddEvent and
 * answers health, event, log and server-info queries, each wrapped in Response<T>.
 */
using System.Collections.Concurrent;
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Server
{
    public interface IServerHealthMonitor : IServerComponent, IProcessor, IDisposable
    {
        void AddEvent(ServerEvent serverEvent);
        Response<ServerHealthInfo[]> GetServerHealthInfos(UserInfo userInfo);
        Response<ServerEvent[]> GetServerEvents(ServerEventFilter filter);
        Response<ServerMonitoringInfo> GetServerInfo();
        Response<ServerInfo> GetServerInfoDetailed(UserInfo userInfo, string diagnosticsFilePath);
        /// <summary>
        /// Takes the same diagnostics path as GetServerInfoDetailed but returns nothing.
        /// </summary>
        void StartServerDiagnosticsGeneration(UserInfo userInfo, string diagnosticsFilePath);
        Response<ServerLogsResponseDTO> GetServerEventsWithCount(ServerLogsRequestDTO filter);
        public bool IsClusterDbConfigured { get; }
    }
}
