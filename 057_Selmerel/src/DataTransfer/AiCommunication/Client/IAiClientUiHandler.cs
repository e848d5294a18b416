using Selmerel.Core.AI;
using Selmerel.Transfer.AiAgent;
using System;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AiCommunication.Client
{
    /// <summary>
    /// Bridge between the agent messaging and the chat UI.
    /// </summary>
    public interface IAiClientUiHandler
    {
        /// <summary>
        /// Occurs when a chat message has been sent
        /// </summary>
        event Action<AiAgentMessage> OnChatMessageSend;

        /// <summary>
        /// Sends the given <see cref="AiAgentMessage"/> to the chat ui for the users to see
        /// </summary>
        /// <param name="aiAgentMessage"><see cref="AiAgentMessage"/> to send to the chat ui</param>
        Task SendMessageToChatUi(AiAgentMessage aiAgentMessage);

        /// <summary>
        /// Handles the given ai message
        /// </summary>
        /// <param name="aiAgentMessage"><see cref="AiAgentMessage"/> indicating a message to be handled</param>
        /// <returns>The built client context according to the given message</returns>
        AiIdeContext ProvideClientContext(AiAgentMessage aiAgentMessage);

        /// <summary>
        /// Broadcasts a normal user message directly to the messaging listeners (AIChatWindow).
        /// This bypasses the approval system/filtering in the Manager to ensure the message is displayed to the user but not (by default) sent to the server.
        /// </summary>
        /// <param name="content">Message content</param>
        /// <param name="sessionId">Session ID</param>
        void SendNormalMessage(string content, long? sessionId);
    }
}
