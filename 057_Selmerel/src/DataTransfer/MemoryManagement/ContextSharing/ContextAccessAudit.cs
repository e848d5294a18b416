/*
 * Persisted log row in the ContextAccessAudit table that records one attempt by an agent to access
 * a shared context: the kind of access, whether it was granted, an optional denial reason and when
 * it happened.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

[PersistableTable(TableName = "ContextAccessAudit")]
public class ContextAccessAudit
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid SharedContextId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid AccessingAgentId { get; set; }

    /// <summary>
    /// The column length is declared as 50 characters.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, Length = 50)]
    public string AccessType { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool AccessGranted { get; set; }

    /// <summary>
    /// Declared with length 500 and no NotNull flag, so it can be null.
    /// </summary>
    [PersistableColumn(Length = 500)]
    public string DenialReason { get; set; }

    /// <summary>
    /// Indexed, and defaults to the UTC construction time.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Indexed)]
    public DateTime AccessedAt { get; set; } = DateTime.UtcNow;
}
