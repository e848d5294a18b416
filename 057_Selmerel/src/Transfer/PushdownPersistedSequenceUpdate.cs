using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Represent a functional DB sequence implemented using conventional means (e.g. not IDENTITY, SEQUENCE, or CLUSTERED COLUMNSTORE INDEX).
/// </summary>
public class PushdownPersistedSequenceUpdate
{
    /// <summary>
    /// No constructor sets these fields, so each may be null until assigned.
    /// </summary>
    public TableInfo DatabaseSequence;

    public string NextValueSql;

    public string PersistedSequence;

    public DatabaseInfo PersistedSequenceDbInfo;
}
