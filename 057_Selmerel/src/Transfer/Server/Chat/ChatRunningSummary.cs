/*
 * Entity, identified by Id, that holds running summaries of a chat's user, agent and combined
 * messages for one agent, one user and an optional job. Each summary text can carry an embedding.
 */
using System;

namespace Selmerel.Transfer.Server.Chat
{
    public class ChatRunningSummary : IEntity
    {
        public Guid Id { get; set; }

        public string AgentId { get; set; }

        /// <summary>
        /// The text fields start as empty strings, while the embeddings start as null until they
        /// are filled.
        /// </summary>
        public string UserId { get; set; } = string.Empty;

        public long? AiAgentJobId { get; set; }

        public DateTime CreateDtTm { get; set; }

        public string SummaryUserMessages { get; set; } = string.Empty;

        public string SummaryAgentMessages { get; set; } = string.Empty;

        public string SummaryCombinedMessages { get; set; } = string.Empty;

        public float[]? SummaryUserEmbedding { get; set; } = null;

        public float[]? SummaryAgentEmbedding { get; set; } = null;

        public float[]? SummaryCombinedEmbedding { get; set; } = null;
        public Guid LastMessageId { get; set; }
    }
}
