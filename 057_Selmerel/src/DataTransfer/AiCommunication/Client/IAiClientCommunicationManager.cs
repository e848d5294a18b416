using Selmerel.Transfer.AiAgent;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AiCommunication.Client
{
    /// <summary>
    /// Sends agent messages either to the server as REST requests or into normal chat handling.
    /// </summary>
    public interface IAiClientCommunicationManager
    {
        /// <summary>
        /// Processes the given message as a REST API request on the server
        /// </summary>
        /// <param name="aiAgentMessage">Agent Message with a request</param>
        void SendAgentMessageToServer(AiAgentMessage aiAgentMessage);

        /// <summary>
        /// Processes the given message as a normal chat for the ChatMessageService
        /// </summary>
        /// <param name="aiAgentMessage">Agent Message with an agent query</param>
        Task NormalMessageReceived(AiAgentMessage aiAgentMessage);
    }
}
