/*
 * Connects the AI agent layer to the gRPC transport. It owns the connection manager and the stream
 * service, turns outgoing agent messages and request packets into GrpcMessage objects, and routes
 * incoming messages by their GrpcMessageType string. Chat messages are deserialized and passed to
 * MessageReceived subscribers, while context responses complete a waiting request. Pairing works
 * through _pendingRequests: SendRequestAsync stores a TaskCompletionSource under the RequestId
 * before sending, and a receive handler removes and completes it with the raw JSON payload when a
 * response naming that RequestId arrives.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Events;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server.Grpc;
using Grpc.Core;
using System.Collections.Concurrent;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;
using Google.Protobuf;
using ICommunicationChannel = Selmerel.DataContracts.Interfaces.ICommunicationChannel;

namespace Selmerel.Transfer.AiAgent;


public class GrpcServiceManager : IGrpcServiceManager, ICommunicationChannel
{
    public readonly GrpcCommunicationServiceImpl grpcCommunicationtServiceImpl;
    public readonly GrpcConnectionManager _grpcConnectionManager;

    public CommunicationChannelType ChannelType => CommunicationChannelType.Grpc;

    // Publicly exposed event for message subscribers
    public event Action<object> MessageReceived;
    
    /// <summary>
    /// Keyed by RequestId; an entry lives from just before a request is sent until a response with
    /// that id is received.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<string>> _pendingRequests = new();
    private readonly ConcurrentDictionary<Guid, AiAgentMessage> _streamingMessages = new();

    public GrpcServiceManager()
    {
        _grpcConnectionManager = new GrpcConnectionManager();
        grpcCommunicationtServiceImpl = new GrpcCommunicationServiceImpl(_grpcConnectionManager);
        // Incoming messages reach this class only through this subscription, on the read loop of
        // the client that sent them.
        grpcCommunicationtServiceImpl.MessageReceived += OnMessageReceived;
    }

    public void ClearMessageReceivedSubscribers()
    {
        // Drops every subscriber at once, including those added by other components.
        MessageReceived = null;
    }

    public bool MessageTypeSupported(AiAgentMessage message)
    {
        return true;
    }

    private void OnMessageReceived(GrpcMessage msg)
    {
        // Message types other than Normal and ContextRequest are ignored.
        if (msg.GrpcMessageType == AiMessageType.Normal.ToString())
        {
            ChatMessageReceived(msg);
        }
        else if (msg.GrpcMessageType == AiMessageType.ContextRequest.ToString())
        {
            GrpcMessageReceived(msg);
        }
    }

    private void ChatMessageReceived(GrpcMessage msg)
    {
        try
        {
            var payload = msg.Payload;
            // A payload that deserializes to null is dropped without raising the event; a parse
            // failure is logged by the catch and is not raised either.
            var chatMessage = JsonConverterHelper.Deserialize<AiAgentMessage>(payload);
            if (chatMessage == null)
            {
                return;
            }
            MessageReceived?.Invoke(chatMessage);
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Failed to receive chat message: " + ex.Message, ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
        }
    }
    
    private void GrpcMessageReceived(GrpcMessage msg)
    {
        try
        {
            var payload = msg.Payload;

            AiResponsePacket? response = null;
            if (!string.IsNullOrEmpty(payload))
            {
                response = JsonConverterHelper.Deserialize<AiResponsePacket>(payload);
            }

            // The RequestId is read from the request packet carried inside the response, which is
            // how the reply finds its waiting caller. Replies with no payload or no request id, or
            // whose id is not pending, are ignored.
            var requestId = response?.GetAiRequestPacket<AiRequestPacket>()?.RequestId;

            if (requestId.HasValue && _pendingRequests.TryRemove(requestId.Value, out var tcs))
            {
                // The raw payload is handed over rather than the parsed object, because
                // SendRequestAsync parses it again with type names and the restricting binder.
                tcs.TrySetResult(payload);
            }
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Failed to receive context response: " + ex.Message, ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
        }
    }

    /// <summary>
    /// Works like GrpcMessageReceived for function call responses, reading the RequestId from an
    /// embedded AiFunctionCallBatchRequest.
    /// </summary>
    private void FunctionResponseReceived(GrpcMessage msg)
    {
        try
        {
            var payload = msg.Payload;

            AiFunctionCallResponse? response = null;
            if (!string.IsNullOrEmpty(payload))
            {
                response = JsonConverterHelper.Deserialize<AiFunctionCallResponse>(payload);
            }

            var requestId = response?.GetAiRequestPacket<AiFunctionCallBatchRequest>()?.RequestId;

            if (requestId.HasValue && _pendingRequests.TryRemove(requestId.Value, out var tcs))
            {
                tcs.TrySetResult(payload);
            }
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Failed to receive Function call response: " + ex.Message, ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
        }
    }

    /// <summary>
    /// Sends a chat message as type Normal to the client named by ClientId. Failures, including the
    /// RpcException from SendMessage, are logged and not rethrown, so the returned task completes
    /// normally.
    /// </summary>
    public async Task SendMessageAsync(AiAgentMessage aiAgentMessage, CancellationToken cancellationToken = default)
    {
        RaiseServerEvent("Grpc Service Manager SendMessage called.");
        try
        {
            var payload = JsonConverterHelper.Serialize(aiAgentMessage);
            var grpcMessage = new GrpcMessage
            {
                GrpcMessageType = AiMessageType.Normal.ToString(),
                Payload = payload,
                ClientId = aiAgentMessage.ClientId.ToString(),
            };
            await grpcCommunicationtServiceImpl.SendMessage(grpcMessage, cancellationToken);
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Failed to send message: " + ex.Message, ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
        }
    }

    private async Task<TResponse> SendRequestAsync<TResponse>(
        IAiRequestPacket request,
        AiMessageType messageType,
        CancellationToken cancellationToken = default
    )
        where TResponse : class, IAiResponsePacket
    {
        try
        {
            var requestId = request.RequestId;
            // TypeNameHandling.All writes $type names into the payload, which records the concrete
            // runtime types of the packet.
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All
            };
            var payload = Newtonsoft.Json.JsonConvert.SerializeObject(request, settings);

            var tcs = new TaskCompletionSource<string>();
            // Registered before sending so that a reply arriving at once finds its entry; a
            // repeated RequestId replaces the earlier entry.
            _pendingRequests[requestId] = tcs;

            var grpcMessage = new GrpcMessage
            {
                GrpcMessageType = messageType.ToString(),
                Payload = payload,
                ClientId = request.ClientId.ToString(),
            };
            await grpcCommunicationtServiceImpl.SendMessage(grpcMessage, cancellationToken);

            // cancellationToken covers only the send; this wait ends when a receive handler
            // completes the source for this RequestId.
            var response = await tcs.Task;
            // The client's $type names are bound only to response packet types and the data they carry.
            settings.SerializationBinder = new ResponsePacketBinder();
            // TypeNameHandling.All is still set, so each $type in the reply selects the concrete
            // type, subject to the binder. A rejected type raises JsonSerializationException,
            // which is logged and rethrown below.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<TResponse>(response, settings);
        }
        catch (Exception ex)
        {
            RaiseServerEvent("Failed to send request: " + ex.Message, ServerEventSeverity.Error);
            RaiseErrorEvent(ex);
            throw;
        }
    }

    public async Task<IAiResponsePacket> SendContextRequestSync(
        IAiRequestPacket aiRequestPacket,
        CancellationToken cancellationToken = default
    )
    {
        // Sent with the ContextRequest type, so GrpcMessageReceived is the handler that matches
        // the reply.
        var response = await this.SendRequestAsync<IAiResponsePacket>(
            aiRequestPacket,
            AiMessageType.ContextRequest,
            cancellationToken
        );

        return response;
    }

    /// <summary>
    /// Cloud deployments log to the event manager and the console. Otherwise the event goes to the
    /// server host of the current tenant in TenantContext, and nothing is reported when no such
    /// host exists.
    /// </summary>
    private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
    {
        var currentTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        message = currentTimestamp + " : " + message;
        var serverEvent = new ServerEvent { Message = message, Severity = severity };
        if (JaldaLinContext.IsCloudDeployment)
        {
            JaldaLinContext.EventManager.RaiseEvent(new Selmerel.DataContracts.Events.DebugLogEvent(serverEvent.Message));
            Console.WriteLine(message);
            return;
        }
        var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);
        serverHost?.RaiseServerEvent(serverEvent);
    }

    private void RaiseErrorEvent(Exception ex)
    {
        if (JaldaLinContext.IsCloudDeployment)
        {
            JaldaLinContext.EventManager.RaiseEvent(
                new HandledExceptionEvent(ex, callerName: nameof(RaiseErrorEvent))
            );
            JaldaLinContext.EventManager.RaiseEvent(new Selmerel.DataContracts.Events.DebugLogEvent(ex.Message));
            Console.WriteLine(ex.ToString());
            return;
        }
        var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);
        serverHost?.RaiseErrorEvent(new ErrorInfo(ex), null);
    }

    public bool ClientExists(Guid clientId) => _grpcConnectionManager.IsClientExist(clientId);

    private sealed class ResponsePacketBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // base.BindToType resolves the name first and throws JsonSerializationException when
            // the assembly or type cannot be found.
            var type = base.BindToType(assemblyName, typeName);
            if (!IsResponseType(type))
            {
                throw new Newtonsoft.Json.JsonSerializationException("Type not allowed in a response packet: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Allowed types are primitives, string and Guid; arrays whose element type is allowed;
        /// generic types from the core library, such as List&lt;T&gt;, when every type argument is
        /// allowed; and any type that implements IAiResponsePacket or lives in that interface's
        /// assembly. For example, List&lt;string&gt; passes, while System.DateTime, a non-generic
        /// core type, is rejected.
        /// </summary>
        private static bool IsResponseType(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type == typeof(Guid))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsResponseType(type.GetElementType());
            }
            if (type.IsGenericType && type.Assembly == typeof(object).Assembly)
            {
                return type.GetGenericArguments().All(IsResponseType);
            }
            return typeof(IAiResponsePacket).IsAssignableFrom(type) || type.Assembly == typeof(IAiResponsePacket).Assembly;
        }
    }
}
