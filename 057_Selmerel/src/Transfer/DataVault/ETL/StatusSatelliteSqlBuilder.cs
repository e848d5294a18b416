using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer.DataVault.ETL;

#region Column Resolvers

/// <summary>
/// Resolves columns, predicates, or literals for insert queries targeting status satellites.
/// </summary>
internal abstract class StatusSatelliteColumnResolver
{
    /// <summary>
    /// Gets the status flag.
    /// </summary>
    protected abstract StatusTrackingSatelliteFlag Status { get; }

    /// <summary>
    /// Gets the existence check subquery.
    /// </summary>
    protected abstract SqlQuery BuildExistsQuery();

    /// <summary>
    /// Gets the staging table layout.
    /// </summary>
    protected DbLayout StagingTableLayout { get; }

    /// <summary>
    /// Gets the status sat elements.
    /// </summary>
    protected IDbMetaElementList StatusSatElements { get; }

    /// <summary>
    /// Gets the status sat fields as an IColumn enumerable.
    /// </summary>
    protected IEnumerable<IColumn> StatusSatFields { get; }

    /// <summary>
    /// Set of resolved columns.
    /// </summary>
    public List<string> ColumnSet { get; } = [];

    /// <summary>
    /// Gets the query builder.
    /// </summary>
    protected StatusSatelliteSqlBuilder QueryBuilder { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="StatusSatelliteColumnResolver"/> class.
    /// </summary>
    protected StatusSatelliteColumnResolver(StatusSatelliteSqlBuilder queryBuilder, DbLayout stagingTableLayout, IDbMetaElementList statusSatElements)
    {
        QueryBuilder = queryBuilder;
        StagingTableLayout = stagingTableLayout;
        StatusSatElements = statusSatElements;
        // Every status satellite element must implement IColumn or enumeration throws.
        StatusSatFields = statusSatElements.Cast<IColumn>();
    }

    /// <summary>
    /// Instantiates the select column for the specified table field.
    /// </summary>
    public IEnumerable<SqlSelectItem> GetSelectColumns()
    {
        foreach (var field in StatusSatFields)
        {
            // ColumnSet is shared between calls, so a column already resolved is not emitted
            // twice.
            if (ColumnSet.Contains(field.Name))
                continue;

            var selectColumn = GetSelectColumn(field);
            if (selectColumn is not null)
                yield return selectColumn;
        }
    }

    /// <summary>
    /// Gets the SELECT column for the specified table field.
    /// </summary>
    protected virtual SqlSelectItem GetSelectColumn(IColumn field)
    {
        SqlExpression generated = field.ScdFieldType switch
        {
            ScdFieldType.LoadedDTS => QueryBuilder.GetCurrentDate(),
            ScdFieldType.StatusFlag => GetStatusValue(),
            _ => null
        };

        // Only load date and status are generated here; the subclasses resolve the remaining
        // columns.
        if (generated is null)
            return null;

        ColumnSet.Add(field.Name);
        return new SqlSelectItemExpression(generated);
    }

    /// <summary>
    /// Gets the WHERE clause.
    /// </summary>
    public virtual SqlWhere BuildWhere()
    {
        var where = new SqlWhere();

        SqlExpression notExists = new SqlExists
        {
            ExistsQuery = BuildExistsQuery(),
            IsNot = true
        };

        where.AddExpression(notExists, SqlBinaryOperatorType.And);
        return where;
    }

    /// <summary>
    /// Gets the character corresponding to the status type.
    /// </summary>
    public SqlConstant GetStatusValue()
    {
        return new SqlConstant(Status.ToString(), DataType.String);
    }

    /// <summary>
    /// Gets the primary key column based on the specified layout.
    /// </summary>
    protected static SqlColumn GetPrimaryKeyColumn(DbLayout layout)
    {
        return new SqlColumn(BusinessVaultWithStagingReuse.GetPrimaryKeyField(layout).Name);
    }

    /// <summary>
    /// Gets a <c>SELECT 1 FROM {table}</c> query.
    /// </summary>
    protected SqlQuery BuildSelectOneFrom(TableInfo table)
    {
        var query = new SqlQuery
        {
            From = { Table = new SqlTableForCte(table) }
        };

        query.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant(1, DataType.Integer)));
        return query;
    }

    /// <summary>
    /// Builds the WHERE for existence checks between the staging and status satellite tables based on primary keys.
    /// </summary>
    protected SqlWhere BuildExistsPrimaryKeyWhere()
    {
        var exists = new SqlWhere();
        var primaryKeyInSatellite = StatusSatelliteSqlBuilder.GetField(StatusSatElements, ScdFieldType.HashSurrogateKey);
        // The staging side is aliased by the staging table name so the correlated subquery binds
        // to the outer staging row.
        var primaryKeyInStagingTable = GetCorrespondingFieldInStagingTable(primaryKeyInSatellite, QueryBuilder.StagingTable.Name);
        var sourcePrimaryKeyInSatellite = new SqlColumn(primaryKeyInSatellite.ColumnName, QueryBuilder.CteTable.Name);
        exists.AddBinaryExpression(sourcePrimaryKeyInSatellite, primaryKeyInStagingTable);
        return exists;
    }

    /// <summary>
    /// Gets the corresponding value of a primary key column in staging.
    /// </summary>
    protected SqlBase GetCorrespondingFieldInStagingTable(DbMetaElement primaryKeyColumnInStatusSat, string tableAlias = null)
    {
        var mappedSameField = QueryBuilder.GetFieldInStagingTable(primaryKeyColumnInStatusSat);

        // A staging column that is already hashed is used directly; otherwise the hash expression
        // is built from the staging fields.
        var nameInStatusSat = StatusSatelliteSqlBuilder.IsFieldHashed(mappedSameField)
            ? new SqlColumn(mappedSameField.Name, tableAlias)
            : QueryBuilder.GetHashedFieldInStagingTable(primaryKeyColumnInStatusSat);

        return nameInStatusSat;
    }
}

/// <summary>
/// Resolves columns, predicates, or literals for insert queries targeting status satellites.
/// </summary>
internal class StatusSatelliteInsertColumnResolver : StatusSatelliteColumnResolver
{
    /// <summary>
    /// Gets the status flag.
    /// </summary>
    protected override StatusTrackingSatelliteFlag Status => StatusTrackingSatelliteFlag.I;

    /// <summary>
    /// Initializes a new instance of the <see cref="StatusSatelliteInsertColumnResolver"/> class.
    /// </summary>
    public StatusSatelliteInsertColumnResolver(StatusSatelliteSqlBuilder queryBuilder, DbLayout stagingTableLayout, IDbMetaElementList statusSatElements)
        : base(queryBuilder, stagingTableLayout, statusSatElements)
    {
    }

    /// <summary>
    /// Gets the SELECT column for the specified table field.
    /// </summary>
    protected override SqlSelectItem GetSelectColumn(IColumn field)
    {
        if (base.GetSelectColumn(field) is { } result)
            return result;

        SqlSelectItem selectColumn = field.ScdFieldType switch
        {
            ScdFieldType.HashSurrogateKey => new SqlSelectItemExpression(
                GetCorrespondingFieldInStagingTable(
                    StatusSatelliteSqlBuilder.GetField(StatusSatElements, ScdFieldType.HashSurrogateKey))),
            _ => new SqlSelectItemColumn(QueryBuilder.GetFieldInStagingTable((IDbMetaElement)field).Name)
        };

        ColumnSet.Add(field.Name);
        return selectColumn;
    }

    /// <summary>
    /// Gets the existence check subquery.
    /// </summary>
    protected override SqlQuery BuildExistsQuery()
    {
        var cteTable = QueryBuilder.CteTable;
        var where = BuildExistsPrimaryKeyWhere();
        // Existing keys whose latest status is D do not block the insert, so a deleted key that
        // reappears is inserted again.
        QueryBuilder.BuildStatusNotDFlag(where);
        var exists = BuildSelectOneFrom(cteTable);
        exists.Where = where;

        return exists;
    }
}

/// <summary>
/// Resolves columns, predicates, or literals for delete queries targeting status satellites.
/// </summary>
internal class StatusSatelliteDeleteColumnResolver : StatusSatelliteColumnResolver
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StatusSatelliteDeleteColumnResolver"/> class.
    /// </summary>
    public StatusSatelliteDeleteColumnResolver(StatusSatelliteSqlBuilder queryBuilder, DbLayout stagingTableLayout, IDbMetaElementList statusSatElements)
        : base(queryBuilder, stagingTableLayout, statusSatElements)
    {
    }

    /// <summary>
    /// Gets the status flag.
    /// </summary>
    protected override StatusTrackingSatelliteFlag Status => StatusTrackingSatelliteFlag.D;

    /// <summary>
    /// Gets the SELECT column for the specified table field.
    /// </summary>
    protected override SqlSelectItem GetSelectColumn(IColumn field)
    {
        if (base.GetSelectColumn(field) is { } result)
            return result;

        SqlSelectItem selectColumn = field.ScdFieldType switch
        {
            ScdFieldType.HashSurrogateKey => new SqlSelectItemExpression(StatusSatelliteSqlBuilder.GetSqlColumn(StatusSatElements, ScdFieldType.HashSurrogateKey)),
            _ => new SqlSelectItemColumn(field.Name)
        };

        ColumnSet.Add(field.Name);
        return selectColumn;
    }

    /// <summary>
    /// Builds the WHERE clause for this status type.
    /// </summary>
    public override SqlWhere BuildWhere()
    {
        var baseResult = base.BuildWhere();
        // Keys already flagged as deleted are excluded so they are not marked deleted a second
        // time.
        QueryBuilder.BuildStatusNotDFlag(baseResult);
        return baseResult;
    }

    /// <summary>
    /// Gets the existence check subquery.
    /// </summary>
    protected override SqlQuery BuildExistsQuery()
    {
        // A delete row is produced only for keys missing from the staging table.
        var exists = BuildSelectOneFrom(QueryBuilder.StagingTable);
        exists.Where = BuildExistsPrimaryKeyWhere();
        return exists;
    }
}

#endregion
