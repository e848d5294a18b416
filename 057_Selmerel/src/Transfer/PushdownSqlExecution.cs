using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Runs the statements a pushdown produced on the caller's connection and transaction: the before
/// statements, the data statements, then the persisted sequence updates, the after statements and
/// the incremental files of the sources.
/// </summary>
internal class PushdownSqlExecution
{
    private readonly PushdownExecutionInfo Info;
    private readonly IDbConnection Connection;
    private readonly IDbTransaction Transaction;
    private readonly IFlowRuntimeContext Context;

    public PushdownSqlExecution(PushdownExecutionInfo info, IDbConnection connection, IDbTransaction transaction, IFlowRuntimeContext context)
    {
        Info = info;
        Connection = connection;
        Transaction = transaction;
        Context = context;
    }

    private IDbProvider Provider => Info.DbInfo.GetProvider();

    public void RunBefore()
    {
        Run(Info.BeforeStatements);
    }

    /// <summary>
    /// Sequences are read before the after statements, because those may drop the database
    /// sequence they are read from.
    /// </summary>
    public void RunAfter()
    {
        UpdateSequences();
        Run(Info.AfterStatements);

        foreach (var incrementalFile in Info.IncrementalFiles)
            incrementalFile.Save();
    }

    /// <summary>
    /// Returns the number of rows the data statements changed.
    /// </summary>
    public int RunDml()
    {
        RunBefore();
        var recordsAffected = Run(Info.DmlStatements);
        RunAfter();

        return recordsAffected;
    }

    private int Run(IEnumerable<SqlCommandWithDescription> statements)
    {
        var recordsAffected = 0;

        foreach (var statement in statements)
        {
            var sql = Info.DbInfo.GenerateSql(statement.Command);
            if (string.IsNullOrWhiteSpace(sql))
                continue;

            var count = Provider.ExecuteNonQuery(sql, Connection, Transaction);
            // Providers return -1 for statements that change no rows, such as DDL.
            if (count > 0)
                recordsAffected += count;
        }

        return recordsAffected;
    }

    private void UpdateSequences()
    {
        foreach (var update in Info.Sequences)
        {
            var currentValue = Provider.ExecuteScalar(update.NextValueSql, Connection, Transaction);
            if (currentValue == null || currentValue is DBNull)
                continue;

            var persister = new DatabaseSequencePersister { DbInfo = update.PersistedSequenceDbInfo };
            var sequence = persister.Load(update.PersistedSequence, update.PersistedSequenceDbInfo);
            sequence.CurrentValue = Convert.ToInt64(currentValue);
            persister.Save(sequence);
        }
    }
}
