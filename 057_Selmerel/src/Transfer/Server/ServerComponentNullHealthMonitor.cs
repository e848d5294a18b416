/*
 * Stands in for the health monitor when it cannot run. It sends error events straight to the
 * machine event log, and answers every query except GetServerInfo with an Error response built
 * from GetNotStartedErrorInfo. It reports that no cluster database is configured.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

internal class ServerComponentNullHealthMonitor : NullServerComponent, IServerHealthMonitor
{
    public ServerComponentNullHealthMonitor(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo) { }

    public void AddEvent(ServerEvent serverEvent)
    {
        // Events without ErrorInfo are dropped, so only errors reach the event log writer.
        if (serverEvent.ErrorInfo != null)
        {
            Host.EventLogWriter.Write(
                new UnhandledErrorEventArgs
                {
                    ErrorInfo = serverEvent.ErrorInfo
                }
            );
        }
    }
    
    public Response<ServerHealthInfo[]> GetServerHealthInfos(UserInfo userInfo)
    {
        return new Response<ServerHealthInfo[]> { ResponseType = CommandResponseType.Error, ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response<ServerEvent[]> GetServerEvents(ServerEventFilter filter)
    {
        return new Response<ServerEvent[]> { ResponseType = CommandResponseType.Error, ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response<ServerLogsResponseDTO> GetServerEventsWithCount(ServerLogsRequestDTO filter)
    {
        return new Response<ServerLogsResponseDTO> { ResponseType = CommandResponseType.Error, ErrorInfo = GetNotStartedErrorInfo() };
    }

    public bool IsClusterDbConfigured => false;
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ServerHealthMonitor;

    public Response<ServerMonitoringInfo> GetServerInfo()
    {
        // Reuses the full monitor's static builder with an empty IP list, so basic status is still
        // available. The answer is marked Success, and any ErrorInfo on GetInfo's own response is
        // not copied.
        var response = ServerComponentServerHealthMonitor.GetInfo(Host, Array.Empty<string>());

        return new Response<ServerMonitoringInfo>
        {
            ResponseType = CommandResponseType.Success,
            Result = response.Result
        };
    }

    public Response<ServerInfo> GetServerInfoDetailed(UserInfo userInfo, string diagnosticsFilePath)
    {
        return new Response<ServerInfo> { ResponseType = CommandResponseType.Error, ErrorInfo = GetNotStartedErrorInfo() };
    }

    public void StartServerDiagnosticsGeneration(UserInfo userInfo, string diagnosticsFilePath)
    {
        
    }
}
