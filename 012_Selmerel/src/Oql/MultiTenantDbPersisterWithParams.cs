/*
 * Persister that spans several tenant databases. Inserts and deletes use parameterized commands
 * and are serialized by a per-instance lock. Queries are built as SQL DOM trees and turned into
 * SQL text. On SQL Server one statement is generated across every configured database. On any
 * other provider only the first database is targeted, after the tenant placeholder is replaced
 * with its subdomain. The first DatabaseInfo also configures the base persister.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Core.Helpers;
using Selmerel.Core.Multitenancy;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Oql;

public class MultiTenantDbPersisterWithParams<T> : XmlDataAppliedBaseObjectDbPersister<T> where T : class, new()
{
    /// <summary>
    /// The first entry is both the base persister's database and the sole target on non-SQL Server
    /// providers.
    /// </summary>
    private IReadOnlyList<DatabaseInfo> DbInfos { get; }
    /// <summary>
    /// Held by the insert, delete and non-query methods. Read methods do not take it, so reads can
    /// run while a write on the same instance is in progress.
    /// </summary>
    private readonly object _locker = new();
    /// <summary>
    /// dbInfos[0] is read in the base call before the loop runs, so an empty list throws
    /// ArgumentOutOfRangeException instead of the localized exception.
    /// </summary>
    public MultiTenantDbPersisterWithParams(
        IReadOnlyList<DatabaseInfo> dbInfos, 
        bool addUpdateDtTmToWhereClause = true
        ) : base(dbInfos[0], addUpdateDtTmToWhereClause)
    {
        // Each entry must name a database. A missing schema is filled in, on the caller's own
        // DatabaseInfo object, with the provider's default schema. In cloud deployments a missing
        // schema throws instead.
        foreach (var dbInfo in dbInfos)
        {
            if (string.IsNullOrEmpty(dbInfo.Database))
                throw new CPException(Messages.DatabaseIsNotSpecified.Text);

            if (string.IsNullOrEmpty(dbInfo.Schema))
            {
                if (!JaldaLinContext.IsCloudDeployment)
                {
                    dbInfo.Schema = Provider.GetDefaultSchema();
                }
                else
                {
                    throw new CPException("Schema is not specified");
                }
            }
        }

        DbInfos = dbInfos;
    }
    /// <summary>
    /// Opens and disposes its own connection. The nested call takes _locker again, which works
    /// because C# lock is re-entrant on the same thread.
    /// </summary>
    public int InsertWithParameters(T obj, bool getId)
    {
        lock (_locker)
        {
            using var connection = CreateAndOpenConnection();
            return InsertWithParameters(obj, getId, connection);
        }
    }

    /// <summary>
    /// Zero affected rows is treated as failure: the WHERE parameters come from obj, so a row
    /// changed or removed since loading matches nothing and the method throws.
    /// </summary>
    public int DeleteWithParameters(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        lock (_locker)
        {
            using var command = SqlDomBuilder.BuildDeleteCommandWithParams(typeof(T));
            SqlDomBuilder.SetWhereClauseParameters(command, obj);
            command.Connection = connection;
            command.Transaction = transaction;
            var result = Provider.ExecuteNonQuery(command);

            if (result == 0)
            {
                throw new CPException(
                    string.Format(Messages.ObjectP0CouldNotBeDeleted_TheRecordMayHaveBeenModifiedOrDeletedAfterItWasLoaded.Text, obj.GetType().Name)
                    );
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the affected-row count, not the new key. Any generated key is written back into obj.
    /// </summary>
    public virtual int InsertWithParameters(T obj, bool getId, IDbConnection connection, IDbTransaction transaction = null)
    {
        lock (_locker)
        {
            using var command = SqlDomBuilder.BuildInsertCommandWithParams(typeof(T));
            SqlDomBuilder.SetParameterValues(command, obj, true);
            command.Connection = connection;
            command.Transaction = transaction;
            var result = Provider.ExecuteNonQuery(command);

            // Skips the key lookup when the type has no system-generated column or the caller
            // passed getId = false.
            if (SqlDomBuilder.SystemGeneratedColumn == null || !getId)
                return result;

            SqlDomBuilder.SystemGeneratedColumn.SetValue(obj, GetSystemGeneratedId(connection, transaction));
            return result;
        }
    }

    /// <summary>
    /// Reads the key through the provider when it supports generated keys. Otherwise it reads the
    /// current value of the sequence that SqlDomBuilder names for T.
    /// </summary>
    private long? GetSystemGeneratedId(IDbConnection connection, IDbTransaction transaction)
    {
        if (Provider.SupportsSystemGeneratedKeys)
            return Provider.GetSystemGeneratedKey(connection, transaction, null, null);

        var sequenceName = SqlDomBuilder.GetSequenceName();
        return Provider.GetSystemGeneratedKeyFromSequence(connection, transaction, sequenceName);
    }

    public IEnumerable<T> RunSqlQuery(SqlQuery queryDom, IDbConnection connection, IDbTransaction transaction, SqlSelectItemColumn selectItemColumn = null)
    {
        string sql;
        var sqlBuilder = new CrossDbSelectQuerySqlServer(selectItemColumn?.Column);
        // On SQL Server the query is expanded into one statement across all DbInfos. Other
        // providers query only DbInfos[0], with the tenant placeholder resolved for that database.
        if (Provider.ProviderType == DataProviderType.SqlServer)
        {
            sql = sqlBuilder.GenerateSqlAcrossDb(queryDom, DbInfos);
        }
        else
        {
            sqlBuilder.ReplacePlaceholderWithTenantSubdomain(queryDom, DbInfos[0], selectItemColumn?.Column);
            sql = Provider.CreateSqlCodeGenerator(queryDom, DbInfos[0]).GenerateSql();
        }
        return RunSqlQuery(sql, connection, transaction);
    }

    public object RunSqlScalar(SqlQuery queryDom, IDbConnection connection, IDbTransaction transaction, SqlSelectItemColumn selectItemColumn = null)
    {
        string sql;
        var sqlBuilder = new CrossDbSelectQuerySqlServer(selectItemColumn?.Column);
        if (Provider.ProviderType == DataProviderType.SqlServer)
        {
            sql = sqlBuilder.GenerateSqlAcrossDb(queryDom, DbInfos);
        }
        else
        {
            sqlBuilder.ReplacePlaceholderWithTenantSubdomain(queryDom, DbInfos[0], selectItemColumn?.Column);
            sql = Provider.CreateSqlCodeGenerator(queryDom, DbInfos[0]).GenerateSql();
        }

        return RunSqlScalar(sql, connection, transaction);
    }

    /// <summary>
    /// Unlike the single-query overload, this one also passes the selected column to the
    /// cross-database generator.
    /// </summary>
    public IEnumerable<T> RunSqlQuery(SqlMultiQuery queryDom, IDbConnection connection, IDbTransaction transaction, SqlSelectItemColumn selectItemColumn = null)
    {
        string sql;
        var sqlBuilder = new CrossDbSelectQuerySqlServer(selectItemColumn?.Column);
        if (Provider.ProviderType == DataProviderType.SqlServer)
        {
            sql = sqlBuilder.GenerateSqlAcrossDb(queryDom, DbInfos, selectItemColumn?.Column);
        }
        else
        {
            sqlBuilder.ReplacePlaceholderWithTenantSubdomain(queryDom, DbInfos[0], selectItemColumn?.Column);
            sql = Provider.CreateSqlCodeGenerator(queryDom, DbInfos[0]).GenerateSql();
        }
        return RunSqlQuery(sql, connection, transaction);
    }

    public int RunSqlNonQuery(SqlUpdate queryDom, IDbConnection connection, IDbTransaction transaction, IReadOnlyList<DatabaseInfo> dbInfos = null)
    {
        lock (_locker)
        {
            // An explicit dbInfos list replaces DbInfos only in the SQL Server branch. The else
            // branch keeps using DbInfos[0].
            dbInfos ??= DbInfos;

            string sql;
            var sqlBuilder = new CrossDbUpdateQuerySqlServer();
            if (Provider.ProviderType == DataProviderType.SqlServer)
            {
                sql = sqlBuilder.GenerateSqlAcrossDb(queryDom, dbInfos);
            }
            else
            {
                sqlBuilder.ReplacePlaceholderWithTenantSubdomain(queryDom, DbInfos[0], null);
                sql = Provider.CreateSqlCodeGenerator(queryDom, DbInfos[0]).GenerateSql();
            }
            return RunSqlNonQuery(sql, connection, transaction);
        }
    }

    public int RunSqlNonQuery(SqlMultiQuery queryDom, IDbConnection connection, IDbTransaction transaction, IReadOnlyList<DatabaseInfo> dbInfos = null)
    {
        lock (_locker)
        {
            dbInfos ??= DbInfos;

            string sql;
            var sqlBuilder = new CrossDbUpdateQuerySqlServer();
            if (Provider.ProviderType == DataProviderType.SqlServer)
            {
                sql = sqlBuilder.GenerateSqlAcrossDb(queryDom, dbInfos);
            }
            else
            {
                sqlBuilder.ReplacePlaceholderWithTenantSubdomain(queryDom, DbInfos[0], null);
                sql = Provider.CreateSqlCodeGenerator(queryDom, DbInfos[0]).GenerateSql();
            }
            return RunSqlNonQuery(sql, connection, transaction);
        }
    }

    public IDataReader ExecuteReader(SqlQuery query, IDbConnection connection, IDbTransaction transaction, SqlSelectItemColumn selectItemColumn = null)
    {
        string sql;
        var sqlBuilder = new CrossDbSelectQuerySqlServer(selectItemColumn?.Column);
        if (Provider.ProviderType == DataProviderType.SqlServer)
        {
            sql = sqlBuilder.GenerateSqlAcrossDb(query, DbInfos);
        }
        else
        {
            sqlBuilder.ReplacePlaceholderWithTenantSubdomain(query, DbInfos[0], selectItemColumn?.Column);
            sql = Provider.CreateSqlCodeGenerator(query, DbInfos[0]).GenerateSql();
        }

        // The command is disposed on return, but the reader is not. The caller must dispose the
        // returned reader and keep the connection open while reading.
        using var command = Provider.CreateCommand(sql, connection, transaction);
        return Provider.ExecuteReader(command);
    }
}
