/*
 * Turns the resolved template of a state node into a system prompt on the agent session, without
 * calling any model. The processor builds a single text message from the session's client, user,
 * job and session ids and the node name, then gives it to the session as a system prompt.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using System;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

internal class AgentStateProcessor : AiAgentProcessorWithTextTemplate
{
    public AgentStateProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
    }

    protected override async Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
    {
        // Source Flow and Target System, with no additional data, mark the text as flow-supplied
        // context and not as an assistant reply; Created uses UTC time.
        var message = new AiAgentMessage
        {
            ClientId = session.Context.ClientId,
            UserId = session.Context.User.UserName,
            AiAgentJobId = session.AgentJobId,
            SessionId = session.SessionId,
            Message = resolved.ResolvedText,
            Created = DateTime.UtcNow,
            Source = MessageSource.Flow,
            SourceNode = Node.Name,
            Target = MessageTarget.System,
            MessageType = AiMessageType.Data,
            MessagePriority = AiMessagePriority.Normal,
            ContentType = AiMessageContentType.Text,
            AdditionalDataType = AiAdditionalDataType.None,
            AdditionalData = null,
            Status = AiAgentStatus.Idle,
            StreamingState = MessageStreamingState.None
        };

        session.AddSystemPrompt(message);
    }
}
