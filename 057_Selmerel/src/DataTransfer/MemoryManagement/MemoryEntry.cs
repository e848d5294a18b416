/*
 * Persisted memory row in the MemoryEntries table. It holds a user's content with an optional
 * agent and session, a vector column sourced from Content, importance and confidence values,
 * short-term and archived flags, and last-access and expiry times.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement;

[PersistableTable(TableName = "MemoryEntries")]
public class MemoryEntry : IEntity
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Marked NotNull but has no default, so it stays null until a caller sets it.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string UserId { get; set; }

    [PersistableColumn]
    public Guid? AgentId { get; set; }

    /// <summary>
    /// New entries default to episodic, importance 5, confidence 1.0, short-term and not archived.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string MemoryType { get; set; } = "episodic";

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Content { get; set; } = string.Empty;

    [PersistableColumn(DbType = CoreDbType.Vector, VectorSourceField = nameof(Content))]
    public float[] Embedding { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Importance { get; set; } = 5;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public float Confidence { get; set; } = 1.0f;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsShortTerm { get; set; } = true;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsArchived { get; set; } = false;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    [PersistableColumn]
    public DateTime? LastAccessed { get; set; }

    [PersistableColumn]
    public DateTime? ExpiresAt { get; set; }

    /// <summary>
    /// Excluded from persistence, so metadata is never written to the table.
    /// </summary>
    [PersistableColumnIgnore]
    public Dictionary<string, string> Metadata { get; set; } = new();

    [PersistableColumn]
    public Guid? SessionId { get; set; }

}
