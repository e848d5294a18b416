/*
 * Memory graph and agent relation models. They cover a persisted, directed, typed and weighted
 * link between two memory entries, a path made of such links, and plain entity classes for a
 * user's relationship with an agent, agent preferences and user feedback. Only MemoryRelationship
 * carries table and column attributes here.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement;
[PersistableTable(TableName = "MemoryRelationships")]
public class MemoryRelationship : IEntity
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Source and target are stored as ids. The SourceMemory and TargetMemory objects below are
    /// ignored by persistence and stay null until assigned.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid SourceMemoryId { get; set; }
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid TargetMemoryId { get; set; }
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string RelationshipType { get; set; } = string.Empty;
    /// <summary>
    /// Strength defaults to 1.0, and CreatedBy defaults to system.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public float Strength { get; set; } = 1.0f;
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    [PersistableColumn]
    public string CreatedBy { get; set; } = "system";

    [PersistableColumnIgnore]
    public MemoryEntry SourceMemory { get; set; }
    [PersistableColumnIgnore]
    public MemoryEntry TargetMemory { get; set; }
}

public class MemoryPath : IEntity
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public List<MemoryRelationship> Path { get; set; } = new();
    /// <summary>
    /// Stored independently of Path, so adding links does not change it, while Depth is always
    /// Path.Count.
    /// </summary>
    public float TotalStrength { get; set; } = 0f;
    public int Depth => Path.Count;

    public override string ToString()
    {
        // For example, this renders "Path with 3 steps and strength 2.5".
        return $"Path with {Depth} steps and strength {TotalStrength}";
    }
}

public class AgentRelationship : IEntity
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid UserId { get; set; }
    public Guid AgentId { get; set; }
    /// <summary>
    /// New relationships start at familiarity 1 and trust 5, with no interactions recorded.
    /// </summary>
    public int Familiarity { get; set; } = 1;
    public int Trust { get; set; } = 5;
    public DateTime? LastInteraction { get; set; }
    public int TotalInteractions { get; set; }
    public Dictionary<string, string> Attributes { get; set; } = new();
}

public class AgentPreferences : IEntity
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid UserId { get; set; }
    public Guid AgentId { get; set; }
    public Dictionary<string, object> Preferences { get; set; } = new();
    public DateTime LastUpdated { get; set; } = DateTime.UtcNow;
}

public class UserFeedback : IEntity
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid UserId { get; set; }
    public Guid? MemoryId { get; set; }
    public Guid? AgentId { get; set; }
    public string FeedbackType { get; set; } = string.Empty;
    public string Content { get; set; }
    public int? Rating { get; set; }
    public bool IsProcessed { get; set; }
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}
