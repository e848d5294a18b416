/*
 * Describes a table of schedule Ids, each tagged with a tenant subdomain, and builds the query
 * that selects the Ids whose subdomain matches a placeholder column. In SchedulesSqlBuilder, the
 * claim UPDATE can OUTPUT Ids and that placeholder into such a table, and
 * GetClaimedIdsWhereCondition wraps this select as an IN subquery to read them back.
 */
using Selmerel.Core;

namespace Selmerel.Scheduler.SqlBuilders;

public static class ScheduleIdInfo
{
    public static Table GetTable(IDbProvider dbProvider)
    {
        var etls = new Table { Name = "ScheduleIdInfo" };
        etls.AddColumn("Id", DataType.Integer);
        etls.AddColumn("TenantSubdomain", DataType.String, 128, false);
        etls.ChangeProvider(dbProvider);
        return etls;
    }
    
    
    public static SqlQuery BuildSelectQuery(Table table, SqlSelectItemColumn tenantPlaceHolderColumn)
    {
        const string scrAlias = "s";
        var query = new SqlQuery(new TableInfo(table), scrAlias, true);

        query.AddSelectColumn(new SqlColumn("Id", scrAlias));
        // Fails before any query parts are built, although GetTenantSubdomainCondition repeats the
        // same check for its direct callers.
        if (tenantPlaceHolderColumn.Column.Name == null)
        {
            throw new InvalidOperationException("Tenant subdomain column name is required");
        }
        var tenantCondition = GetTenantSubdomainCondition(tenantPlaceHolderColumn, scrAlias);
        query.Where.AddExpression(tenantCondition);

        return query;
    }

    public static SqlBinaryOperator GetTenantSubdomainCondition(SqlSelectItemColumn tenantPlaceHolderColumn, string tableAlias)
    {
        if (tenantPlaceHolderColumn.Column.Name == null)
        {
            throw new InvalidOperationException("Tenant subdomain column name is required");
        }

        // The right operand is the placeholder column's name, not a SqlColumn, so the match is
        // against whatever that name renders as in the statement.
        return SqlBinaryOperator.Create(
            new SqlColumn("TenantSubdomain", tableAlias),
            tenantPlaceHolderColumn.Column.Name,
            SqlBinaryOperatorType.Equal);
    }
}
