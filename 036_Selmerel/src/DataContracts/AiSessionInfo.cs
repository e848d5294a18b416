/*
 * Maps one row of the AiSessionInfo table, keyed by a Guid that is not system-generated, so the
 * caller must assign Id before saving. TraceSessionId, SessionType and AgentType are the only
 * non-null columns; every other persisted value may stay null.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "AiSessionInfo")]
public class AiSessionInfo
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; }

    [PersistableColumn]
    public string? User { get; set; }

    [PersistableColumn]
    public string? AgentName { get; set; }

    [PersistableColumn]
    public Guid? ClientId { get; set; }

    [PersistableColumn]
    public string? Status { get; set; }

    [PersistableColumn]
    public string? LastAgentName { get; set; }

    [PersistableColumn]
    public long? AiAgentJobId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long TraceSessionId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public AiSessionType SessionType { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public AiAgentType AgentType { get; set; }

    /// <summary>
    /// Unlike every other property in this class, this one carries no PersistableColumn attribute.
    /// </summary>
    public string? AdditionalData { get; set; }
}
