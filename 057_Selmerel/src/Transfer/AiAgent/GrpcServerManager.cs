/*
 * Runs the gRPC server as a hosted service. StartAsync builds and starts a Grpc.Core server on all
 * interfaces at port 9090 without TLS, exposing the standard health service and the communication
 * service owned by the injected GrpcServiceManager. StopAsync and Dispose shut it down. Errors
 * during start and stop are only written to the console, so the host keeps running when the server
 * fails to start.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Events;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.Server.Grpc;
using Grpc.Core;
using Grpc.HealthCheck;
using Microsoft.Extensions.Hosting;
using System.Net.Sockets;
using Grpc.Health.V1;

namespace Selmerel.Transfer.AiAgent;

public class GrpcServerManager : IHostedService, IDisposable
{
    private global::Grpc.Core.Server _server;
    private readonly GrpcServiceManager _grpcServiceManager;
    private bool _disposed;
    private readonly string _grpcServerHost = "0.0.0.0";
    private readonly int _grpcServerPort = 9090;

    public GrpcServerManager(IGrpcServiceManager grpcServiceManager)
    {
        // The cast requires the registered IGrpcServiceManager to be the concrete
        // GrpcServiceManager, whose service implementation is bound at start; any other
        // implementation throws InvalidCastException here.
        _grpcServiceManager = (GrpcServiceManager)grpcServiceManager;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        try
        {
            RaiseServerEvent("gRPC Server Initialization started");
            // Keepalive settings send a ping every 30 seconds and wait 10 seconds for its
            // acknowledgement. Pings are allowed with no active calls, and pings without data are
            // not capped, so idle streams are probed and dead peers are detected.
            var grpcChannelOptions = new List<ChannelOption>
            {
                new ChannelOption("grpc.keepalive_time_ms", 30_000),
                new ChannelOption("grpc.keepalive_timeout_ms", 10_000), 
                new ChannelOption("grpc.keepalive_permit_without_calls", 1),
                new ChannelOption("grpc.http2.max_pings_without_data", 0),
                new ChannelOption("grpc.http2.min_time_between_pings_ms", 10_000),
                new ChannelOption("grpc.http2.min_ping_interval_without_data_ms", 5000),
            };
            var healthService = new HealthServiceImpl();
            // Reports the server as Serving so that health probes succeed as soon as it starts.
            healthService.SetStatus(string.Empty, HealthCheckResponse.Types.ServingStatus.Serving);
            _server = new global::Grpc.Core.Server(grpcChannelOptions)
            {
                Services =
                {
                    Health.BindService(healthService),
                    GrpcCommunication.BindService(_grpcServiceManager.grpcCommunicationtServiceImpl)
                    
                },
                Ports = { new ServerPort(_grpcServerHost, _grpcServerPort, ServerCredentials.Insecure) }
            };
            _server.Start();
            RaiseServerEvent($"gRPC Server started on {_grpcServerHost}:{_grpcServerPort}...");
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Error starting gRPC server", ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns true when a TCP connection to host and port succeeds and false on any exception;
    /// this shows only that the port accepts connections.
    /// </summary>
    public async Task<bool> CheckServerIsUp(string host, int port)
    {
        try
        {
            using (var tcpClient = new TcpClient())
            {
                await tcpClient.ConnectAsync(host, port);
                return true;
            }
        }
        catch
        {
            return false;
        }
    }

    public async Task StopAsync(CancellationToken cancellationToken = default)
    {
        // Does nothing when StartAsync never created a server or Dispose has already cleared it.
        if (_server != null)
        {
            try
            {
                RaiseServerEvent("Shutting down gRPC Server");
                await _server.ShutdownAsync();
                RaiseServerEvent("gRPC Server shutdown successful.");
            }
            catch (Exception ex)
            {
                RaiseServerEvent("Error during server shutdown", ServerEventSeverity.Error);
                RaiseErrorEvent(ex);
            }
        }
    }

    private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
    {
        Console.WriteLine($"[{severity}] {message}");
    }

    private void RaiseErrorEvent(Exception ex)
    {
        Console.WriteLine(ex);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The _disposed flag makes repeated calls stop the server only once. Stopping blocks on
    /// StopAsync, and the reference is cleared afterwards so that a later StopAsync does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        RaiseServerEvent("Dispose gRPC server");
        if (!_disposed)
        {
            if (disposing && _server != null)
            {
                StopAsync().GetAwaiter().GetResult();
                _server = null;
            }

            _disposed = true;
        }
    }
}
