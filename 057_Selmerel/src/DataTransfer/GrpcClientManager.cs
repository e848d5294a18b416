/*
 * Connects the singleton gRPC client to application startup: for the Integrate product with a
 * server list, the constructor subscribes to server-change and connectivity events, and
 * GrpcClientInitializer gets the shared client and asks it to open its stream.
 */
using System;
using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;
using Selmerel.Core;
using ProductType = Selmerel.Core.ProductType;

namespace Selmerel.DataTransfer
{
    public class GrpcClientManager
    {
        private readonly ILogger<IAiClient> _logger;
        public GrpcClientManager(ILogger<IAiClient> logger)
        {
            _logger = logger;

            if (JaldaLinContext.ProductType == ProductType.Integrate &&
                JaldaLinContext.Client.Servers != null)
            {
                JaldaLinContext.Client.Servers.CurrentServerChanged +=
                    Servers_CurrentServerChanged;
                
                JaldaLinContext.Client.Servers.ServerConnectivityStateChanged +=
                    Servers_ServerConnectivityStateChanged;
            }
        }

        private void Servers_ServerConnectivityStateChanged(
            object? sender,
            ServerConnectivityEventArgs e)
        {
        }

        private void Servers_CurrentServerChanged(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// Repeated calls open no second stream while one is active or a retry loop is running.
        /// </summary>
        public void GrpcClientInitializer()
        {
            var grpcClient = GrpcClient.GetInstance(_logger);
            grpcClient.InitializeCommunicationStream();
        }

    }
}
