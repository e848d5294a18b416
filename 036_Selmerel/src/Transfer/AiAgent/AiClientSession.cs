/*
 * Relays messages between a chat UI and an AI agent channel for one session. The constructor hooks
 * three client events: chat input goes to SendMessage, agent messages go to ProcessMessage, and
 * incoming request packets are answered by ProcessRequestPacket. Derived classes supply the
 * abstract handlers.
 */
using System;
using System.Threading.Tasks;
namespace Selmerel.Transfer.AiAgent
{
    public abstract class AiClientSession
    {
        protected readonly IAiClient _client;

        public IAiClient Client => _client;
        public long SessionId { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// The constructor does not set this, so it holds the default DateTime until a caller
        /// assigns it.
        /// </summary>
        public DateTime Created { get; set; }
        protected AiClientSession(IAiClient client, long sessionId, string description)
        {
            _client = client;
            SessionId = sessionId;
            Description = description;            
            // Subscription happens during base construction, so the client and both of its
            // sub-clients must be non-null here.
            SubscribeEvents();
        }


        private void SubscribeEvents()
        {
            _client.CommunicationChannelClient.MessageReceived += CommunicationChannelClientMessageReceived;
            _client.CommunicationChannelClient.RequestPacketReceived += CommunicationChannelClientRequestPacketReceived;

            _client.ChatClient.UserMessageTyped += ChatClient_UserMessageTyped;
        }

        /// <summary>
        /// Returns the derived handler's response straight to whoever raised the event.
        /// </summary>
        private IAiResponsePacket CommunicationChannelClientRequestPacketReceived(IAiRequestPacket aiRequestPacket)
        {
            return ProcessRequestPacket(aiRequestPacket);
        }

        /// <summary>
        /// As an async void handler, it hands control back to the event raiser at the first await,
        /// so the raiser cannot wait for or observe the relay.
        /// </summary>
        private async void ChatClient_UserMessageTyped(AiAgentMessage aiAgentMessage)
        {
            //got a chat message from the UI so relay this to the AI Agent
            await SendMessage(aiAgentMessage);
        }

        private async void CommunicationChannelClientMessageReceived(AiAgentMessage aiAgentMessage)
        {
            //got a chat message from the AI Agent so relay this to the UI
            await ProcessMessage(aiAgentMessage);
        }

        public async Task StartChat(long aiAgentJobId, Guid sessionId, string description)
        {
            // The Guid session id here is the caller's argument, separate from the long SessionId
            // property.
            await _client.ChatClient.StartOrCreateChat(aiAgentJobId, sessionId, description);
        }
        
        public abstract Task ProcessMessage(AiAgentMessage message);
        public abstract IAiResponsePacket ProcessRequestPacket(IAiRequestPacket request);

        public abstract Task<AiFunctionCallResponse> ProcessFunctionCallPacket(AiFunctionCallBatchRequest functionCallBatchRequest);
        public abstract Task SendMessage(AiAgentMessage message);
    }
}
