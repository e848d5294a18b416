/*
 * Implements IMcpServer by building an inner server with McpServerFactory.Create from the given
 * transport, options, logger factory and service provider, then forwarding every property and
 * method to it unchanged. Because the wrapper creates the inner server, disposing the wrapper
 * disposes that server too.
 */
using Microsoft.Extensions.Logging;
using ModelContextProtocol;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using Type = System.Type;

namespace Selmerel.AiService.Services
{
    public class SelmerelMcpServer:IMcpServer
    {
        private readonly IMcpServer _mcpServer;
       

        public ClientCapabilities? ClientCapabilities => _mcpServer.ClientCapabilities;
        public Implementation? ClientInfo => _mcpServer.ClientInfo;
        public McpServerOptions ServerOptions => _mcpServer.ServerOptions;
        public IServiceProvider? Services => _mcpServer.Services;
        public LoggingLevel? LoggingLevel => _mcpServer.LoggingLevel;

        public SelmerelMcpServer(
            ITransport transport,
            McpServerOptions serverOptions,
            ILoggerFactory loggerFactory,
            IServiceProvider serviceProvider)
        {
            // Construction only builds the inner server; message processing starts when RunAsync
            // is awaited.
            _mcpServer = McpServerFactory.Create(transport, serverOptions, loggerFactory, serviceProvider);
        }

        public async ValueTask DisposeAsync()
        {
            await _mcpServer.DisposeAsync();
        }

        /// <summary>
        /// Requests, messages and notifications pass straight through with the caller's
        /// cancellation token, with no extra handling or error translation added here.
        /// </summary>
        public async Task<JsonRpcResponse> SendRequestAsync(JsonRpcRequest request, CancellationToken cancellationToken = default)
        {
            return await _mcpServer.SendRequestAsync(request, cancellationToken);
        }

        public async Task SendMessageAsync(JsonRpcMessage message, CancellationToken cancellationToken = default)
        {
            await _mcpServer.SendMessageAsync(message, cancellationToken);
        }

        public IAsyncDisposable RegisterNotificationHandler(string method, Func<JsonRpcNotification, CancellationToken, ValueTask> handler)
        {
            // The returned IAsyncDisposable comes from the inner server, so disposing it
            // unregisters the handler there.
            return _mcpServer.RegisterNotificationHandler(method, handler);
        }

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            await _mcpServer.RunAsync(cancellationToken);
        }
    }
}
