/*
 * Builds the SQL for polling scheduled jobs: a filter for claimable rows, a claim UPDATE that
 * writes this service's name into ClaimedProcessId, a SELECT that loads ScheduledJobTransfer rows
 * ordered by NextRunTimer, and a partial UPDATE for saving a job. Subclasses supply the base
 * filter through the parameterless GetWhereCondition, and the overload combines it with the claim
 * rules. When an output table is given, the claim records the claimed Ids with a tenant
 * placeholder in a temp table. GetClaimedIdsWhereCondition turns that table into an IN filter, so
 * a caller can claim rows and then load only those.
 */
using System.Reflection;
using Selmerel.Core;
using Selmerel.Oql;
using Table = Selmerel.Core.Table;

namespace Selmerel.Scheduler.SqlBuilders;

public abstract class SchedulesSqlBuilder
{
    /// <summary>
    /// Generates the select and update statements from ScheduledJobTransfer's persistence mapping,
    /// while _provider supplies the database's current-UTC function.
    /// </summary>
    private readonly PersisterSqlCodeDomBuilder _loadSqlBuilder;
    private readonly IDbProvider _provider;

    protected SchedulesSqlBuilder(DatabaseInfo dbInfo)
    {
        _loadSqlBuilder = new PersisterSqlCodeDomBuilder(typeof(ScheduledJobTransfer), dbInfo);
        _provider = dbInfo.GetProvider();
    }

    /// <summary>
    /// A row is claimable when it is unclaimed, already claimed by this service, or claimed by a
    /// process missing from aliveProcesses. Example: with alive = [A, B], a row claimed by C
    /// matches through NOT IN, while a row claimed by A does not.
    /// </summary>
    public SqlBinaryOperator GetWhereCondition(IReadOnlyList<string> aliveProcesses)
    {
        var aliveIds = new SqlInList(aliveProcesses, DataType.String);

        var orIsNull = SqlBinaryOperator.Create(
            "ClaimedProcessId",
            new SqlNull(),
            SqlBinaryOperatorType.Is
        );

        var equalToCurrentProcess = SqlBinaryOperator.Create(
            "ClaimedProcessId",
            JaldaLinContext.ServiceName,
            SqlBinaryOperatorType.Equal
        );

        // Parentheses keep each OR together against the filter it is added to with AND.
        var whereIsNullOrMine = new SqlBinaryOperator(orIsNull, equalToCurrentProcess, SqlBinaryOperatorType.Or) { EncloseInParentheses = true };
        var whereIsNullOrMineOrNotAlive = new SqlBinaryOperator(whereIsNullOrMine,
            SqlBinaryOperator.Create("ClaimedProcessId", aliveIds, SqlBinaryOperatorType.NotIn),
            SqlBinaryOperatorType.Or) { EncloseInParentheses = true };

        // With an empty list only the null-or-mine branch is used, so an empty NOT IN list is
        // never emitted.
        var isClaimable = aliveProcesses.Count == 0 ? whereIsNullOrMine : whereIsNullOrMineOrNotAlive;
        // The subclass's base filter is ANDed with the claim rule.
        return new SqlBinaryOperator(
            GetWhereCondition(),
            isClaimable,
            SqlBinaryOperatorType.And
        );
    }

    public abstract SqlBinaryOperator GetWhereCondition();

    /// <summary>
    /// Produces Id IN (SELECT Id FROM outputTable s WHERE TenantSubdomain = placeholder).
    /// tableAlias qualifies Id for the outer query, and null leaves it unqualified.
    /// </summary>
    public static SqlExpression GetClaimedIdsWhereCondition(Table outputTable,
        SqlSelectItemColumn tenantPlaceholderColumn, string tableAlias = null)
    {
        var column = new SqlColumn("Id", tableAlias);
        var idInfosSubQuery = new SqlSubquery(ScheduleIdInfo.BuildSelectQuery(outputTable, tenantPlaceholderColumn));
        return SqlBinaryOperator.Create(column, idInfosSubQuery, SqlBinaryOperatorType.In);
    }

    public virtual SqlQuery BuildSelectQuery(SqlExpression whereCondition)
    {
        var sqlQuery = _loadSqlBuilder.BuildQueryCodeDom(typeof(ScheduledJobTransfer), whereCondition, null, null);

        if (sqlQuery.From.Table is SqlTable fromTable)
        {
            // Clears the schema so that the table name is rendered unqualified.
            fromTable.TableInfo.Schema = null;
        }

        var xmlDataField = _loadSqlBuilder.GetXmlDataField();
        var selectItems = sqlQuery.Select.SelectItems;
        // Adds the XML data column only when no select item is already named XmlData, which avoids
        // a duplicate column.
        if (xmlDataField != null && !selectItems.Any(item => item is SqlSelectItemColumn column && column.Column?.Name == "XmlData"))
        {
            selectItems.Add(new SqlSelectItemColumn(xmlDataField));
        }

        // Replaces any ordering from the generator so that the earliest-due jobs come first.
        sqlQuery.OrderBy = new SqlOrderBy();
        sqlQuery.OrderBy.AddColumn("NextRunTimer");

        return sqlQuery;
    }

    /// <summary>
    /// Generates a full UPDATE for obj, then strips every SET column except the type's XML data
    /// field and the columns mapped from propertiesToUpdate. Example: for ["P", "Missing"], where P
    /// maps to column C, C and the XML field are kept, and "Missing" is skipped because no such
    /// property exists. When propertiesToUpdate is null or empty, only the XML field, if any, is
    /// set.
    /// </summary>
    public SqlUpdate BuildUpdateQuery(ScheduledJob obj, SqlExpression whereCondition, string[] propertiesToUpdate = null)
    {
        SqlUpdate updateQuery = _loadSqlBuilder.BuildUpdateCodeDom(obj);

        if (updateQuery.Table is SqlTable sqlTable)
        {
            // Rebuilds the target table without a schema, matching the load query.
            updateQuery.Table = new SqlTable(sqlTable.TableInfo) { Schema = null };
        }

        updateQuery.Where.AddExpression(whereCondition);

        propertiesToUpdate ??= Array.Empty<string>();

        var columnsToKeep = new List<string>();

        var objType = obj.GetType();
        // Reads the attribute from the runtime type, so a derived job type uses its own mapping.
        var xmlDataField = objType.GetCustomAttribute<PersistableTableAttribute>()?.XmlDataField;

        if (xmlDataField != null)
        {
            columnsToKeep.Add(xmlDataField);
        }

        foreach (var propertyName in propertiesToUpdate)
        {
            var property = objType.GetProperty(propertyName);
            if (property == null)
            {
                continue;
            }

            var columnName = property.GetCustomAttribute<PersistableColumnAttribute>()?.ColumnName ?? property.Name;
            columnsToKeep.Add(columnName);
        }

        // List.Contains compares names with default string equality, which is case-sensitive.
        updateQuery.ColumnValues.RemoveAll(col =>
        {
            var colName = col.Column.Name;
            return !columnsToKeep.Contains(colName);
        });

        return updateQuery;
    }

    /// <summary>
    /// Emits UPDATE ScheduledTask SET ClaimedProcessId = this service's name WHERE condition. The
    /// READPAST hint makes SQL Server skip rows locked by another transaction instead of waiting
    /// for them.
    /// </summary>
    public SqlUpdate BuildClaimQuery(SqlBinaryOperator whereCondition, SqlSelectItemColumn tenantPlaceHolderColumn, 
        Table outputTable = null)
    {
        var updateQuery = new SqlUpdate("ScheduledTask")
        {
            From = new SqlFrom { Table = new SqlTable("ScheduledTask") }
        };

        updateQuery.From.AddHints("READPAST");

        updateQuery.AddSet("ClaimedProcessId",new SqlConstant(JaldaLinContext.ServiceName, default(DataType)));
        // Aliases are removed because this UPDATE targets the unaliased ScheduledTask table, and
        // the removal changes the caller's condition tree in place.
        RemoveTableAliasesIfPresent(whereCondition);

        updateQuery.Where.AddExpression(whereCondition);

        if (outputTable is null) 
            return updateQuery;

        // For each updated row, OUTPUT writes INSERTED.Id and the tenant placeholder into the temp
        // table that GetClaimedIdsWhereCondition reads.
        updateQuery.Output = new SqlOutput()
        {
            SelectItems = new SqlSelectItemList
            {
                new SqlSelectItemColumn("Id", "INSERTED"),
                tenantPlaceHolderColumn
            },
            Table = new SqlTable(outputTable) { IsTemp = true }
        };

        return updateQuery;
    }

    /// <summary>
    /// Recurses through nested binary operators and clears aliases only on operands that are
    /// SqlColumn. Other expression kinds, such as subqueries or IN lists, are not visited.
    /// </summary>
    public void RemoveTableAliasesIfPresent(SqlBinaryOperator whereCondition)
    {
        if (whereCondition.Left is SqlColumn leftColumn && leftColumn.TableAlias != null)
            leftColumn.TableAlias = null;

        if (whereCondition.Right is SqlColumn rightColumn && rightColumn.TableAlias != null)
            rightColumn.TableAlias = null;

        if (whereCondition.Left is SqlBinaryOperator left)
            RemoveTableAliasesIfPresent(left);

        if (whereCondition.Right is SqlBinaryOperator right)
            RemoveTableAliasesIfPresent(right);
    }

    /// <summary>
    /// Builds ScheduleType = scheduleType AND IsActive = true, then adds the server-affinity filter
    /// through BuildRunOnSameServerCondition.
    /// </summary>
    protected static SqlBinaryOperator BuildIsActiveAndScheduleTypeCondition(string scheduleType, string tableAlias = null)
    {
        var isActiveColumn = new SqlColumn("IsActive", tableAlias);
        var scheduleTypeEqualsCondition = SqlBinaryOperator.Create(
            new SqlColumn("ScheduleType", tableAlias),
             scheduleType,
            SqlBinaryOperatorType.Equal
        );
        var isActiveEqualsTrue = SqlBinaryOperator.Create(
            isActiveColumn,
            true,
            SqlBinaryOperatorType.Equal
        );

       var isScheduleTypeAndIsActive =  new SqlBinaryOperator(
            scheduleTypeEqualsCondition,
            isActiveEqualsTrue,
            SqlBinaryOperatorType.And
        );
        
        return BuildRunOnSameServerCondition(isScheduleTypeAndIsActive, tableAlias);
    }
    
    /// <summary>
    /// Cloud deployments get no server filter. Example: a row with RunAllJobsOnSameServer true and
    /// ServerName 'other' is excluded, while the same row with ServerName null is included.
    /// </summary>
    private static  SqlBinaryOperator BuildRunOnSameServerCondition(SqlBinaryOperator isScheduleTypeAndIsActive, string tableAlias = null)
    {
        if (JaldaLinContext.IsCloudDeployment)
        {
            return isScheduleTypeAndIsActive;
        }
        
        var runAllJobsOnSameServerColumn = new SqlColumn("RunAllJobsOnSameServer", tableAlias);
        var serverNameColumn = new SqlColumn("ServerName", tableAlias);
        var serverName = EndpointBaseUrl.ServerNameWithoutTenant;

        var isScheduleTypeAndIsActiveAndRunOnSameServer = SqlBinaryOperator.Create(
            runAllJobsOnSameServerColumn,
            false,
            SqlBinaryOperatorType.Equal
        );

        var serverNameEqualsTenant = SqlBinaryOperator.Create(
            serverNameColumn,
            serverName,
            SqlBinaryOperatorType.Equal
        );
        var serverNameIsNull = SqlBinaryOperator.Create(
            serverNameColumn,
            new SqlNull(),
            SqlBinaryOperatorType.Is
        );

        var serverNameEqualsTenantOrServerNameIsNull = new SqlBinaryOperator(
            isScheduleTypeAndIsActiveAndRunOnSameServer,
            serverNameIsNull,
            SqlBinaryOperatorType.Or
        );

        // Resulting filter: RunAllJobsOnSameServer is false, or ServerName is null, or ServerName
        // equals this server's name. Parentheses keep the OR together against the AND below.
        var runFilter = new SqlBinaryOperator(serverNameEqualsTenantOrServerNameIsNull, serverNameEqualsTenant,
            SqlBinaryOperatorType.Or) { EncloseInParentheses = true };

        return new SqlBinaryOperator(
            isScheduleTypeAndIsActive,
            runFilter,
            SqlBinaryOperatorType.And
        );
    }
    
    /// <summary>
    /// Prefixes the given filter with NextRunTimer less than the provider's current-UTC function,
    /// so whether a job is due is judged by the database clock.
    /// </summary>
    protected SqlBinaryOperator GetNextRuntimeLessThanExpression(SqlBinaryOperator rightExpression)
    {
        return new SqlBinaryOperator(
            SqlBinaryOperator.Create(
                "NextRunTimer",
                new SqlSnippetExpression(_provider.CurrentUtcDateFunction),
                SqlBinaryOperatorType.LessThan),
            rightExpression,
            SqlBinaryOperatorType.And);
    }
}
