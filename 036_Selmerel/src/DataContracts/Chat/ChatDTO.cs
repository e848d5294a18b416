/*
 * Transfer shapes for chat data: a chat with its messages, a session summary, a single message and
 * a title update. Timestamps default to the UTC time at construction. A new message defaults to
 * the Text content type and the Normal message type, both stored as enum member names.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.DataContracts.Chat
{
    public class ChatDTO
    {
        public Guid Id { get; set; }
        public string UserId { get; set; }
        public string Title { get; set; }
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Set to UtcNow when the object is built, so the value stays at construction time unless
        /// something overwrites it.
        /// </summary>
        public DateTime LastUpdated { get; set; } = DateTime.UtcNow;
        public long AiAgentJobId { get; set; }
        public Guid SessionId { get; set; }
        public bool IsDeployedAgentChat { get; set; }
        public long TraceSessionId { get; set; }

        public List<ChatMessageDTO> Messages { get; set; } = new();
    }

    public class AiSessionInfoDTO
    {
        public Guid SessionId { get; set; }
        public string UserId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Nullable here, while ChatDTO and ChatMessageDTO use a plain long that is 0 when unset.
        /// </summary>
        public long? AiAgentJobId { get; set; }
        public long TraceSessionId { get; set; }
        public bool IsDeployedAgentChat { get; set; }
        public AiAgentType AgentType { get; set; }
    }

    public class ChatMessageDTO
    {
        public Guid Id { get; set; }
        public Guid ChatId { get; set; }
        public string Content { get; set; }
        public string Role { get; set; }
        public Guid ClientId { get; set; }
        public string UserId { get; set; }
        public long AiAgentJobId { get; set; }
        public Guid SessionId { get; set; }
        /// <summary>
        /// Stored as the enum name string, for example "Text", not as its numeric value.
        /// </summary>
        public string ContentType { get; set; } = Transfer.AiAgent.AiMessageContentType.Text.ToString();
        public string MessageType { get; set; } = Transfer.AiAgent.AiMessageType.Normal.ToString();
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    }

    public class ChatTitleDTO
    {
        public Guid ChatId { get; set; }
        public string Title { get; set; }
    }
}
