/*
 * Structured summary of an agent's context for a user. SharedContext stores it as JSON in
 * SummaryContent and renders ParentContext, WorkingMemorySummary, KeyEntities and KeyFacts into
 * tagged text.
 */
namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class ContextSummary
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid AgentId { get; set; }
    public string UserId { get; set; } = string.Empty;
    public string WorkingMemorySummary { get; set; }
    public string MemoriesSummary { get; set; }
    public string ParentContext { get; set; }
    public List<string> KeyEntities { get; set; } = new();
    public List<string> KeyFacts { get; set; } = new();
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public int OriginalTokenCount { get; set; }
    public int SummaryTokenCount { get; set; }
    public Dictionary<string, object> Metadata { get; set; } = new();
}
