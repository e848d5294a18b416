/*
 * Input for summarizing an agent's context for a user. The defaults target 1000 tokens over a
 * context window of 10 and leave working memory and chat messages out. Optional fields hold a
 * session, a starting timestamp, entities to preserve and extra guidelines.
 */
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class SummarizationRequest
{
    public Guid AgentId { get; set; }
    public string UserId { get; set; } = string.Empty;
    public Guid? SessionId { get; set; }
    public int TargetTokenCount { get; set; } = 1000;
    public int ContextWindow { get; set; } = 10;
    public List<string> PreserveEntities { get; set; } = new();
    public bool IncludeWorkingMemory { get; set; } = false;
    public bool IncludeChatMessages { get; set; } = false;
    public List<AChatMessage> ChatMessages { get; set; }
    public string AdditionalGuidelines { get; set; }
    public DateTime? FromTimestamp { get; set; }
}
