/*
 * Routes AI agent messages between the tenant's communication channels (gRPC, web chat, bot) and
 * the message bus. Each registered channel's MessageReceived is wired to a handler that passes
 * AiAgentMessage payloads to ReceiveMessage. ReceiveMessage then loads the session from the
 * database and publishes a template-response or response relay message through MassTransit.
 * Outgoing traffic goes the other way: SendMessage picks a channel that knows the client, graphs
 * and reports go only to the web chat channel, and context, function-call, template, monitoring
 * and function-list requests go to the gRPC manager. Problems are reported as server events and
 * client error messages rather than exceptions.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Events;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer.AIFeatures.AiVoiceAgent;
using Selmerel.Oql;
using Selmerel.Services;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Chat;
using MassTransit;
using Azure.Messaging;
using Azure.Messaging.EventGrid;
using Azure.Messaging.EventGrid.SystemEvents;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Text.Json;
using Azure;
using DataType = Selmerel.Core.DataType;
using DateTime = System.DateTime;
using Task = System.Threading.Tasks.Task;
using JsonSerializerOptions = System.Text.Json.JsonSerializerOptions;
using Uri = System.Uri;

namespace Selmerel.AiService.Services;

public class AiServiceManager : IAiServiceManager, IAiCommunicationManager, IDisposable
{

     public event Func<AiAgentMessage, Task>? MessageReceived;
        
        private Selmerel.Transfer.Server.Chat.ChatService _chatService;
        private readonly GrpcServiceManager _grpcServiceManager;
        /// <summary>
        /// Holds at most one channel per channel type; registering another channel of the same type
        /// replaces the entry.
        /// </summary>
        private readonly ConcurrentDictionary<CommunicationChannelType, ICommunicationChannel> _channels = new();
        private readonly ConcurrentDictionary<Guid, AiAgentMessage> _streamingMessages = new();
        private bool _disposed = false;

        public AiServiceManager(
            IWebChatManager webChatManager, 
            IBotHandlerManager botHandlerManager, 
            IGrpcServiceManager grpcServiceManager)
        {
            // The tenant's server component is resolved once here for the chat service;
            // ReceiveMessage and RaiseServerEvent resolve it again on each call.
            var serverComponent = JaldaLinContext.GetInstance(TenantContext.TenantName);
            _chatService = new ChatService(serverComponent);
            // A direct cast, so an IGrpcServiceManager that is not a GrpcServiceManager throws
            // InvalidCastException at construction.
            _grpcServiceManager = (Selmerel.Transfer.AiAgent.GrpcServiceManager)grpcServiceManager;
            SubscribeEvent(webChatManager, botHandlerManager, grpcServiceManager);
        }

        public void SubscribeEvent(IWebChatManager webChatManager, IBotHandlerManager botHandlerManager, IGrpcServiceManager grpcServiceManager)
        {
            // Clear message received all existing subscribers.
            ClearChannelsMessageReceivedSubscribers();

            // Add grpc-based communication (gRPC)
            RegisterChannel(grpcServiceManager);

            // Add web-based communication (SignalR)
            RegisterChannel(webChatManager);

            // Add bot-based communication (Bot Framework)
            RegisterChannel(botHandlerManager);
            
        }

        /// <summary>
        /// Drops every handler attached to this manager's own MessageReceived event at once; the
        /// channels' subscriptions are not touched.
        /// </summary>
        public void ClearMessageReceivedSubscribers()
        {
            MessageReceived = null;
        }

        private void ClearChannelsMessageReceivedSubscribers()
        {
            // Clear existing subscribers to avoid duplicates
            foreach (var channel in _channels.Values)
            {
                // Removes all subscribers of the channel, not just this manager's handler.
                channel.ClearMessageReceivedSubscribers();
            }
        }

        public void RegisterChannel(ICommunicationChannel channel)
        {
            // Indexer assignment adds or overwrites, keyed by the channel's type.
            _channels[channel.ChannelType] = channel;
            
            // Subscribe to channel events
            channel.MessageReceived += OnChannelMessageReceived;
        }

        public void UnregisterChannel(ICommunicationChannel channel)
        {
            if (_channels.TryRemove(channel.ChannelType, out var removed))
            {
                // The handler is detached only when a channel of that type was actually held;
                // unknown types are ignored.
                removed.MessageReceived -= OnChannelMessageReceived;
            }
        }

        private void OnChannelMessageReceived(object message)
        {
            // Payloads of any other type are dropped without a warning.
            if (message is AiAgentMessage aiMessage)
            {
                ReceiveMessage(aiMessage);
            }
        }

        public async Task AddToolResponseMessage(AiAgentMessage message)
        {
            var multiChoiceManager = _grpcServiceManager;
        }

        public async Task SendMessage(AiAgentMessage message, CancellationToken cancellationToken = default)
        {
            // Find the channel that handles this message
            foreach (var channel in _channels.Values)
            {
                // A channel qualifies only if it both knows the client and supports the message
                // type. ConcurrentDictionary has no defined enumeration order, so if two channels
                // qualify, which one sends is not fixed; only the first match sends.
                if (channel.ClientExists(message.ClientId) && channel.MessageTypeSupported(message))
                {
                    await channel.SendMessageAsync(message, cancellationToken);
                    return;
                }
            }
            
            // When no channel qualifies, the message is dropped and only a warning event is
            // raised; the caller gets no exception.
            RaiseServerEvent($"No handler found for client {message.ClientId}", ServerEventSeverity.Warning);
        }

        public async Task RenderGraph(AiAgentGraph aiAgentGraph, DashboardItemMetadata dashboardItem)
        {
            // Graphs go only to the web chat channel, and only if it implements IWebChatManager.
            if (_channels.TryGetValue(CommunicationChannelType.WebChat, out var webChannel) 
                && webChannel is IWebChatManager webChatManager)
            {
                // An unknown client is skipped silently; the warning below fires only when the web
                // chat channel itself is missing.
                if (webChatManager.ClientExists(aiAgentGraph.ClientId))
                {
                    await webChatManager.SendGraphMessageAsync(aiAgentGraph, dashboardItem);
                }
            }
            else
            {
                RaiseServerEvent($"_webChatManager is null", ServerEventSeverity.Warning);
            }
        }

        public async Task RenderReports(AiAgentReport aiAgentReport, DashboardItemMetadata dashboardItem)
        {
            // Same routing as RenderGraph: web chat channel only, unknown clients skipped
            // silently.
            if (_channels.TryGetValue(CommunicationChannelType.WebChat, out var webChannel) 
                && webChannel is IWebChatManager webChatManager)
            {
                if (webChatManager.ClientExists(aiAgentReport.ClientId))
                {
                    await webChatManager.SendReportMessageAsync(aiAgentReport, dashboardItem);
                }
            }
            else
            {
                RaiseServerEvent($"_webChatManager is null", ServerEventSeverity.Warning);
            }
        }

        /// <summary>
        /// Handles an incoming message from any communication channel (gRPC, WebChat, or Bot).
        /// 
        /// Flow:
        /// 1. Messages from a bot channel are published as a template response.
        /// 2. Load session info from the database by SessionId
        /// 3. If AgentType is AiFlow (the session of a running AI flow job), look for a hibernated session in the database.
        ///    - Found: publish a template response relay message
        ///    - Not found: publish a response relay message.
        /// 4. If AgentType is Flow or AiAgentCall, publish a template response relay message
        /// </summary>
#pragma warning disable

        public async void ReceiveMessage(AiAgentMessage message)
        {
            var serverComponent = JaldaLinContext.GetInstance(TenantContext.TenantName);

            // Bot-channel messages skip the session lookup entirely and are always relayed as
            // template responses.
            if (message.BotChannel != BotChannel.None)
            {
                await PublishTemplateResponse(message);
                return;
            }
            
            var sessionInfo = LoadSessionInfo(serverComponent, message.SessionId);
            // A missing session and a missing server component both arrive here as null and get
            // the same warning and client error reply.
            if (sessionInfo == null)
            {
                var msg = "Session info could not be loaded.";
                RaiseServerEvent(msg, ServerEventSeverity.Warning);
                await SendErrorMessage(message, msg);
                return;
            }

            switch (sessionInfo.AgentType)
            {
                case AiAgentType.AiFlow:
                    await HandleAiFlowMessage(serverComponent, message, sessionInfo);
                    break;
                // Helper and AiAgentCall sessions share the template-response path.
                case AiAgentType.Helper:
                case AiAgentType.AiAgentCall:
                    await PublishTemplateResponse(message);
                    break;
                // Any other agent type gets a warning and an error reply instead of being relayed.
                default:
                    var msg2 = $"Unsupported agent type: {sessionInfo.AgentType}";
                    RaiseServerEvent(msg2, ServerEventSeverity.Warning);
                    await SendErrorMessage(message, msg2);
                    break;
            }
        }

        /// <summary>
        /// Answers the sender's client with an error: ReceiveMessage is async void, so an exception
        /// thrown there would reach no caller and end the service.
        /// </summary>
        private Task SendErrorMessage(AiAgentMessage message, string text) => SendMessage(new AiAgentMessage
        {
            ClientId = message.ClientId,
            AiAgentJobId = message.AiAgentJobId,
            SessionId = message.SessionId,
            Message = text,
            Source = MessageSource.Server,
            Target = MessageTarget.Client,
            MessageType = AiMessageType.Error,
            ContentType = AiMessageContentType.Text
        });

        /// <summary>
        /// Checks the DB for a hibernated session of the session's agent job.
        /// If found, publishes a template response relay message; otherwise publishes a response relay message.
        /// </summary>
        private async Task HandleAiFlowMessage(IServerComponentHost host, AiAgentMessage message, AiSessionInfo sessionInfo)
        {
            var hibernatedSessionPersister = new Selmerel.Transfer.AiHibernatedSessionPersister(host);
            // A session with no job id is looked up with -1 instead of throwing on the empty
            // nullable.
            var aiAgentJobId = sessionInfo.AiAgentJobId.GetValueOrDefault(-1);
            if (hibernatedSessionPersister.SessionExists(aiAgentJobId))
            {
                await PublishTemplateResponse(message);
            }
            else
            {
                // The tenant name travels with the relay message because the consumer on the bus
                // receives no tenant context of its own.
                var relayMessage = new AiAgentResponseRelayMessage { Message = message, TenantName = TenantContext.TenantName };
                await JaldaLinContext.MassTransitBus.Publish(relayMessage);
            }
        }

        /// <summary>
        /// Publishes an AiAgentTemplateResponseRelayMessage to the message broker.
        /// </summary>
        private async Task PublishTemplateResponse(AiAgentMessage message)
        {
            // Wraps the original message unchanged and tags it with the current tenant name.
            var templateMessage = new AiAgentTemplateResponseRelayMessage
            {
                Message = message,
                TenantName = TenantContext.TenantName
            };
            await JaldaLinContext.MassTransitBus.Publish(templateMessage);
        }

        /// <summary>
        /// Loads the AiSessionInfo for the given session from the database.
        /// </summary>
        private static AiSessionInfo? LoadSessionInfo(IServerComponentHost host, Guid sessionId)
        {
            if (host == null)
            {
                return null;
            }

            // The connection stays open only for the Load call and is disposed when the method
            // returns.
            using var connection = host.CreateAndOpenConnection();
            var sessionInfoPersister = new AiSessionInfoPersister(host.DbInfo);
            return sessionInfoPersister.Load(sessionId, connection);
        }

        public async Task<AiResponsePacket?> RequestClientContext(AiRequestPacket aiRequestPacket)
        {
            // Returns null, not an empty packet, when there is no gRPC manager or it does not know
            // the client.
            if (_grpcServiceManager is null || !_grpcServiceManager.ClientExists(aiRequestPacket.ClientId))
                return null;
            var result = await _grpcServiceManager.SendContextRequestSync(aiRequestPacket);
            // The untyped result is cast directly, so a reply of another type throws
            // InvalidCastException.
            return (AiResponsePacket)result;
        }

        public async Task<AiFunctionCallResponse> SendFunctionCallRequest(AiFunctionCallBatchRequest aiFunctionCallBatchRequest)
        {
            if (_grpcServiceManager is null || !_grpcServiceManager.ClientExists(aiFunctionCallBatchRequest.ClientId))
                return await Task.FromResult(new AiFunctionCallResponse());
          
            var result = await _grpcServiceManager.SendContextRequestSync(aiFunctionCallBatchRequest);
            return (AiFunctionCallResponse)result;
        }

        public async Task<AiClientProjectTemplateResponse> SendClientProjectTemplateRequest(AiClientProjectTemplateRequest aiClientProjectTemplateRequest)
        {
            if (_grpcServiceManager is null || !_grpcServiceManager.ClientExists(aiClientProjectTemplateRequest.ClientId))
                return await Task.FromResult(new AiClientProjectTemplateResponse());
          
            var result = await _grpcServiceManager.SendContextRequestSync(aiClientProjectTemplateRequest);
            return (AiClientProjectTemplateResponse)result;
        }

        public async Task SendMonitoringUpdateRequest(AiFlowMonitoringUpdateRequest aiMonitoringRequest)
        {
            if (_grpcServiceManager is null || !_grpcServiceManager.ClientExists(aiMonitoringRequest.ClientId))
                return;
            // The request is started but not awaited, so this method returns before it completes
            // and any failure is not observed here.
            _ = _grpcServiceManager.SendContextRequestSync(aiMonitoringRequest);
        }

        public async Task<AiClientFunctionListResponse> SendFunctionListRequest(AiSupportedFunctionListRequest aiSupportedFunctionListRequest)
        {
            if (_grpcServiceManager is null || !_grpcServiceManager.ClientExists(aiSupportedFunctionListRequest.ClientId))
                return await Task.FromResult(new AiClientFunctionListResponse());

            var result = await _grpcServiceManager.SendContextRequestSync(aiSupportedFunctionListRequest);
            return (AiClientFunctionListResponse)result;
        }
        public void Initialize()
        {
            // Not Required for now
        }

        private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
        {
            var serverContext = JaldaLinContext.GetInstance(TenantContext.TenantName);
            // Prefixes each message with local time in "yyyy-MM-dd HH:mm:ss" format followed by "
            // : ".
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            message = time + " : " + message;
            var evt = new ServerEvent
            {
                Message = message,
                Severity = severity,
                TenantName = serverContext?.Name,
                Component = ServerComponentTypes.AiServer.ToString()
            };

            // Output happens only in cloud deployments: the prefixed text goes to the event
            // manager as a DebugLogEvent and to the console. Elsewhere nothing is emitted, and the
            // ServerEvent only supplies the message text.
            if (JaldaLinContext.IsCloudDeployment)
            {
                JaldaLinContext.EventManager.RaiseEvent(new DebugLogEvent(evt.Message));
                Console.WriteLine(message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Follows the standard dispose pattern; finalization is suppressed because cleanup has
            // already run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls after a successful dispose do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose all channels
                    foreach (var channel in _channels.Values)
                    {
                        if (channel is IDisposable disposableChannel)
                        {
                            // Each disposable channel is disposed before it is unregistered.
                            // ConcurrentDictionary allows the removal in UnregisterChannel while
                            // its values are being enumerated.
                            disposableChannel.Dispose();
                        }
                        UnregisterChannel(channel);
                    }

                    _disposed = true;
                }
            }
        }
    }
