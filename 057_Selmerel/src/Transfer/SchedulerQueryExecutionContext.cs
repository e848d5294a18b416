/*
 * Bundles what one scheduler query needs: a SQL builder made by reflection from TSqlBuilder, a
 * persister, the provider, an open connection and a transaction begun on that connection when the
 * context is built. Callers unpack the parts with either Deconstruct overload and dispose the
 * context to release the connection and transaction. The multi-database record connects to the
 * first database in its list, adding MultipleActiveResultSets to the connection string on SQL
 * Server. Its Persister is built over every listed database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Scheduler.SqlBuilders;

namespace Selmerel.Transfer;

/// <summary>
/// A context object containing a SchedulesSqlBuilder, the XmlDataAppliedBaseObjectDbPersister, DBConnection, DbProvider &amp; DbTransaction ready for the request.
/// </summary>
public record SchedulerQueryExecutionContext<TSqlBuilder, TPersistedItem> : IDisposable
    where TSqlBuilder : SchedulesSqlBuilder
    where TPersistedItem : ScheduledJob, new()
{
    public SchedulerQueryExecutionContext(XmlDataAppliedBaseObjectDbPersister<TPersistedItem> Persister,
        SchedulesSqlBuilder SqlBuilder, IDbProvider Provider, IDbConnection Connection)
    {
        this.SqlBuilder = SqlBuilder;
        this.Provider = Provider;
        this.Connection = Connection;
        this.Persister = Persister;
        // The transaction starts during construction, so Connection must already be open; the
        // DatabaseInfo constructor passes one from CreateAndOpenConnection.
        this.Transaction = Connection.BeginTransaction();
    }

    public SchedulerQueryExecutionContext(DatabaseInfo dbInfo)
        : this(new XmlDataAppliedBaseObjectDbPersister<TPersistedItem>(dbInfo, true), GetSqlBuilder(dbInfo),
            dbInfo.GetProvider(), dbInfo.CreateAndOpenConnection(HostConnectionUsage.Scheduler))
    {
    }


    protected static SchedulesSqlBuilder GetSqlBuilder(DatabaseInfo dbInfo)
    {
        // Activator.CreateInstance throws when TSqlBuilder has no public constructor that accepts
        // a single DatabaseInfo.
        var builder = (TSqlBuilder)Activator.CreateInstance(typeof(TSqlBuilder), [dbInfo])
                      ?? throw new InvalidOperationException("Could not create sql builder");
        return builder;
    }


    public void Deconstruct(out SchedulesSqlBuilder sqlBuilder,
        out XmlDataAppliedBaseObjectDbPersister<TPersistedItem> persister, out IDbConnection connection,
        out IDbTransaction transaction, out IDbProvider provider)
    {
        sqlBuilder = SqlBuilder;
        persister = Persister;
        connection = Connection;
        transaction = Transaction;
        provider = Provider;
    }

    /// <summary>
    /// Unlike the five-value overload above, this one leaves out the transaction.
    /// </summary>
    public void Deconstruct(out XmlDataAppliedBaseObjectDbPersister<TPersistedItem> Persister,
        out SchedulesSqlBuilder SqlBuilder, out IDbProvider Provider, out IDbConnection Connection)
    {
        Persister = this.Persister;
        SqlBuilder = this.SqlBuilder;
        Provider = this.Provider;
        Connection = this.Connection;
    }

    /// <summary>
    /// Dispose does not commit, so callers must commit through Transaction beforehand if the work
    /// is to be kept.
    /// </summary>
    public void Dispose()
    {
        Connection.Dispose();
        Transaction.Dispose();
    }

    public SchedulesSqlBuilder SqlBuilder { get; init; }
    public IDbProvider Provider { get; init; }
    public IDbConnection Connection { get; init; }
    /// <summary>
    /// Virtual so the multi-database record can return its multi-tenant persister type instead.
    /// </summary>
    public virtual XmlDataAppliedBaseObjectDbPersister<TPersistedItem> Persister { get; }
    public IDbTransaction Transaction { get; protected init; }
}

/// <summary>
/// A context object containing a SchedulesSqlBuilder, the XmlDataAppliedBaseObjectDbPersister,
/// DBConnection, DbProvider &amp; DbTransaction ready for the request.
/// </summary>
public record SchedulerQueryExecutionContextMultiDb<TSqlBuilder, TPersistedItem> : SchedulerQueryExecutionContext<TSqlBuilder, TPersistedItem>
    where TSqlBuilder : SchedulesSqlBuilder
    where TPersistedItem : ScheduledJob, new()
{
    private readonly MultiTenantDbPersisterWithParams<TPersistedItem> persister;
    /// <summary>
    /// A covariant override: the base constructor still builds its own persister, but this property
    /// returns the field instead.
    /// </summary>
    public override MultiTenantDbPersisterWithParams<TPersistedItem> Persister => persister;

    public SchedulerQueryExecutionContextMultiDb(IReadOnlyList<DatabaseInfo> dbInfos)
        : base(GetDbInfo(dbInfos))
    {
        // Spans every entry in dbInfos, while the connection and transaction belong only to the
        // first entry.
        persister = new MultiTenantDbPersisterWithParams<TPersistedItem>(dbInfos, true);
    }

    private static DatabaseInfo GetDbInfo(IReadOnlyList<DatabaseInfo> dbInfos)
    {
        // dbInfos needs at least one entry, because indexing an empty list throws before any
        // connection opens.
        var dbInfo = dbInfos[0];

        if (dbInfo.GetProvider().ProviderType != DataProviderType.SqlServer)
        {
            return dbInfo;
        }

        // A null string gives null != true, so it also gets the option: null +=
        // "MultipleActiveResultSets=True;" yields just that option.
        if (dbInfo.AdditionalConnectionString?.Contains("MultipleActiveResultSets") != true)
        {
            dbInfo.AdditionalConnectionString += "MultipleActiveResultSets=True;";
        }

        return dbInfo;
    }


    /// <summary>
    /// Hides the base overload so the persister comes out as the multi-tenant type.
    /// </summary>
    public new void Deconstruct(out SchedulesSqlBuilder sqlBuilder,
        out MultiTenantDbPersisterWithParams<TPersistedItem> persister, out IDbConnection connection,
        out IDbTransaction transaction, out IDbProvider provider)
    {
        sqlBuilder = SqlBuilder;
        persister = Persister;
        connection = Connection;
        transaction = Transaction;
        provider = Provider;
    }
}
