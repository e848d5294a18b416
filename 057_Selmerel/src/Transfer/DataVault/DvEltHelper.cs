/*
 * Builds the SQL INSERT ... SELECT that loads one data vault entity (a hub, link or satellite)
 * from its staging temp table. The constructor fixes the entity's key columns and declares the
 * temp table layout to an expression interpreter. Build then asks the base class for a sync insert
 * and wraps its query so it can be filtered and projected by column name; for satellites it also
 * adds a left join against the latest existing satellite row. Each inserted column's value comes
 * from GetFieldValue, which maps the column's SCD field type to an interpreter expression and
 * converts it to SQL for the target database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.RulesEngine;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.DataVault;

internal class DvEltHelper : SyncEltHelperBase
{
    private readonly DvEntityInsertInfo DvInfo;
    private readonly DvEntityInsertInfos DvInfos;
    /// <summary>
    /// Resolves expressions against the entity name, whose fields are the temp table columns
    /// declared in the constructor.
    /// </summary>
    private readonly NetInterpreter Interpreter;

    public DvEltHelper(DvEntityInsertInfos infos, DvEntityInsertInfo info)
        : base(
            new DbLayout(info.Entity),
            info.DbInfo,
            info.TableInfo,
            info.TempTableName)
    {
        DvInfo = info ?? throw new ArgumentNullException(nameof(info));

        // Satellites are keyed by their foreign keys, PrimaryKeyFk columns and the record hash, so
        // a changed hash counts as a different key. Hubs and links are keyed by their PrimaryKey
        // columns alone.
        KeyColumns = info.Entity.Elements.Cast<IColumn>()
            .Where(item =>
                DvInfo.Entity.EntityType == DataModelEntityType.DvSatellite
                    ? item.IsForeignKey || item.ScdFieldType == ScdFieldType.PrimaryKeyFk ||
                      item.ScdFieldType == ScdFieldType.SatelliteHash
                    : item.ScdFieldType == ScdFieldType.PrimaryKey)
            .Select(item => item.Name)
            .ToArray();

        Interpreter = new NetInterpreter();
        // Declaring the renamed layout lets an expression that names an entity field resolve to
        // the matching temp table column.
        Interpreter.Declare(DvInfo.Entity.Name, BuildTempTableMeta(DvInfo.TempTableLayout), true);

        DvInfos = infos ?? throw new ArgumentNullException(nameof(infos));
    }

    /// <summary>
    /// Copies each temp table field with its Name replaced by its ColumnName, so the interpreter
    /// sees the physical column names rather than the logical field names.
    /// </summary>
    private static DbLayout BuildTempTableMeta(DbLayout tempTableLayout)
    {
        var tempTableLayoutMeta = new DbLayout();

        var fields = tempTableLayout.Fields.Cast<DbLayoutField>();
        foreach (var field in fields.ToList())
        {
            var fieldForInterpreter = new DbLayoutField(field)
            {
                Name = field.ColumnName
            };

            tempTableLayoutMeta.Fields.Add(fieldForInterpreter);
        }

        return tempTableLayoutMeta;
    }

    public SqlCommandWithDescription Build()
    {
        var entity = DvInfo.Entity;
        // The flag passed to the base builder is true for hubs and links and false for satellites.
        var insert = BuildSyncInsert(null, entity.EntityType != DataModelEntityType.DvSatellite);

        if (insert.Query is SqlQuery query)
        {
            var select = query.Select;

            // Hubs and links select DISTINCT, so repeated keys in the temp table yield one row
            // each; satellites keep every row.
            select.Distinct = new SqlDistinct
            {
                IsDistinct = entity.EntityType is DataModelEntityType.DvHub or DataModelEntityType.DvLink
            };

            // Wrapping the query as a derived table under TempAlias lets the outer SELECT refer to
            // the computed columns by their aliases, which equal the insert column names.
            var outerQuery = new SqlQuery
            {
                From =
                {
                    Table = new SqlDerivedTable(query, TempAlias)
                }
            };

            outerQuery.Select.SelectItems.AddRange(GetSelectForInsert(insert));

            // The filter moves to the outer query so it applies to the wrapped rows, and so the
            // satellite condition added later lands in the same WHERE.
            outerQuery.Where = query.Where;
            query.Where     = null;

            insert.Query = outerQuery;

            if (entity.EntityType == DataModelEntityType.DvSatellite)
            {
                insert.Query = AddLeftJoinForSatellite(outerQuery);
            }
        }

        var sql = DbInfo.GenerateSql(insert);

        return new SqlCommandWithDescription
        {
            Command     = insert,
            CommandText = sql,
            Description = $"Creating records for entity {DvInfo.EntityName}.",
        };
    }

    /// <summary>
    /// Projects each insert column by name, in insert order, so the outer SELECT lines up with the
    /// INSERT column list.
    /// </summary>
    private List<SqlSelectItemColumn> GetSelectForInsert(SqlInsert insert)
    {
        return insert.ColumnValues.Select(insertColumn => new SqlSelectItemColumn(insertColumn.Column.Name)).ToList();
    }

    /// <summary>
    /// Keeps only temp rows with no matching latest satellite row. The left join matches on all key
    /// columns including the record hash, so a null joined hash means the key is new or its
    /// attributes changed since the last load.
    /// </summary>
    private SqlBase AddLeftJoinForSatellite(SqlQuery satelliteQuery)
    {
        var satellite = DvInfo.Entity;

        // Maps key column names back to the satellite's column objects; First throws if a name is
        // missing.
        var keyColumns = KeyColumns
            .Select(columnName => satellite.Elements.Cast<IColumn>().First(item => item.Name == columnName))
            .ToList();

        var recordHashColumn = GetColumnByType(satellite, ScdFieldType.SatelliteHash);
        var loadedDateColumn = GetColumnByType(satellite, ScdFieldType.LoadDateEnd);

        var satellitePartOfJoin = CreateJoin(satellite, keyColumns, loadedDateColumn);

        satelliteQuery.AddJoin(satellitePartOfJoin);

        var whereCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn(GetColumnJoinAlias(recordHashColumn), satellitePartOfJoin.JoinTableAlias),
            Operator = SqlBinaryOperatorType.Is,
            Right = new SqlNull()
        };

        satelliteQuery.Where.AddExpression(whereCondition);

        return satelliteQuery;
    }

    private IColumn GetColumnByType(IDbMetaObject entity, ScdFieldType fieldType)
    {
        return entity.Elements.Cast<IColumn>().First(item => item.ScdFieldType == fieldType);
    }

    private SqlJoinEx CreateJoin(
        IDbMetaObject entity,
        IReadOnlyList<IColumn> keyColumns,
        IColumn loadedDateColumn)
    {
        var derivedTableInfo = new TableInfo(entity.TableName, entity.TableSchema);
        var derivedSqlQuery  = new SqlQuery(derivedTableInfo);

        var derivedTable = new SqlDerivedTable
        {
            Sql   = derivedSqlQuery,
            Alias = "DerivedTable"
        };

        // Throws when none of the key columns has the PrimaryKey field type.
        var hubHashKey = keyColumns.FirstOrDefault(c => c.ScdFieldType == ScdFieldType.PrimaryKey) ??
                         throw new Exception("Hub hash key not found.");

        // Numbers the satellite rows per key, newest load date first, so RowNum 1 marks the latest
        // row.
        var rowNumber = CreateRowNumber(loadedDateColumn, keyColumns);

        var hubSelectAliasesByName = keyColumns.ToDictionary(c => c, GetColumnJoinAlias);

        foreach (var keyColumn in keyColumns)
        {
            derivedSqlQuery.AddSelectColumn(new SqlSelectItemColumn(keyColumn.Name));
        }

        derivedSqlQuery.AddSelectColumn(rowNumber, "RowNum");

        // The wrapping query keeps only RowNum 1 and renames each key column with the
        // FromSatellite suffix so it cannot clash with the temp columns.
        var joinQuery = new SqlQuery { From = new SqlFrom(derivedTable) };
        joinQuery = CreateJoinQuery(joinQuery, keyColumns);

        var join = new SqlJoinEx
        {
            JoinQuery = new SqlDerivedTable
            {
                Sql   = joinQuery,
                Alias = "M"
            },
            JoinType = SqlJoinType.LeftOuter
        };

        // Each join key compares the latest row's aliased column with the same-named column under
        // the temp alias.
        foreach (var keyColumn in keyColumns)
        {
            var columnNameFromSatellite = hubSelectAliasesByName[keyColumn];

            join.JoinKeys.Add(new SqlJoinKey
            {
                Left = new SqlColumn(columnNameFromSatellite, join.JoinTableAlias),
                Right = new SqlColumn(keyColumn.Name, TempAlias),
            });
        }

        return join;
    }

    /// <summary>
    /// For example, a column "CustomerHash" is exposed from the join as
    /// "CustomerHashFromSatellite".
    /// </summary>
    private static string GetColumnJoinAlias(IColumn column)
    {
        return $"{column.Name}FromSatellite";
    }

    /// <summary>
    /// Partitions by every key column except the record hash, so all versions of one key share a
    /// partition whatever their hash, and orders by the LoadDateEnd column descending.
    /// </summary>
    private SqlWindow CreateRowNumber(IColumn loadedDateColumn, IReadOnlyList<IColumn> keyColumns)
    {
        var orderByForWindow = new SqlOrderBy();
        orderByForWindow.AddColumn(loadedDateColumn.Name, desc: true);

        var partitionByForWindow = new SqlPartitionBy();

        foreach (var column in keyColumns)
        {
            if (column.ScdFieldType != ScdFieldType.SatelliteHash)
            {
                partitionByForWindow.AddColumn(column.Name);
            }
        }

        var rowNumber = new SqlWindow
        {
            OrderBy     = orderByForWindow,
            PartitionBy = partitionByForWindow,
            Type        = WindowFunctionType.RowNumber,
        };

        return rowNumber;
    }

    private SqlQuery CreateJoinQuery(SqlQuery joinQuery, IEnumerable<IColumn> keyColumns)
    {
        foreach (var column in keyColumns)
        {
            var alias = GetColumnJoinAlias(column);

            joinQuery.AddSelectColumn(new SqlSelectItemColumn(column.Name)
            {
                Alias = alias,
            });
        }


        // Where RowNum = 1
        var rowNumFilter = new SqlBinaryOperator
        {
            Left     = new SqlColumn("RowNum"),
            Operator = SqlBinaryOperatorType.Equal,
            Right    = new SqlConstant(1, DataType.Integer),
        };

        joinQuery.Where.AddExpression(rowNumFilter);

        return joinQuery;
    }

    /// <summary>
    /// Returns null when the column has no value expression. Otherwise the interpreter expression
    /// is converted to SQL and aliased with the column name, which the outer select later refers
    /// to.
    /// </summary>
    protected override SqlSelectItem GetFieldValue(DbLayoutField element)
    {
        var expression = GetFieldValueExpression(element);

        if (expression is null)
        {
            return null;
        }

        var sqlExpressionSelect = new SqlSelectItemExpression
        {
            Expression = ToSqlExpression(expression),
            Alias      = element.ColumnName,
        };

        return sqlExpressionSelect;
    }

    public AeExpression GetFieldValueExpression(DbLayoutField element)
    {
        // Every load date field gets the current time from the interpreter's Now function; any
        // field type not listed is read from the temp table.
        return element.ScdFieldType switch
        {
            ScdFieldType.LoadDataSource      => GetLoadSourceColumn(),
            ScdFieldType.LoadDateEnd     => GetCurrentDate(),
            ScdFieldType.LoadDateStart   => GetCurrentDate(),
            ScdFieldType.LoadDateCreated => GetCurrentDate(),
            ScdFieldType.BusinessKey     => GetBusinessKey(element),
            ScdFieldType.PrimaryKey      => BuildPrimaryKey(DvInfo),
            ScdFieldType.SatelliteHash      => BuildSatelliteHash(),
            _                            => GetTempTableColumn(element),
        };
    }

    private AeExpression GetBusinessKey(DbLayoutField element)
    {
        // Matches a business key by either its related SCD field name or its own name; First
        // throws when none matches.
        var businessKey = DvInfo.BusinessKeys.First(f => element.ColumnName == f.RelatedScdFieldName || element.ColumnName == f.Name);

        return new AeIdentifier(businessKey.Name);
    }

    private static AeExpression GetCurrentDate()
    {
        return new AeFunction("Now");
    }

    private AeExpression BuildSatelliteHash()
    {
        // Hashes every non-foreign-key column except the load date, load source and hash columns
        // themselves, so only descriptive content changes the hash.
        var columns = DvInfo.Entity.Elements.Cast<IColumn>().Where(item =>
            item is { IsForeignKey: false, ScdFieldType: not ScdFieldType.LoadDateEnd and not ScdFieldType.LoadDataSource and not ScdFieldType.SatelliteHash });

        var md5HashColumns = DvEntityInsertInfo.BuildExpression(columns, null);

        return DvEntityInsertInfo.ToMd5(md5HashColumns);
    }

    /// <summary>
    /// For satellites, extends the base existence check so it compares only against the most recent
    /// satellite row for the same key; other entity types use the base check unchanged.
    /// </summary>
    protected override SqlExists BuildExistsForSyncInsert()
    {
        var syncExists = base.BuildExistsForSyncInsert();

        var entity = DvInfo.Entity;

        if (entity.EntityType != DataModelEntityType.DvSatellite)
        {
            return syncExists;
        }

        var existsQuery = syncExists.ExistsQuery;
        var where       = existsQuery.Where;

        var loadedDateColumn = GetColumnByType(DvInfo.Entity, ScdFieldType.LoadDateEnd);

        // Requires the M2 row's load date to equal the maximum load date returned by the
        // correlated subquery.
        var condition = new SqlBinaryOperator
        {
            Left = new SqlColumn
            {
                Name = loadedDateColumn.Name,
                TableAlias = "M2"
            },
            Operator = SqlBinaryOperatorType.Equal,
            Right = CreateSatelliteSelect(DvInfo.Entity)
        };

        where.AddExpression(condition);

        return syncExists;
    }

    private SqlSubquery CreateSatelliteSelect(IDbMetaObject satellite)
    {
        var tableInfo = new TableInfo(satellite.TableName, satellite.TableSchema);
        var select    = new SqlQuery(tableInfo, "M3");

        select.AddSelectColumn(CreateMaxLdts(satellite));

        select.Where = BuildSatelliteWhere(satellite);

        var selectAsNet = new SqlSubquery(select);

        return selectAsNet;
    }

    /// <summary>
    /// Correlates the M3 satellite table with the temp rows on each primary key column other than
    /// the load date, load source and hash columns.
    /// </summary>
    private SqlWhere BuildSatelliteWhere(IDbMetaObject satellite)
    {
        var keyColumns = satellite.Elements.Cast<IColumn>().Where(item => item is
            {
                IsPrimaryKey: true,
                ScdFieldType: not ScdFieldType.LoadDateEnd and not ScdFieldType.LoadDataSource and not ScdFieldType.SatelliteHash
            });

        var satelliteWhere = new SqlWhere();

        foreach (var column in keyColumns)
        {
            var condition = new SqlBinaryOperator
            {
                Left = new SqlColumn
                {
                    Name = column.Name,
                    TableAlias = "M3"
                },
                Operator = SqlBinaryOperatorType.Equal,
                Right = new SqlColumn
                {
                    Name = column.Name,
                    TableAlias = TempAlias
                }
            };

            satelliteWhere.AddExpression(condition);
        }

        return satelliteWhere;
    }

    private SqlSelectItem CreateMaxLdts(IDbMetaObject satellite)
    {
        string alias = "M3";

        // First throws if the satellite has no LoadDateEnd column.
        var maxColumn = satellite.Elements.Cast<IColumn>().First(item => item.ScdFieldType == ScdFieldType.LoadDateEnd);

        var column = new SqlColumn()
        {
            Name = maxColumn.Name,
            TableAlias = alias,
        };

        var max = new SqlSelectItemExpression()
        {
            Expression = new SqlFunction("MAX", new SqlExpression[] { column })
        };

        return max;
    }

    /// <summary>
    /// Foreign keys are built from the related entities through DvInfos. Other fields are looked up
    /// by name in the temp table layout, and the method returns null when the field is absent.
    /// </summary>
    protected AeExpression GetTempTableColumn(DbLayoutField field)
    {
        if (field.IsForeignKey)
        {
            var fkRow = DvInfos.BuildForeignKeyExpression(DvInfo.EntityName, field.Name);

            return fkRow;
        }

        if (!DbLayout.Fields.TryGet(field.Name, out BaseField tempField))
        {
            return null;
        }

        return new AeIdentifier(((DbLayoutField)tempField).ColumnName);
    }

    private AeExpression GetLoadSourceColumn()
    {
        // Returns null when the temp table has no load source column, which makes GetFieldValue
        // return null for that field.
        var loadSourceColumn = DvInfo.TempTableLayout.DbFields
            .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.LoadDataSource);

        if (loadSourceColumn is null)
        {            
            return null;            
        }
        
        return new AeIdentifier(loadSourceColumn.ColumnName);
    }

    private AeExpression BuildPrimaryKey(DvEntityInsertInfo info)
    {
        // Uses the first raw vault relationship, or null when the entity has none.
        var relationshipForPk = info.RawVaultRelationships.FirstOrDefault();
        
        return DvInfos.BuildPrimaryKeyExpression(info.EntityName, relationshipForPk);
    }

    /// <summary>
    /// Type-checks the expression through the interpreter, whose declarations make entity fields
    /// resolve to temp columns, then converts the tree to SQL for DbInfo.
    /// </summary>
    protected SqlExpression ToSqlExpression(AeExpression toMd5Hash)
    {
        var interpretedExp = Interpreter.BuildAndTypeCheckExpressionTree(toMd5Hash.Expression);

        var converter = new ExpressionToSqlConverter(DbInfo, false);
        var sql       = converter.Build(interpretedExp);

        return sql;
    }
}
