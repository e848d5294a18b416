/*
 * Generates the SQL batch that loads an effectivity satellite from a staging table through a
 * scratch table. The steps run in a fixed order. First, staging keys and hashed driver keys with
 * no matching active satellite row are copied into the scratch table. Next, active satellite rows
 * whose driver keys appear in the scratch table but whose primary key is gone from staging are
 * closed. Then each scratch row is inserted as a new active row. Finally, the scratch table is
 * dropped.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.RulesEngine;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault;

internal class EffectivitySatelliteSqlBuilder : BusinessVaultWithStagingReuse
{
    /// <summary>
    /// The literal "T" written in the queries below must stay equal to this alias, or columns read
    /// through the alias no longer resolve to the scratch table.
    /// </summary>
    private const string TempTableAlias = "T";

    private IDbMetaObject EfSat { get; }
    private DbLayout EfSatLayout { get; }
    private TableInfo EfSatTempTable { get; }
    private DbLayout EfSatTempTableLayout { get; }

    /// <summary>
    /// Deferred query over the satellite's elements, so it is re-evaluated each time it is
    /// enumerated.
    /// </summary>
    private IEnumerable<IDbMetaElement> DriverKeys { get; }
    private string EfSatTempTableSuffix { get; }

    public EffectivitySatelliteSqlBuilder(DbDataModel dataModel,
        DvEntityInsertInfo efSatInfo,
        DbProviderPushdownInfo pdInfo) :
        base(dataModel, efSatInfo, pdInfo)
    {
        EntityInfo = efSatInfo;
        EfSat = efSatInfo.Entity;
        EfSatLayout = new DbLayout(EfSat);
        // Example: with TempTableName "TMP_" and TableName "EFS", the scratch table is named
        // "TMP_EFS_EfSat".
        EfSatTempTableSuffix = EfSat.TableName + "_EfSat";
        EfSatTempTable = new TableInfo(EntityInfo.TempTableName + EfSatTempTableSuffix, EntityInfo.TempTableSchema);
        EfSatTempTableLayout = CreateTempTableLayout();
        DriverKeys = EfSat.Elements.Cast<DbMetaElement>()
            .Where(column => column.ScdFieldType == ScdFieldType.EfSatDriverKey);
    }


    /// <summary>
    /// The order is required. The update and the final insert both read the scratch table, so it
    /// must be created and filled first. The scratch fill compares against active satellite rows,
    /// so it runs before any new rows are added. The drop comes last.
    /// </summary>
    public IEnumerable<SqlCommandWithDescription> Build()
    {
        var createTempTable = new SqlCreateTable(EfSatTempTableLayout.CreateTable(EfSatTempTable));
        var insertIntoTempTable = BuildInsertIntoTempTable();
        var expireActive = BuildUpdateEfSat();
        var insertIntoEfSat = BuildInsertIntoEfSat();
        var dropTempTable = BuildDropTempTable();

        return new[]
        {
            new SqlCommandWithDescription(createTempTable,Strings.CreateTempTableForEffectivitySatellite),
            new SqlCommandWithDescription(insertIntoTempTable,Strings.InsertIntoEffectivitySatelliteTempTable),
            new SqlCommandWithDescription(expireActive,Strings.ExpiringActiveRecords),
            new SqlCommandWithDescription(insertIntoEfSat,Strings.InsertIntoEffectivitySatellite),
            new SqlCommandWithDescription(dropTempTable,Strings.DropEffectivitySatelliteTempTable),
        };
    }

    private SqlBase BuildDropTempTable()
    {
        var dropTempTable = new SqlDropTable(EfSatTempTable);
        return dropTempTable;
    }

    /// <summary>
    /// Inserts every satellite column, reading the scratch table left-joined to staging on the
    /// primary key, so columns missing from the scratch table can still be computed from staging.
    /// </summary>
    private SqlInsert BuildInsertIntoEfSat()
    {
        var insert = new SqlInsert(EfSat.TableName, EfSat.TableSchema);
        insert.AddSets(EfSat.Elements.Cast<IColumn>().Select(column => column.Name));

        IEnumerable<SqlSelectItem> BuildSelect()
        {
            var selectItems = new List<SqlSelectItem>();
            foreach (var column in EfSat.Elements.Cast<DbMetaElement>())
            {
                switch (column.ScdFieldType)
                {
                    // New rows start active and open-ended, and are stamped with the current date
                    // as both effective date and snapshot time.
                    case ScdFieldType.IsActive:
                        selectItems.Add(new SqlSelectItemExpression(new SqlConstant(1), null));
                        break;
                    case ScdFieldType.ExpirationDate:
                        selectItems.Add(new SqlSelectItemExpression(new SqlNull(), null));
                        break;
                    case ScdFieldType.EffectiveDate:
                        selectItems.Add(new SqlSelectItemExpression(GetCurrentDate(), null));
                        break;
                    case ScdFieldType.EfSatSnapshotTimestamp:
                        selectItems.Add(new SqlSelectItemExpression(GetCurrentDate(), null));
                        break;
                    default:
                        // Hash fields kept in the scratch table are read from it by name. Any
                        // other column yields null here and is instead computed as a hashed
                        // staging expression under the staging alias.
                        var columnInTempTable = GetSqlColumn(EfSatTempTableLayout, column, TempTableAlias);
                        var fieldExpression = columnInTempTable is not null
                            ? (SqlSelectItem) new SqlSelectItemColumn(columnInTempTable, null)!
                            : new SqlSelectItemExpression(
                                GetHashedFieldInStagingTable(column), false, StagingTableAlias
                            );
                        selectItems.Add(fieldExpression);
                        break;
                }
            }

            return selectItems;
        }


        SqlJoinBase BuildStagingTableJoin()
        {
            var primaryKeyField = GetPrimaryKeyField(EfSatLayout);
            var joinStaging = new SqlJoinSimple
            {
                Table = new SqlTable(EfSatTempTable, "T"),
                JoinTable = new SqlTable(StagingTable, StagingTableAlias),
                JoinType = SqlJoinType.LeftOuter
            };

            joinStaging.AddKey(primaryKeyField.Name, GetStagingPrimaryKeyColumn().Name);
            return joinStaging;
        }

        var selectTemp = new SqlQuery(EfSatTempTable, "T");
        selectTemp.Select.SelectItems.AddRange(BuildSelect());
        selectTemp.AddJoin(BuildStagingTableJoin());
        insert.Query = selectTemp;
        return insert;
    }

    /// <summary>
    /// Closes current rows by setting the expiration to the current date and the active flag to 0.
    /// A row qualifies only when both conditions added below hold.
    /// </summary>
    private SqlUpdate BuildUpdateEfSat()
    {
        IEnumerable<SqlColumnValue> BuildUpdateColumnValues()
        {
            // Single throws unless the satellite has exactly one expiration-date element and
            // exactly one is-active element.
            var endColumn = EfSat.Elements.Cast<DbMetaElement>()
                .Single(column => column.ScdFieldType == ScdFieldType.ExpirationDate);

            var activeColumn = EfSat.Elements.Cast<DbMetaElement>()
                .Single(column => column.ScdFieldType == ScdFieldType.IsActive);

            var column1 = new SqlColumnValue(endColumn.ColumnName, GetCurrentDate());
            var column2 = new SqlColumnValue(activeColumn.ColumnName, value: new SqlConstant(0));

            return new[]
            {
                column1,
                column2
            };
        }

        // True when some scratch row has equal driver keys and the satellite row is still open and
        // active. The end-date and active columns carry no alias, so they refer to the satellite
        // row, which the scratch layout does not keep.
        SqlExpression BuildExists()
        {
            var existsQuery = new SqlExists();
            var tableInTempAlias = new SqlQuery(EfSatTempTable, "T");
            tableInTempAlias.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant(1), null));
            tableInTempAlias.Where = BuildInnerWhere();

            existsQuery.ExistsQuery = tableInTempAlias;
            return existsQuery;
        }

        // True when staging holds no row whose primary key equals the satellite row's key, so rows
        // whose key is still delivered stay open.
        SqlExpression BuildNotExists()
        {
            var existsQuery = new SqlExists {IsNot = true};
            
            var tableInTempAlias = new SqlQuery(StagingTable, StagingTableAlias);
            tableInTempAlias.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant(1), null));

            var primaryKeyField = GetPrimaryKeyField(EfSatLayout);
            tableInTempAlias.Where.AddBinaryExpression(primaryKeyField.Name, GetStagingPrimaryKeyColumn(),
                SqlBinaryOperatorType.Equal, leftColumnAlias: EfSat.TableName);

            existsQuery.ExistsQuery = tableInTempAlias;

            return existsQuery;
        }

        SqlWhere BuildInnerWhere()
        {
            var where = new SqlWhere();

            // Driver keys are compared by column name between the scratch alias and the satellite
            // table name used as the outer alias.
            DriverKeys.ForEach(key => where.AddBinaryExpression(new SqlColumn(key.ColumnName, "T"),
                new SqlColumn(key.ColumnName, EfSat.TableName),
                SqlBinaryOperatorType.Equal));

            where.AddBinaryExpression(
                GetEndDateColumn(EfSatLayout).Name, new SqlNull(), SqlBinaryOperatorType.Is);
            where.AddBinaryExpression(GetIsActiveColumn(EfSatLayout).Name, new SqlConstant(1), SqlBinaryOperatorType.Equal);


            return where;
        }

        var update = new SqlUpdate(EfSat.TableName, schema: EfSat.TableSchema);
        update.ColumnValues.AddRange(BuildUpdateColumnValues());
        update.Where.AddExpression(BuildExists(), SqlBinaryOperatorType.And);
        update.Where.AddExpression(BuildNotExists(), SqlBinaryOperatorType.And);

        return update;
    }

    /// <summary>
    /// Selects the staging primary key followed by the hashed driver keys, in that order, and keeps
    /// only staging rows that the NOT EXISTS check does not match.
    /// </summary>
    private SqlInsert BuildInsertIntoTempTable()
    {
        var insertIntoTempTable = new SqlInsert(EfSatTempTable.Name, EfSatTempTable.Schema);

        var tempTableQuery = new SqlQuery(StagingTable, StagingTableAlias);
        // Materialized once so both local functions enumerate the same element list.
        var driverKeys = DriverKeys.ToList();
        tempTableQuery.Select.SelectItems.Add(new SqlSelectItemColumn(GetStagingPrimaryKeyColumn()));
        tempTableQuery.Select.SelectItems.AddRange(BuildSelect());
        tempTableQuery.Where.AddExpression(BuildExists2(), SqlBinaryOperatorType.And);

        insertIntoTempTable.Query = tempTableQuery;

        return insertIntoTempTable;


        // Matches when the satellite already has an active row with this staging row's primary key
        // and the same hashed driver-key values. Such staging rows are left out, so unchanged
        // relationships are not inserted again.
        SqlExpression BuildExists2()
        {
            var existsQuery = new SqlExists {IsNot = true};

            var tableInEffectivity = new TableInfo(EfSat.TableName, EfSat.TableSchema);
            var tableInEffectivityAlias = new SqlQuery(tableInEffectivity);

            var digitOne = new SqlSelectItemExpression(new SqlConstant(1), null);
            tableInEffectivityAlias.Select.SelectItems.Add(digitOne);

            tableInEffectivityAlias.Where = BuildInnerWhere();

            existsQuery.ExistsQuery = tableInEffectivityAlias;
            return existsQuery;
        }

        SqlWhere BuildInnerWhere()
        {
            var where = new SqlWhere();
            // The key field is taken from the scratch layout. It shares its name with the
            // satellite's key, because the scratch layout is derived from the satellite layout.
            var primaryKeyField = GetPrimaryKeyField(EfSatTempTableLayout);

            where.AddBinaryExpression(primaryKeyField.Name, GetStagingPrimaryKeyColumn(),
                SqlBinaryOperatorType.Equal,"");

            // Each unaliased satellite driver-key column is compared with the same hash expression
            // that fills the scratch table, so stored and incoming values are computed
            // identically.
            driverKeys.ForEach(key => where.AddBinaryExpression(new SqlColumn(key.Name), GetHashedFieldInStagingTable(key)));

            where.AddBinaryExpression(GetIsActiveColumn(EfSatLayout).Name,new SqlConstant(1),
            SqlBinaryOperatorType.Equal,"");

            return where;
        }

        IEnumerable<SqlSelectItem> BuildSelect()
        {
            var selectItemDriverKeys =
                driverKeys.Select(key => new SqlSelectItemExpression(GetHashedFieldInStagingTable(key), false));

            return selectItemDriverKeys;
        }
    }

    /// <summary>
    /// Starts from the full satellite layout and drops every DbLayoutField that is not a hash
    /// field. The scratch table therefore holds only hash columns, and other values must come from
    /// staging later.
    /// </summary>
    private DbLayout CreateTempTableLayout()
    {
        var tempTableLayout = new DbLayout(EfSat);
        tempTableLayout.Fields.RemoveAll(f => f is DbLayoutField dlf && !IsHashField(dlf));
        tempTableLayout.DbInfo = EntityInfo.DbInfo;
        return tempTableLayout;
    }
    private static SqlColumn GetIsActiveColumn(DbLayout layout)
    {
        return GetSqlColumn(layout,ScdFieldType.IsActive);
    }

    private static SqlColumn GetEndDateColumn(DbLayout layout)
    {
        return GetSqlColumn(layout, ScdFieldType.ExpirationDate);
    }

    /// <summary>
    /// First throws when the layout has no field of the requested type, so the satellite layout
    /// must define an is-active column and an expiration-date column.
    /// </summary>
    private static SqlColumn GetSqlColumn(DbLayout layout, ScdFieldType type)
    {
        return new SqlColumn(
            layout.DbFields.First(col => col.ScdFieldType == type).ColumnName
            );
    }

    /// <summary>
    /// Matches by column name and returns null when the layout lacks the column, which lets callers
    /// fall back to another source. The alias defaults to the layout's table name.
    /// </summary>
    private static SqlColumn? GetSqlColumn(DbLayout layout, IColumn column, string? alias = null)
    {
        var dbLayoutField = layout.DbFields.FirstOrDefault(col => col.ColumnName == column.Name);
        if (dbLayoutField is null)
        {
            return null;
        }

        return new SqlColumn(dbLayoutField.ColumnName, alias ?? layout.TableName);
    }


    /// <summary>
    /// Compiles rule expressions against a DatabaseInfo built from the entity's settings but with
    /// its table set to the staging table, so hashed fields are evaluated over staging columns.
    /// </summary>
    protected override SqlExpression ToSqlExpression(AeExpression expr)
    {
        var dbInfo = new DatabaseInfo(EntityInfo.DbInfo)
        {
            TableInfo = StagingTable
        };

        return ToSqlExpression(expr, dbInfo);
    }
}
