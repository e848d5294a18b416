/*
 * Sends agent chat messages for one client and session through the AI communication manager of the
 * current tenant's server host. Both constructors look that manager up once and keep it; if no
 * host or manager is found, every send does nothing. The three Send*Message helpers build an
 * AiAgentMessage that differs only in its source and message type, then pass it to SendMessage.
 * SendMessage applies the shared cancellation token and wraps any failure in CPException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;

namespace Selmerel.Transfer.AiAgent
{
    public class AiChatUi
    {
        private readonly Guid ClientId;
        private readonly long SessionId;
        private readonly Guid SessionIdGuid;
        private readonly AiAgentSession _session;
        private IAiCommunicationManager _aiCommunicationManager;
        public CancellationTokenSource CancellationTokenSource;

        /// <summary>
        /// SessionIdGuid is copied from session.SessionId, and the held session also chooses the
        /// chat session id each time a message is sent. A null cancellation source is replaced with
        /// a new one, so SendMessage can always read its Token.
        /// </summary>
        public AiChatUi(Guid clientId, long sessionId, AiAgentSession session, CancellationTokenSource cancellationTokenSource)
        {
            ClientId = clientId;
            SessionId = sessionId;
            _session = session;
            SessionIdGuid = session.SessionId;
            CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
            
            var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);
            _aiCommunicationManager = serverHost?.AiCommunicationManager;
        }

        /// <summary>
        /// No session object is kept here, so the given Guid is always the message's session id.
        /// </summary>
        public AiChatUi(Guid clientId, long sessionId, Guid sessionIdGuid, CancellationTokenSource cancellationTokenSource)
        {
            ClientId = clientId;
            SessionId = sessionId;
            SessionIdGuid = sessionIdGuid;
            CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
            
            var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);
            _aiCommunicationManager = serverHost?.AiCommunicationManager;
        }

        public async Task SendSimpleMessage(string message)
        {
            // The session id is taken from getSessionForChatMessages when a session is held. It
            // falls back to SessionIdGuid when there is no session or that call returns null.
            var aiAgentMessage = new AiAgentMessage
            {
                MessageId = Guid.NewGuid(),
                ClientId = ClientId,
                AiAgentJobId = SessionId,
                SessionId = _session?.getSessionForChatMessages() ?? SessionIdGuid,
                Message = message,
                Source = MessageSource.AiAgentRuntime,
                Created = DateTime.UtcNow
            };
            
            await SendMessage(aiAgentMessage);
        }

        /// <summary>
        /// Differs from SendSimpleMessage only in setting MessageType to Progress; both mark
        /// AiAgentRuntime as the source.
        /// </summary>
        public async Task SendProgressMessage( string message)
        {
            var aiAgentMessage = new AiAgentMessage
            {
                MessageId = Guid.NewGuid(),
                ClientId = ClientId,
                AiAgentJobId = SessionId,
                SessionId = _session?.getSessionForChatMessages() ?? SessionIdGuid,
                Message = message,
                Source = MessageSource.AiAgentRuntime,
                Created = DateTime.UtcNow,
                MessageType = AiMessageType.Progress
            };

            await SendMessage(aiAgentMessage);
        }

        /// <summary>
        /// Marked with the Agent source rather than AiAgentRuntime.
        /// </summary>
        public async Task SendAUserMessage(string message)
        {
            var aiAgentMessage = new AiAgentMessage
            {
                MessageId = Guid.NewGuid(),
                ClientId = ClientId,
                AiAgentJobId = SessionId,
                SessionId = _session?.getSessionForChatMessages() ?? SessionIdGuid,
                Message = message,
                Source = MessageSource.Agent,
                Created = DateTime.UtcNow
            };

            await SendMessage(aiAgentMessage);
        }


        /// <summary>
        /// Without a communication manager the tool response is dropped. Unlike SendMessage,
        /// exceptions here pass through unwrapped.
        /// </summary>
        public async Task AddToolResponseMessage(AiAgentMessage message)
        {
            if (_aiCommunicationManager == null)
                return;

            await _aiCommunicationManager.AddToolResponseMessage(message);
        }

        public async Task SendMessage(AiAgentMessage aiAgentMessage)
        {
            try
            {
                if (_aiCommunicationManager == null)
                    return;

                await _aiCommunicationManager.SendMessage(aiAgentMessage, CancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                // Any exception, including one raised by cancellation, reaches the caller as a
                // CPException that wraps the original.
                throw new CPException(e);
            }
        }
    }
}
