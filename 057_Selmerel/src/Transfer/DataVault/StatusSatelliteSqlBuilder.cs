/*
 * Builds one SQL statement that loads a status-tracking satellite. A first CTE ranks the
 * satellite's existing rows per hash key, and a second CTE keeps only rank 1 as each key's current
 * status. An INSERT then selects distinct rows from the staging table, unioned with distinct rows
 * from that current-status CTE. Column choice and filters for the two unioned selects come from
 * insert and delete column resolvers that receive this builder. Build must add the ranking CTE
 * before the current-status CTE because the second reads from the first's alias.
 */
using System;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataVault.ETL;

namespace Selmerel.Transfer.DataVault;

internal class StatusSatelliteSqlBuilder : BusinessVaultWithStagingReuse
{
    private const string LatestRecordsCteAlias = "latest_load";
    private const string CurrentStatusCteAlias = "current_status";
    private const string RankSelectAlias = "rank";

    private IDbMetaObject StatusSat { get; }

    private TableInfo StatusSatTable => new(StatusSat.TableName, StatusSat.TableSchema);

    /// <summary>
    /// Each access builds a new list; an element that is not an IColumn makes Cast throw
    /// InvalidCastException.
    /// </summary>
    private IEnumerable<IColumn> StatusSatFields => StatusSat.Elements.Cast<IColumn>().ToList();

    /// <summary>
    /// Typed as a CTE so that BuildStatusSelect reads it through SqlTableForCte rather than as a
    /// physical table.
    /// </summary>
    public TableInfo CteTable => new(CurrentStatusCteAlias) { TableType = TableObjectTypes.CommonTableExpression };

    public StatusSatelliteSqlBuilder(DbDataModel dataModel, DvEntityInsertInfo statusSatInfo, DbProviderPushdownInfo pdInfo) :
        base(dataModel, statusSatInfo, pdInfo)
    {
        StatusSat = statusSatInfo.Entity;
    }

    public SqlBase Build()
    {
        var ctes = BuildStagingCte();
        // Added after latest_load, whose alias this select reads from.
        ctes.Expressions.Add(GetCteExpression(BuildLastLoadedStatusSelect(), CurrentStatusCteAlias));
        ctes.Statements.Add(BuildStatusSatInsert());
        return ctes;
    }

    private static SqlQuery BuildLastLoadedStatusSelect()
    {
        var sql = new SqlQuery();
        sql.From.Table = new SqlTableForCte(LatestRecordsCteAlias);
        sql.Select.AddStar();
        // Keeps rows whose rank equals 1, that is the first row per hash key under BuildRank's
        // ordering.
        sql.Where = BuildWhere();

        return sql;

        SqlWhere BuildWhere()
        {
            var where = new SqlWhere();
            where.AddBinaryExpression(RankSelectAlias, new SqlConstant(1, DataType.Integer));
            return where;
        }
    }

    private SqlInsert BuildStatusSatInsert()
    {
        var insert = new SqlInsert(StatusSatTable.Name, StatusSatTable.Schema);

        insert.Query = BuildStatusSatelliteSelect(insert);
        insert.Comment = new SqlComment(string.Format(Localizable.Strings.InsertingIAndDRecordsIntoP0,
            StatusSatTable.Name));

        return insert;
    }

    public static bool IsFieldHashed(IColumn field) => field.ScdFieldType == ScdFieldType.PrimaryKeyHashBinary;

    private bool IsPrimaryKeyInStatusSatelliteHashedInStagingTable()
    {
        var field = GetField(StatusSat.Elements, ScdFieldType.PrimaryKeyHashBinary);
        var stagingField = GetFieldInStagingTable(field);
        return IsFieldHashed(stagingField);
    }

    private SqlQuery BuildStatusSatelliteSelect(SqlInsert insert)
    {
        // Only the staging select receives the insert, so the INSERT's column set comes from the
        // insert resolver, and the delete select must yield matching columns for the UNION.
        var insertSql = BuildStatusSelect(StagingTable,
            new StatusSatelliteInsertColumnResolver(this, StagingTableLayout, StatusSat.Elements), insert);

        var deleteSql = BuildStatusSelect(CteTable,
            new StatusSatelliteDeleteColumnResolver(this, StagingTableLayout, StatusSat.Elements));

        insertSql.Union = new SqlUnion { UnionQuery = deleteSql };

        return insertSql;
    }

    private SqlQuery BuildStatusSelect(TableInfo fromTable, StatusSatelliteColumnResolver resolver,
        SqlInsert insert = null)
    {
        // A CTE source gets SqlTableForCte; any other source becomes a SqlTable, flagged as
        // staging only when its type is StagingTable.
        var sql = new SqlQuery
        {
            From =
            {
                Table = fromTable.TableType != TableObjectTypes.CommonTableExpression
                    ? new SqlTable(fromTable) { IsStaging = fromTable.TableType == TableObjectTypes.StagingTable }
                    : new SqlTableForCte(fromTable)
            }
        };
        BuildDistinct(sql);

        AddColumnsToSelect(resolver.GetSelectColumns(), sql);

        insert?.AddSets(resolver.ColumnSet);

        sql.Where = resolver.BuildWhere();

        return sql;
    }

    private static void BuildDistinct(SqlQuery sql)
    {
        var distinct = new SqlDistinct { IsDistinct = true };
        sql.Select.Distinct = distinct;
    }

    /// <summary>
    /// Appends a condition that the current_status deleted-flag column is not D; GetField throws
    /// when the satellite has no DeletedFlag field.
    /// </summary>
    public void BuildStatusNotDFlag(SqlWhere where)
    {
        where.AddBinaryExpression(GetSqlColumn(StatusSat.Elements, ScdFieldType.DeletedFlag, CurrentStatusCteAlias),
            new SqlConstant(StatusTrackingSatelliteFlag.D, DataType.String),
            SqlBinaryOperatorType.NotEqual);
    }

    private SqlWithCte BuildStagingCte()
    {
        var ctes = new SqlWithCte();
        var query = new SqlQuery(StatusSatTable);

        // Every satellite column is selected plus the rank, so current_status's SELECT * exposes
        // those columns and an extra rank column.
        query.Select.SelectItems.AddRange(BuildColumnsSelect());
        query.Select.SelectItems.Add(new SqlSelectItemExpression(BuildRank(), RankSelectAlias));

        ctes.Expressions.Add(GetCteExpression(query, LatestRecordsCteAlias));

        return ctes;

        IEnumerable<SqlSelectItem> BuildColumnsSelect() => StatusSatFields.Select(col => new SqlSelectItemColumn(col.Name));
    }

    private SqlExpression BuildRank()
    {
        var orderBy = new SqlOrderBy();
        // First throws InvalidOperationException when the satellite lacks a PrimaryKey or
        // PrimaryKeyHashBinary field. E.g. rows (H1, pk 5) and (H1, pk 9) share one partition and
        // get row numbers 1 and 2 by primary-key order, while H2 starts again at 1.
        var pkField = StatusSatFields.First(f => f.ScdFieldType == ScdFieldType.PrimaryKey);
        var hashField = StatusSatFields.First(f => f.ScdFieldType == ScdFieldType.PrimaryKeyHashBinary);
        var partition = new SqlPartitionBy();
        partition.AddColumn(hashField.Name);
        orderBy.AddColumn(pkField.Name, null, true);

        var rank = new SqlWindow { OrderBy = orderBy, PartitionBy = partition, Type = WindowFunctionType.RowNumber };

        return rank;
    }

    public static SqlColumn GetSqlColumn(IDbMetaElementList elements, ScdFieldType type,
        string alias = null)
    {
        return new SqlColumn(GetField(elements, type).ColumnName, alias);
    }

    /// <summary>
    /// Get field from layout by column type
    /// </summary>
    public static DbMetaElement GetField(IDbMetaElementList elements, ScdFieldType type)
    {
        // Never returns null: Cast throws if an element is not a DbMetaElement, and First throws
        // when no element has the type.
        return elements.Cast<DbMetaElement>().First(f => f.ScdFieldType == type);
    }
}
