/*
 * Connects the server side of AI agent messaging to the shared LocalCommunicationBridge instance.
 * Initialize subscribes to the bridge's client-to-server event and forwards each message to
 * MessageReceived subscribers, while outgoing messages and requests go straight to the bridge.
 * Initialize must run before SendMessageAsync or SendRequestToClient, which throw
 * InvalidOperationException otherwise. Dispose unsubscribes and clears the flag, so the same
 * channel can be initialized again later.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Selmerel.Transfer.AiAgent;
using Selmerel.DataContracts.Interfaces;
using Selmerel.TransferFlowUI;

namespace Selmerel.Transfer.AiAgent.Server
{
    /// <summary>
    /// Local communication channel that bridges AI Agent messages from server to UI
    /// </summary>
    public class CommunicationChannelLocal : ICommunicationChannel
    {
        /// <summary>
        /// Taken from the bridge's static Instance, so every channel of this type in the process
        /// talks through the same bridge.
        /// </summary>
        private readonly LocalCommunicationBridge _bridge;
        /// <summary>
        /// Guards both directions: it keeps Initialize from subscribing twice and blocks sends
        /// until the bridge subscription exists.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Raised when a message arrives from the client.
        /// </summary>
        public event Action<object> MessageReceived;

        /// <summary>
        /// Indicates the type of the Communication Channel.
        /// </summary>
        public CommunicationChannelType ChannelType => CommunicationChannelType.Local;

        public CommunicationChannelLocal()
        {
            _bridge = LocalCommunicationBridge.Instance;
        }

        public void Initialize()
        {
            // A repeated call returns early, so the handler is attached once and each client
            // message raises MessageReceived once.
            if (_isInitialized)
                return;

            _bridge.ClientMessageToServer += OnClientMessageReceived;
            _isInitialized = true;
        }

        public async Task SendMessageAsync(AiAgentMessage message, CancellationToken cancellationToken = default)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Server communication channel must be initialized before sending messages");

            _bridge.SendMessageToClient(message);
            // The bridge call is synchronous; awaiting a completed task only satisfies the async
            // signature.
            await Task.CompletedTask;
        }

        public bool ClientExists(Guid clientId)
        {
            // The id is not consulted: once the channel is initialized, any client id counts as
            // existing.
            return _isInitialized;
        }

        public void ClearMessageReceivedSubscribers()
        {
            // Drops every handler at once; messages arriving afterwards are received but reach no
            // one until a handler is added.
            MessageReceived = null;
        }

        public bool MessageTypeSupported(AiAgentMessage message)
        {
            // Every message type is accepted on this channel.
            return true;
        }

        private async Task OnClientMessageReceived(AiAgentMessage message)
        {
            // The null-conditional call means a client message with no subscribers is dropped
            // silently.
            MessageReceived?.Invoke(message);
        }

        public IAiResponsePacket SendRequestToClient(IAiRequestPacket request)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Server communication channel must be initialized before sending requests");

            return _bridge.SendRequestToClient(request);
        }

        public void Dispose()
        {
            // Unsubscribing only when initialized makes a second Dispose, or a Dispose without
            // Initialize, a no-op.
            if (_isInitialized)
            {
                _bridge.ClientMessageToServer -= OnClientMessageReceived;
                _isInitialized = false;
            }
        }
    }
}
