/*
 * Reads and writes TenantInfo rows. Also checks whether a named database exists on SQL Server or
 * PostgreSQL. Methods that take a connection use the caller's connection and transaction.
 * Convenience lookups open their own connection and dispose it on return. Queries are built as SQL
 * object trees through SqlDomBuilder or by hand, then run with the inherited RunQuery,
 * RunSqlNonQuery and LoadFirst.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Oql;

public class TenantPersister : DbPersisterWithParams<TenantInfo>
{
    public TenantPersister(DatabaseInfo dbInfo) : base(dbInfo)
    {

    }

    public TenantInfo GetBySubdomain(string subdomain)
    {
        // The subdomain is matched against the tenant's Name column.
        var filter = new TenantInfoFilter { Name = subdomain };

        using var connection = DbInfo.CreateAndOpenConnection();
        // Returns null when no tenant has that name.
        return Query(filter, connection).FirstOrDefault();
    }

    public IEnumerable<TenantInfo> Query(SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction = null)
    {
        var query = SqlDomBuilder.BuildQueryCodeDom(typeof(TenantInfo), true, DbInfo.Schema);

        // A null whereClause leaves the query unfiltered, returning every tenant row.
        if (whereClause is not null)
        {
            query.Where.AddExpression(whereClause, SqlBinaryOperatorType.And);
        }
        return RunQuery(query, connection, transaction);
    }

    public new IEnumerable<TenantInfo> Query(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null)
    {
        var query = SqlDomBuilder.BuildQueryDomForFilter(typeof(TenantInfo), filter, DbInfo.Schema);

        // A null filter or zero MaxItems means no row limit.
        var startAt = filter?.StartAt ?? 0;
        var maxItems = filter?.MaxItems ?? 0;

        if (maxItems != 0)
        {
            // TOP covers the skipped rows too: StartAt 20 and MaxItems 10 fetch the first 30 rows.
            // RunQuery then receives startAt and maxItems as well.
            query.Topn = new SqlTopn { Count = startAt + maxItems };
        }

        UpdateFilterQueryDom(query);

        return RunQuery(query, connection, transaction, startAt, maxItems);
    }
    public override IEnumerable<TenantInfo> GetNewItems(DateTime after, IDbConnection connection, bool shouldBeActive = true, IDbTransaction transaction = null)
    {
        // With shouldBeActive false no condition is added, so all tenants are returned.
        SqlBinaryOperator activeExpression = shouldBeActive ? GetActiveExpression() : null;
        return Query(activeExpression, connection, transaction);
    }

    private static SqlBinaryOperator GetActiveExpression()
    {
        // Builds the condition IsActive = true against the unaliased IsActive column.
        return new SqlBinaryOperator(
            new SqlColumn("IsActive"),
            new SqlConstant(true, DataType.Boolean),
            SqlBinaryOperatorType.Equal);
    }
    /// <summary>
    /// Returns null when the organization has no tenant.
    /// </summary>
    public TenantInfo GetTenantByOrganizationId(Guid organizationId) => GetTenantsByOrganizationId(organizationId).FirstOrDefault();

    public IEnumerable<TenantInfo> GetTenantsByOrganizationId(Guid organizationId)
    {
        using var connection = DbInfo.CreateAndOpenConnection();
        var query = new SqlQuery
        {
            Select = new SqlSelect()
        };
        query.Select.AddStar();
        query.From = new SqlFrom(new TableInfo("Tenant", DbInfo.Schema), "T");
        // The organization id is compared in its string form against column OrganizationId on
        // alias T.
        query.Where.AddBinaryExpression("OrganizationId", organizationId.ToString(), SqlBinaryOperatorType.Equal, "T");
        return RunQuery(query, connection);
    }

    public TenantInfo validateTenantDomain(long tenantId, string domainName)
    {
        using var connection = DbInfo.CreateAndOpenConnection();
        var query = new SqlQuery
        {
            Select = new SqlSelect()
        };
        query.Select.AddStar();
        query.From = new SqlFrom(new TableInfo("Tenant", DbInfo.Schema), "T");
        // Filtering is on Name equal to domainName only.
        query.Where.AddBinaryExpression("Name", domainName, SqlBinaryOperatorType.Equal, "T");
        return RunQuery(query, connection).FirstOrDefault();
    }

    public int Save(TenantInfo obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        var query = SqlDomBuilder.BuildInsertCodeDom(obj, DbInfo.Schema);
        // Inserts the tenant and returns the int from RunSqlNonQuery.
        return RunSqlNonQuery(query, connection, transaction);
    }

    public bool CheckIfMultiTenantDbExists(string dbName)
    {
        using var connection = DbInfo.CreateAndOpenConnection();

        var provider = DbInfo.GetProvider();
        // Single quotes are doubled because the name is concatenated into a SQL literal; O'Hare
        // becomes O''Hare.
        var escapedDbName = dbName?.Replace("'", "''");
        string query = "";
        if (provider.ProviderType == DataProviderType.SqlServer)
        {
            query = "SELECT COUNT(*) FROM sys.databases WHERE name = '" + escapedDbName + "'";
        }
        if (provider.ProviderType == DataProviderType.PostgreSql)
        {
            query = $"SELECT COUNT(*) FROM pg_database WHERE datname = '" + escapedDbName + "'"; 
        }

        var result = provider.ExecuteScalar(query, connection);
        // A null scalar or a count of zero both yield false.
        return result != null && Convert.ToInt64(result) > 0;
    }
    public TenantInfo Load(object primaryKeyValue, IDbConnection connection, IDbTransaction transaction = null)
    {
        // The query is built from the primary key value, and the first matching row is returned.
        var query = SqlDomBuilder.BuildQueryDomWithPrimaryKeyValue(typeof(TenantInfo), primaryKeyValue, DbInfo.Schema);
        return LoadFirst(query, connection, transaction);
    }
    public int Delete(TenantInfo obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        // The delete targets the row identified by the object's key, within DbInfo.Schema.
        var query = SqlDomBuilder.BuildDeleteCodeDomWithSchema(obj, DbInfo.Schema);
        return RunSqlNonQuery(query, connection, transaction);
    }

    public int Update(TenantInfo obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        // The update is keyed on the object's primary key and writes its current values.
        var query = SqlDomBuilder.BuildUpdateCodeDomWithKeyAndSchema(obj, DbInfo.Schema);
        return RunSqlNonQuery(query, connection, transaction);
    }
}
