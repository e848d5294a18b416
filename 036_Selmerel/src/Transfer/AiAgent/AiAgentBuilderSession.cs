/*
 * An abstract session base that adds nothing beyond its parent.
 */
namespace Selmerel.Transfer.AiAgent
{
    public abstract class AiAgentBuilderSession : AiClientSession
    {
        /// <summary>
        /// Passing the arguments to the base constructor wires up the client's event handlers.
        /// </summary>
        public AiAgentBuilderSession(IAiClient client, long sessionId, string description) 
            : base(client, sessionId, description)
        {
            
        }
    }
}
