/*
 * Carries one message between an AI agent and its client, with routing ids, status, streaming
 * state and optional attached data or tool calls. Message is the only property without the
 * HideElement attribute.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent
{
    public class AiAgentMessage
    {
        [HideElement]
        public string AgentName { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to the UTC time of construction; the copy constructor overwrites it with the
        /// source's value.
        /// </summary>
        [HideElement]
        public DateTime Created { get; set; } = DateTime.UtcNow;

        public AiAgentMessage()
        {

        }

        /// <summary>
        /// Sets only the text and source; ids stay Guid.Empty and the enums keep their default
        /// values.
        /// </summary>
        public AiAgentMessage(string message, MessageSource source)
        {

            Message = message;
            Source = source;

        }

        /// <summary>
        /// Copies a fixed set of properties. AgentName, ToolCallId, ArtifactPath, ToolCalls and
        /// BotChannel are not copied, so AgentName stays empty and the others stay null. Created is
        /// copied, so the copy keeps the source's timestamp rather than its own construction time.
        /// A new property must be added here for copies to carry it.
        /// </summary>
        public AiAgentMessage(AiAgentMessage message)
        {
            Message = message.Message;
            Source = message.Source;
            MessageId = message.MessageId;
            ClientId = message.ClientId;
            AiAgentJobId = message.AiAgentJobId;
            SessionId = message.SessionId;
            UserId = message.UserId;
            StreamingState = message.StreamingState;
            Created = message.Created;
            ContentType = message.ContentType;
            MessagePriority = message.MessagePriority;
            MessageType = message.MessageType;
            Status = message.Status;
            AdditionalData = message.AdditionalData;
            AdditionalDataType = message.AdditionalDataType;
            LastMessageId = message.LastMessageId;
            Read = message.Read;
            SourceNode = message.SourceNode;
            Target = message.Target;
            IsDeployedAgent = message.IsDeployedAgent;
        }

        [HideElement]
        public string? ToolCallId { get; set; }

        /// <summary>
        /// Stays Guid.Empty unless assigned; only the copy constructor sets it.
        /// </summary>
        [HideElement]
        public Guid MessageId { get; set; }

        [HideElement]
        public Guid LastMessageId { get; set; }

        [HideElement]
        public Guid ClientId { get; set; }

        /// <summary>
        /// Has no initializer, so it is null unless set or copied.
        /// </summary>
        [HideElement]
        public string UserId { get; set; }

        [HideElement]
        public long AiAgentJobId { get; set; }

        [HideElement]
        public Guid SessionId { get; set; }

        [HideElement]
        public bool IsDeployedAgent { get; set; }

        [HideElement]
        public string? ArtifactPath { get; set; }

        [HideElement]
        public DateTime? Read { get; set; }

        [HideElement]
        public MessageSource Source { get; set; }

        [HideElement]
        public string? SourceNode { get; set; }

        [HideElement]
        public MessageTarget Target { get; set; }

        [HideElement]
        public AiMessageType MessageType { get; set; }

        [HideElement]
        public AiMessagePriority MessagePriority { get; set; }

        [HideElement]
        public AiMessageContentType ContentType { get; set; }

        /// <summary>
        /// The copy constructor copies this together with AdditionalData.
        /// </summary>
        [HideElement]
        public AiAdditionalDataType AdditionalDataType
        {
            get; set;
        }

        [HideElement]
        public string? AdditionalData
        {
            get; set;
        }

        [HideElement]
        public FunctionDefinition[]? ToolCalls
        {
            get; set;
        }

        [HideElement]
        public AiAgentStatus Status { get; set; }

        [HideElement]
        public MessageStreamingState StreamingState { get; set; }

        [HideElement] 
        public DataContracts.Chat.BotChannel? BotChannel { get; set; }
    }
}
