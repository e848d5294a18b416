/*
 * Holds one piece of context content with its type, priority, token count, optional timestamp and
 * string metadata. ScoredContextComponent wraps it with scores.
 */
namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class ContextComponent
{
    public ContextComponentType Type { get; set; }
    public string Content { get; set; } = string.Empty;
    public ComponentPriority Priority { get; set; }
    public int TokenCount { get; set; }
    public DateTime? Timestamp { get; set; }
    public Dictionary<string, string> Metadata { get; set; } = new();
}
