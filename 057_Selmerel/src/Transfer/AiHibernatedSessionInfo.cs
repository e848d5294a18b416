/*
 * Describes one row of the AiHibernatedSessions table. The row is keyed by AiAgentJobId and holds
 * the serialized session state along with the ids and times stored next to it.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
[PersistableTable(TableName = "AiHibernatedSessions")]
public class AiHibernatedSessionInfo
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey |
                                     PersistableColumnFlags.NotNull)]
    public long AiAgentJobId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid SessionId { get; set; }

    public Guid ClientId { get; set; }
    public long JobId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public DateTime LastActivityTime { get; set; }

    /// <summary>
    /// SessionStateManager fills this from DateTime.UtcNow. CleanupOldSessions and
    /// GetSessionsOlderThan compare it against a cutoff.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.StoreAsUtc)]
    public DateTime HibernatedTime { get; set; }

    [PersistableColumn(DbType = CoreDbType.NVarChar)]
    public string SessionState { get; set; }
}
