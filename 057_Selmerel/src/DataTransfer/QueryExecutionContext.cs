/*
 * Bundles a multi-tenant persister with an open connection and a transaction on it, so query work
 * shares one connection and transaction and releases both on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Oql;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer;

public record QueryExecutionContext<T>(MultiTenantDbPersisterWithParams<T> Persister, IDbConnection Connection, IDbTransaction Transaction) : IDisposable where T : class, new()
{
    /// <summary>
    /// When no transaction is passed, one is begun on the connection, so the connection must
    /// already be open.
    /// </summary>
    public IDbTransaction Transaction { get; init; } = Transaction ?? Connection.BeginTransaction();

    /// <summary>
    /// Opens a connection to the first database info, so an empty list throws, and passes null to
    /// begin a new transaction.
    /// </summary>
    public QueryExecutionContext(IReadOnlyList<DatabaseInfo> dbInfos, AppConfig appConfig) : this(new MultiTenantDbPersisterWithParams<T>(dbInfos, true), dbInfos[0].CreateAndOpenConnection(HostConnectionUsage.QueryExecution), null) { }
    
    public void Deconstruct(out MultiTenantDbPersisterWithParams<T> persister, out IDbConnection connection, out IDbTransaction transaction)
    {
        (persister, connection, transaction) = (Persister, Connection, Transaction);
    }

    public void Dispose()
    {
        // Disposed before the connection it runs on.
        Transaction?.Dispose();
        Connection.Dispose();
    }
}
