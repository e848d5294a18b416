/*
 * Stores key/value state per agent session, with an optional embedding, and reads it under SQL
 * Server row and update locks. SinglePromptAgentStateFilter narrows queries by Key and SessionId.
 * The persister adds the ROWLOCK and UPDLOCK hints to the generated query, so other writers cannot
 * change the rows it reads inside a transaction.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Session;

[PersistableTable]
public class SinglePromptAgentState
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Filterable)]
    public Guid Id { get; set; }
    
    /// <summary>
    /// SessionId, Key, Value and Embedding are all flagged as primary key columns, while Id is
    /// flagged only as filterable.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid SessionId { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public string? Key { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public string? Value { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public float[]? Embedding { get; set; }
    
}

public class SinglePromptAgentStateFilter : PersistableFilterBase
{
    [PersistableColumn]
    public string? Key { get; set; }
    [PersistableColumn]
    public Guid SessionId { get; set; }
}

public class SinglePromptAgentStatePersister : DbPersister2<SinglePromptAgentState>
{
    public SinglePromptAgentStatePersister (DatabaseInfo dbInfo, bool addUpdateDtTmToWhere = true)
        : base(dbInfo, addUpdateDtTmToWhere)
    {
    }

    /// <summary>
    /// Loads every matching state and locks the rows for the given transaction, which holds the
    /// lock until it ends.
    /// </summary>
    public IEnumerable<SinglePromptAgentState> LockAndLoadMultiple(IDbConnection connection, IDbTransaction transaction,
        SqlExpression filter = null, OrderBy[] orderBys = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryCodeDom(typeof(SinglePromptAgentState), filter, orderBys,
            new[] { "ROWLOCK", "UPDLOCK" });

        // ToList runs the query and reads every row now, inside the caller's transaction, rather
        // than when the caller enumerates the result.
        return RunSqlQuery(queryDom, connection, transaction).ToList();
    }
}
