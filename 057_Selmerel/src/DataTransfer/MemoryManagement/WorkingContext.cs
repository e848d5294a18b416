/*
 * Per-user, per-agent working state. The constructor sets UserId and AgentId, and the object
 * carries memory and session ids, structured content, entity and fact lists, a context window of 4
 * by default and a message count.
 */
namespace Selmerel.DataTransfer.MemoryManagement;

public class WorkingContext(string userId, Guid agentId)
{
    public string UserId { get; set; } = userId;
    public Guid? AgentId { get; set; } = agentId;
    public Guid MemoryId { get; set; }
    public Guid SessionId { get; set; }
    public WorkingMemoryContent Content { get; set; } = new();
    public int ContextWindow { get; set; } = 4;
    public List<string> Entities { get; set; } = new();
    public List<string> Facts { get; set; } = new();
    public int MessageCount { get; set; }
}
