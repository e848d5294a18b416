/*
 * Persisted row for the ChildAgentAccess table that links a child agent to a shared context. It
 * holds an integer access level, who granted it and when, an optional expiry and an active flag.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

[PersistableTable(TableName = "ChildAgentAccess")]
public class ChildAgentAccess
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid SharedContextId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid ChildAgentId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int AccessLevel { get; set; }

    /// <summary>
    /// Indexed, and defaults to the UTC time at which the object is constructed.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Indexed)]
    public DateTime GrantedAt { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid GrantedBy { get; set; }

    /// <summary>
    /// Has no NotNull flag, so a row may have no expiry.
    /// </summary>
    [PersistableColumn]
    public DateTime? ExpiresAt { get; set; }

    /// <summary>
    /// New grants start active.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsActive { get; set; } = true;
}
