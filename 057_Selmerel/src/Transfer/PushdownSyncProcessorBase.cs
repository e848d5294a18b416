/*
 * Builds SQL command trees (insert, update, delete, merge, temporary table and index) that let a
 * sync-style destination step run inside the database instead of row by row. Each builder wraps
 * the source step's current query from SourcePdInfo as a derived table aliased TempAlias and pairs
 * it with the destination table aliased MainAlias. The matching keys in MatchingKeys become the
 * join, WHERE or MERGE conditions that link the two. Destination values come from GetSourceValue,
 * which resolves a field through the mapping document to either an inlined expression or a source
 * column. Delete and update builders branch on the SQL provider to choose a dialect-specific
 * statement shape. MatchingKeys is never set here, so a subclass must assign it before any
 * key-based builder runs, because a foreach over a null array throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer;

/// <summary>
/// Shared base for pushdown processors that synchronise a destination table with source rows using
/// matching keys.
/// </summary>
internal abstract class PushdownSyncProcessorBase : PushdownProcessorDbDestBase
{
    /// <summary>
    /// Optional path segment placed between MainAlias and the field name when mapping keys are
    /// composed. For example, MainAlias "Dest", InboundNode "Rows" and field "Id" give
    /// "Dest.Rows.Id", while a null InboundNode gives "Dest.Id".
    /// </summary>
    protected string InboundNode;

    protected PushdownSyncProcessorBase(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
    {
        // Replaces the source inherited from the base constructor with the one
        // context.PushdownSource returns for it.
        PrecedingSource = context.PushdownSource(PrecedingSource);
    }

    /// <summary>
    /// Alias of the destination table in the generated SQL, and also the prefix of mapping keys.
    /// </summary>
    public string MainAlias => ChainItem.Action.Name;

    /// <summary>
    /// Alias of the derived table that wraps the source query.
    /// </summary>
    public string TempAlias => SourcePdInfo.SourceItemName;

    protected string[] MatchingKeys { get; set; }

    /// <summary>
    /// Refuses pushdown when the base refuses. Otherwise it allows pushdown unless the action is a
    /// database write strategy with an output port. In that case it records a message and returns
    /// false.
    /// </summary>
    public override bool CanPushdown
    {
        get
        {
            if (!base.CanPushdown)
            {
                return false;
            }

            if (ChainItem.Action.ItemData is not DataflowItemDataWriteStrategyDb eventDestination)
            {
                return true;
            }

            if (eventDestination.OutputPortType == WritePortType.NoOutput)
            {
                return true;
            }

            Messages.Add(Selmerel.Localization.Localizable.Messages.OnlyDiffProcessorSCDTransformationsWithNoOutputOptionCanBePushedDown.Text);
            return false;
        }
    }

    /// <summary>
    /// Keys the result by destination field name and includes only mapped fields. ToDictionary
    /// throws if two DbFields share a name.
    /// </summary>
    protected Dictionary<string, SqlExpression> GetTargetToSourceMap()
    {
        return Layout.DbFields.Where(IsDestMapped)
            .Select(destField => new KeyValuePair<string, SqlExpression>(destField.Name, GetSourceValue(destField)))
            .ToDictionary(item => item.Key, item => item.Value);
    }

    /// <summary>
    /// A field counts as mapped when the mapping document has an entry for the composed key
    /// "MainAlias.[InboundNode.]FieldName". GetSourceValue builds the same key, so the two stay
    /// consistent.
    /// </summary>
    protected bool IsDestMapped(DbLayoutField destField)
    {
        string inboundNode = InboundNode == null ? string.Empty : InboundNode + ".";
        var sourceField = MainAlias + "." + inboundNode + destField.Name;

        return Document.Maps[sourceField] != null;
    }

    /// <summary>
    /// Unmapped fields are skipped entirely, so the INSERT lists only columns that have a source
    /// value.
    /// </summary>
    protected void AddInsertColumn(SqlInsert insert, DbLayoutField field)
    {
        if (!IsDestMapped(field))
        {
            return;
        }

        var cv = new SqlColumnValue
        {
            Column = new SqlColumn { Name = field.ColumnName, TableAlias = MainAlias },
            Value = GetSourceValue(field)
        };
        insert.ColumnValues.Add(cv);
    }

    /// <summary>
    /// Returns null for unmapped fields and for matching keys, so an update never rewrites the
    /// columns it matches on. GetColumnValues drops these nulls.
    /// </summary>
    protected SqlColumnValue BuildUpdateColumn(DbLayoutField field)
    {
        if (!IsDestMapped(field))
        {
            return null;
        }

        if (MatchingKeys.Contains(field.Name))
        {
            return null;
        }

        var cv = new SqlColumnValue
        {
            Column = new SqlColumn { Name = field.ColumnName, TableAlias = MainAlias },
            Value = GetSourceValue(field)
        };
        return cv;
    }

    /// <summary>
    /// Oracle and SAP HANA get their own shapes. Other providers use DELETE ... USING when the
    /// provider supports it, and a joined delete otherwise.
    /// </summary>
    protected SqlDelete BuildDelete(TableInfo destTableInfo)
    {
        if (Provider.SqlProvider == DataProviderType.Oracle)
        {
            return BuildDeleteOracle(destTableInfo);
        }

        if (Provider.SqlProvider == DataProviderType.SapHana)
        {
            return BuildDeleteSapHana(destTableInfo);
        }

        return Provider.PushdownInfo.UseUsingForDeletes
            ? BuildDeleteWithUsing(destTableInfo)
            : BuildDeleteWithJoin(destTableInfo);
    }

    /// <summary>
    /// Produces DELETE FROM dest WHERE ROWID IN (SELECT MM.ROWID FROM dest MM JOIN source ON keys),
    /// so the rows to delete are picked inside a subquery.
    /// </summary>
    private SqlDelete BuildDeleteOracle(TableInfo destTableInfo)
    {
        var delete = BuildDeleteSkeleton(destTableInfo);
        // The alias is cleared on the delete itself, while the subquery refers to the destination
        // table under the alias MM.
        delete.Alias = null;

        var joinTable = new SqlQuery
        {
            From = new SqlFrom
            {
                Table = new SqlTable(destTableInfo)
                {
                    Alias = "MM"
                }
            }
        };
        joinTable.Select.AddColumn("ROWID", "MM");

        var equalsExp = new SqlBinaryOperator(new SqlColumn("ROWID", MainAlias, null), new SqlSubquery(joinTable),
            SqlBinaryOperatorType.In);

        delete.Where.AddExpression(equalsExp, SqlBinaryOperatorType.And);

        var sourceQuery = SourcePdInfo.CurrentQuery;

        var sourceTable = new SqlDerivedTable(sourceQuery, TempAlias);
        var innerJoin = new SqlJoinEx
        {
            JoinQuery = sourceTable
        };

        // Join keys compare MM columns with source columns under TempAlias.
        innerJoin.JoinKeys.AddRange(GetJoinKeys("MM", TempAlias));
        joinTable.AddJoin(innerJoin);

        return delete;
    }

    /// <summary>
    /// Produces DELETE ... WHERE EXISTS (SELECT 'x' FROM table T WHERE keys match). The table comes
    /// from DbInfo and is aliased TempAlias.
    /// </summary>
    private SqlDelete BuildDeleteSapHana(TableInfo destTableInfo)
    {
        var delete = BuildDeleteSkeleton(destTableInfo);

        var exists = new SqlQuery
        {
            From =
            {
                Table = new SqlTable
                {
                    Database = DbInfo.Database,
                    Name = DbInfo.TableInfo.Name,
                    Schema = DbInfo.TableInfo.Schema,
                    Alias = TempAlias,
                }
            }
        };

        exists.Select.AddConstantColumn("x");
        // Uses the SAP HANA key expression, which compares columns of the same name on both sides.
        AddJoinKeysForWhereClause(exists.Where);

        var existsExpression = new SqlExists
        {
            IsNot = false,
            ExistsQuery = exists
        };

        delete.Where.AddExpression(existsExpression, SqlBinaryOperatorType.And);

        return delete;
    }

    protected void AddJoinKeysForWhereClause(SqlWhere @where)
    {
        @where.AddExpression(GetJoinKeysAsExpressionForSapHana(), SqlBinaryOperatorType.And);
    }

    /// <summary>
    /// Chains one equality per matching key, nested to the left. Keys [A, B] give (M.A = T.A) AND
    /// (M.B = T.B). An empty key array returns null. Both sides use the raw key name as the column
    /// name, unlike GetJoinKeysAsExpression.
    /// </summary>
    protected SqlExpression GetJoinKeysAsExpressionForSapHana(string mainAlias = null, string tempAlias = null)
    {
        SqlExpression result = null;
        foreach (var matchingKey in MatchingKeys)
        {
            var equals = new SqlBinaryOperator
            {
                Left = new SqlColumn
                {
                    TableAlias = mainAlias ?? MainAlias,
                    Name = matchingKey
                },
                Right = new SqlColumn
                {
                    TableAlias = tempAlias ?? TempAlias,
                    Name = matchingKey
                },
                Operator = SqlBinaryOperatorType.Equal
            };

            result = result == null ? equals : new SqlBinaryOperator { Left = result, Right = equals, Operator = SqlBinaryOperatorType.And };
        }

        return result;
    }

    /// <summary>
    /// Sets the delete table aliased ChainItem.Name. MySQL, MariaDB and Snowflake then get an
    /// explicit inner join to the source. Other providers go through AddJoinOrWhereToSource with
    /// useJoin false, which means a WHERE on the keys for the default case.
    /// </summary>
    private SqlDelete BuildDeleteWithJoin(TableInfo destTableInfo)
    {
        var delete = BuildDeleteSkeleton(destTableInfo);
        var dest = BuildTable(destTableInfo);
        dest.Database ??= DbInfo.Database;

        delete.Table = dest;
        delete.Alias = ChainItem.Name;

        switch (Provider.SqlProvider)
        {
            case DataProviderType.MySql:
            case DataProviderType.MariaDb:
            case DataProviderType.Snowflake:
                AddJoinToSource(delete);
                break;
            default:
                AddJoinOrWhereToSource(delete, destTableInfo, false);
                break;
        }


        return delete;
    }

    /// <summary>
    /// Common starting point for all deletes. The FROM table is aliased ChainItem.Name, and its
    /// database falls back to DbInfo.Database when the table info has none.
    /// </summary>
    private SqlDelete BuildDeleteSkeleton(TableInfo destTableInfo)
    {
        var delete = new SqlDelete();

        var dest = BuildTable(destTableInfo);
        dest.Database ??= DbInfo.Database;
        dest.Alias = ChainItem.Name;

        delete.From = new SqlFrom
        {
            Table = dest
        };
        return delete;
    }

    /// <summary>
    /// Produces DELETE FROM dest USING (source query) TempAlias WHERE key equalities.
    /// </summary>
    protected SqlDelete BuildDeleteWithUsing(TableInfo destTableInfo)
    {
        var delete = BuildDeleteSkeleton(destTableInfo);

        var sourceQuery = SourcePdInfo.CurrentQuery;

        var sourceTable = new SqlDerivedTable(sourceQuery, TempAlias);

        delete.Using = new SqlUsing
        {
            Table = sourceTable
        };

        delete.Where.AddExpression(GetJoinKeysAsExpression(), SqlBinaryOperatorType.And);
        return delete;
    }

    /// <summary>
    /// Resolves the field through the source's start element. A context or singleton element is
    /// inlined as its expression, so no column of the derived table is needed. Any other element
    /// becomes TempAlias.&lt;start column name&gt;.
    /// </summary>
    private SqlExpression GetSourceValue(DbLayoutField field)
    {
        string inboundNode = InboundNode == null ? string.Empty : InboundNode + ".";
        var sourceField = MainAlias + "." + inboundNode + field.Name;

        var startElement = SourcePdInfo.GetStartElement(sourceField);

        if (startElement.IsCopntextOrSingleton)
        {
            return startElement.Expression;
        }

        return new SqlColumn
        {
            Name = startElement.ColumnName,
            TableAlias = TempAlias,
        };
    }

    /// <summary>
    /// Builds NOT EXISTS (SELECT dest columns INTERSECT SELECT source values) over the fields
    /// passing the filter. The result is true when at least one filtered column differs. INTERSECT
    /// treats two NULLs as equal, so NULL to NULL counts as unchanged.
    /// </summary>
    public SqlExpression GetNotEqualComparisons(Func<DbLayoutField, bool> filter)
    {
        var innerSelect = new SqlQuery();
        var outerSelect = new SqlQuery
        {
            Intersect = new SqlIntersect
            {
                IntersectQuery = innerSelect
            }
        };

        var exists = new SqlExists
        {
            ExistsQuery = outerSelect,
            IsNot = true
        };

        // The outer select lists destination columns under MainAlias, and the inner select lists
        // the matching source values in the same field order. The two selects must line up column
        // by column for INTERSECT.
        foreach (var matchingField in ItemData.Layout.Fields.Cast<DbLayoutField>().Where(filter))
        {
            innerSelect.Select.SelectItems.Add(
                new SqlSelectItemExpression(GetSourceValue(matchingField)));

            outerSelect.Select.AddColumn(matchingField.ColumnName, MainAlias);
        }

        return exists;
    }

    /// <summary>
    /// Lazy iterator: keys are resolved only when the result is enumerated, so MatchingKeys and
    /// InboundNode are read at that moment.
    /// </summary>
    protected IEnumerable<SqlJoinKey> GetJoinKeys(string mainAlias = null, string tempAlias = null)
    {
        string inboundNode = InboundNode == null ? string.Empty : InboundNode + ".";
        foreach (var matchingKey in MatchingKeys)
        {
            // The left side is the destination column under mainAlias, defaulting to MainAlias.
            // The right side is the source column under tempAlias, defaulting to TempAlias.
            yield return CreateSqlJoinKey(mainAlias, tempAlias, inboundNode, matchingKey);
        }
    }

    private SqlJoinKey CreateSqlJoinKey(string mainAlias, string tempAlias, string inboundNode, string matchingKey)
    {
        // Each matching key must name a field of Layout. The cast assumes that field is a
        // DbLayoutField.
        var matchingField = (DbLayoutField)Layout.Fields[matchingKey];
        return new SqlJoinKey
        {
            Left = new SqlColumn
            {
                TableAlias = mainAlias ?? MainAlias,
                Name = matchingField.ColumnName
            },
            Right = new SqlColumn
            {
                TableAlias = tempAlias ?? TempAlias,
                Name = SourcePdInfo.GetStartColumn(ChainItem.Name + "." + inboundNode + matchingKey)
            }
        };
    }

    /// <summary>
    /// Same AND chain as the SAP HANA variant, except that the right side resolves the real source
    /// column through SourcePdInfo. The left side still uses the key name as the column name. An
    /// empty key array returns null.
    /// </summary>
    protected SqlExpression GetJoinKeysAsExpression(string mainAlias = null, string tempAlias = null)
    {
        SqlExpression result = null;
        string inboundNode = InboundNode == null ? string.Empty : InboundNode + ".";

        foreach (var matchingKey in MatchingKeys)
        {
            var equals = new SqlBinaryOperator
            {
                Left = new SqlColumn
                {
                    TableAlias = mainAlias ?? MainAlias,
                    Name = matchingKey
                },
                Right = new SqlColumn
                {
                    TableAlias = tempAlias ?? TempAlias,
                    Name = SourcePdInfo.GetStartColumn(ChainItem.Name + "." + inboundNode + matchingKey)
                },
                Operator = SqlBinaryOperatorType.Equal
            };
            result = result == null ? equals : new SqlBinaryOperator { Left = result, Right = equals, Operator = SqlBinaryOperatorType.And };
        }

        return result;
    }

    /// <summary>
    /// Joins a physical table named TempAlias in the destination's schema. The database falls back
    /// to DbInfo.Database.
    /// </summary>
    protected SqlJoinSimple CreateJoinFromTempTable(string mainAlias = null, string tempAlias = null)
    {
        var join = new SqlJoinSimple
        {
            JoinTable = new SqlTable
            {
                Database = TableInfo.Database ?? DbInfo.Database,
                Name = TempAlias,
                Schema = TableInfo.Schema,
                Alias = tempAlias ?? TempAlias
            }
        };

        join.JoinKeys.AddRange(GetJoinKeys(mainAlias, tempAlias));

        return join;
    }

    /// <summary>
    /// The destination table under the given alias, defaulting to MainAlias. The database falls
    /// back to DbInfo.Database.
    /// </summary>
    protected SqlTable GetMainTable(string alias = null)
    {
        return new SqlTable
        {
            Database = TableInfo.Database ?? DbInfo.Database,
            Name = TableInfo.Name,
            Schema = TableInfo.Schema,
            Alias = alias ?? MainAlias
        };
    }

    /// <summary>
    /// Produces INSERT INTO dest SELECT ... FROM source WHERE NOT EXISTS (SELECT 1 FROM dest M2
    /// WHERE keys match), so only source rows without a destination match are inserted.
    /// </summary>
    protected SqlInsert BuildSyncInsert(Func<DbLayoutField, bool> filter)
    {
        var insert = BuildInsertFromQuery(TableInfo, filter);

        var select = (SqlQuery)insert.Query;

        var notExists = new SqlExists
        {
            IsNot = true,
            ExistsQuery = new SqlQuery()
        };
        notExists.ExistsQuery.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant()
        {
            DataType = DataType.Integer,
            Value = 1
        }));

        // M2 gives this inner reference to the destination an alias distinct from MainAlias.
        notExists.ExistsQuery.From = new SqlFrom { Table = GetMainTable("M2") };

        foreach (var joinKey in GetJoinKeys("M2", TempAlias))
        {
            notExists.ExistsQuery.Where.AddExpression(new SqlBinaryOperator { Left = joinKey.Left, Right = joinKey.Right },
                SqlBinaryOperatorType.And);
        }

        select.Where.AddExpression(notExists, SqlBinaryOperatorType.And);
        return insert;
    }

    protected SqlInsert BuildInsertFromQuery(TableInfo destTableInfo, Func<DbLayoutField, bool> func)
    {
        var insert = new SqlInsert
        {
            Table = new SqlTable
            {
                Name = destTableInfo.Name,
                Schema = destTableInfo.Schema,
                Database = destTableInfo.Database
            },
        };

        // UPDLOCK and HOLDLOCK are SQL Server hints that keep update and range locks until the
        // transaction ends. This keeps the existence check and the insert from racing.
        insert.AddHints("UPDLOCK", "HOLDLOCK");
        var sourceQuery = SourcePdInfo.CurrentQuery;

        var sourceTable = new SqlDerivedTable(sourceQuery, TempAlias);

        var selectQuery = new SqlQuery { From = { Table = sourceTable } };
        insert.Query = selectQuery;

        // The inherited AddInsertFields fills the select list and the insert columns from the
        // action's layout, limited by func.
        AddInsertFields((DataflowItemDataWithLayout)ChainItem.Action.ItemData, SourcePdInfo, selectQuery, insert, func);

        return insert;
    }

    /// <summary>
    /// Produces an update of the destination from the source, holding the same locks as the insert.
    /// Provider.PushdownInfo decides whether the source is linked by a join or by a WHERE.
    /// </summary>
    protected SqlUpdate BuildSyncUpdate(Func<DbLayoutField, bool> filter)
    {
        bool useJoin = Provider.PushdownInfo.UseJoinInSyncUpdate;
        var table = GetMainTable();
        var update = new SqlUpdate
        {
            Table = table
        };
        table.Database ??= DbInfo.Database;
        table.Hints.Add("UPDLOCK");
        table.Hints.Add("HOLDLOCK");

        AddJoinOrWhereToSource(update, null, useJoin);
        update.ColumnValues.AddRange(GetColumnValues(filter));
        return update;
    }

    /// <summary>
    /// Keeps only mapped, non-key fields that pass the filter, as decided by BuildUpdateColumn.
    /// </summary>
    protected IEnumerable<SqlColumnValue> GetColumnValues(Func<DbLayoutField, bool> filter)
    {
        return Layout.GetDbFields(filter)
            .Select(BuildUpdateColumn).Where(cv => cv != null);
    }

    /// <summary>
    /// The switch reads ProviderType, while BuildDelete reads SqlProvider. When destTable is null,
    /// mainAlias falls back to MainAlias inside the key expression.
    /// </summary>
    protected void AddJoinOrWhereToSource(SqlUpdateDelete updateDelete, TableInfo destTable, bool useJoin)
    {
        switch (Provider.ProviderType)
        {
            case DataProviderType.MySql:
            case DataProviderType.MariaDb:
            case DataProviderType.Oracle:
            {
                // MySQL, MariaDB and Oracle list the source as an additional table and filter by
                // the key equalities.
                var sourceTable = new SqlDerivedTable(SourcePdInfo.CurrentQuery, TempAlias);
                updateDelete.Table = GetMainTable();
                updateDelete.AdditionalTables.Add(sourceTable);
                updateDelete.Where.AddExpression(GetJoinKeysAsExpression(destTable?.Name));
                break;
            }
            case DataProviderType.Snowflake:
            case DataProviderType.MSOdbc:
            {
                // Snowflake and MSOdbc use an explicit inner join to the source.
                AddJoinToSource(updateDelete);
                break;
            }
            default:
                // Default shape: FROM the source derived table with lock hints, linked to the
                // destination either by a join to the temporary table or by key equalities in the
                // WHERE.
                updateDelete.From = new SqlFrom
                {
                    Table = new SqlDerivedTable(SourcePdInfo.CurrentQuery, TempAlias)
                };

                updateDelete.From.AddHints("UPDLOCK", "HOLDLOCK");

                if (useJoin)
                {
                    updateDelete.Joins.Joins.Add(CreateJoinFromTempTable());
                }
                else
                {
                    updateDelete.Where.AddExpression(GetJoinKeysAsExpression(destTable?.Name));
                }

                break;
        }
    }

    /// <summary>
    /// FROM the destination table aliased Layout.Name, inner-joined to the source derived table.
    /// The join keys use MainAlias for the destination side.
    /// </summary>
    private void AddJoinToSource(SqlUpdateDelete updateDelete)
    {
        var sourceQuery = SourcePdInfo.CurrentQuery;

        var sourceTable = new SqlDerivedTable(sourceQuery, TempAlias);
        updateDelete.From = new SqlFrom
        {
            Table = new SqlTable(TableInfo)
            {
                Alias = Layout.Name
            }
        };

        var innerJoin = new SqlJoinEx
        {
            JoinQuery = sourceTable
        };
        innerJoin.JoinKeys.AddRange(GetJoinKeys(MainAlias, TempAlias));
        updateDelete.Joins.Joins.Add(innerJoin);
    }

    /// <summary>
    /// A bare UPDATE with SET values only, with no FROM or WHERE. BuildMerge clears its table and
    /// uses it as the WHEN MATCHED action.
    /// </summary>
    protected SqlUpdate BuildUpdate(Func<DbLayoutField, bool> filter)
    {
        var update = new SqlUpdate
        {
            Table = new SqlTable
            {
                Name = TableInfo.Name,
                Schema = TableInfo.Schema,
                Database = DbInfo.Database
            }
        };

        update.ColumnValues.AddRange(GetColumnValues(filter));
        return update;
    }

    /// <summary>
    /// Creates a database destination action that writes to TableInfo in pushdown mode, using a
    /// copy of this action's DbInfo and no table creation.
    /// </summary>
    protected FlowDocumentItemAction BuildDest()
    {
        var action = new FlowDocumentItemAction("DatabaseDest", ChainItem.Name);
        var itemData = (DataflowItemDataDestinationDatabase)action.ItemData;
        itemData.DbWriterOptions.TableInfo = TableInfo;
        itemData.IsPushdown = true;

        var destDbInfo = (ChainItem.Action.ItemData as IHasDbInfo)?.DbInfo;

        // The chained assignment gives the writer options and the pushdown execution info the same
        // DatabaseInfo object, so the next line sets TableInfo for both.
        itemData.DbWriterOptions.DbInfo = itemData.PushdownExecutionInfo.DbInfo = new DatabaseInfo(destDbInfo);
        itemData.DbWriterOptions.DbInfo.TableInfo = TableInfo;

        itemData.DbWriterOptions.CreateNewTable = false;

        return action;
    }

    /// <summary>
    /// Produces MERGE INTO dest USING (source query) ON keys. WHEN MATCHED updates the fields
    /// passing the filter, which by default are all fields except matching keys. Unless updateOnly
    /// is set, WHEN NOT MATCHED inserts every mapped field that is not system generated.
    /// </summary>
    protected SqlMerge BuildMerge(PushdownActionInfo sourcePdInfo, bool updateOnly, Func<DbLayoutField, bool> filter = null)
    {
        if (Provider.ProviderType == DataProviderType.SapHana)
        {
            // we don't want to deal with sequence naming (such as "UPSERT" if we just use SourceItemName)
            // so we declare this manually
            sourcePdInfo.SourceItemName = "T";
        }

        var merge = new SqlMerge
        {
            TargetTable = GetMainTable(),
            SourceTable = new SqlDerivedTable(sourcePdInfo.CurrentQuery, sourcePdInfo.SourceItemName),
        };

        merge.MergeKeys.AddRange(GetJoinKeys());
        var updateDml = new SqlWhenMatched();

        filter ??= field => !MatchingKeys.Contains(field.Name);

        var update = BuildUpdate(filter);
        // Table, and for the insert also Query, are cleared because a MERGE clause takes its
        // target and source from the MERGE itself.
        update.Table = null;
        updateDml.ActionDml.Add(update);
        merge.WhenMatchedActions.Add(updateDml);

        if (!updateOnly)
        {
            var insertDml = new SqlWhenMatched
            {
                FoundType = FoundType.NotFoundInTarget
            };

            var insert = BuildInsertForMerge(field => !field.IsSystemGenerated);
            insert.Query = null;
            insert.Table = null;
            insertDml.ActionDml.Add(insert);

            merge.WhenMatchedActions.Add(insertDml);
        }

        return merge;
    }

    private SqlInsert BuildInsertForMerge(Func<DbLayoutField, bool> func)
    {
        var insert = new SqlInsert();

        foreach (var field in Layout.Fields.Cast<DbLayoutField>().Where(func))
        {
            AddInsertColumn(insert, field);
        }

        insert.IsMergeInsert = true;
        return insert;
    }

    /// <summary>
    /// Creates the temporary table first, then an index on the matching keys when the provider
    /// supports indexes. Being lazy, nothing is built until the sequence is enumerated.
    /// </summary>
    protected IEnumerable<SqlCommandWithDescription> BuildCreateTableCommands(DbLayout layout, string[] matchingKeys, string tempTableName, string tableSchema)
    {
        yield return BuildCreateTable(layout, tempTableName, tableSchema);

        if (Provider.SupportsIndexes)
        {
            yield return BuildCreateIndex(matchingKeys, tempTableName);
        }
    }

    /// <summary>
    /// The index name combines the step name and the job id. A step "Sync1" in job 42 gives
    /// "Sync1_42_IDX".
    /// </summary>
    protected SqlCommandWithDescription BuildCreateIndex(string[] matchingKeys, string tempTableName)
    {
        var index = new Index
        {
            TableName = tempTableName,
            Name = $"{ChainItem.Name}_{Context.JobId}_IDX",
        };

        foreach (string matchingKey in matchingKeys)
        {
            index.Columns.Add(new IndexColumn
            {
                Name = matchingKey
            });
        }

        return new SqlCommandWithDescription
        {
            Command = new SqlCreateIndex(index),
            Description = Strings.CreatingIndexOnTemporaryTableForSCD
        };
    }

    /// <summary>
    /// Builds the table from the layout and then makes every column nullable, whatever the layout
    /// says.
    /// </summary>
    protected static SqlCommandWithDescription BuildCreateTable(DbLayout layout, string tempTableName, string tableSchema)
    {
        var table = layout.CreateTable(new TableInfo
        {
            Name = tempTableName,
            Schema = tableSchema,
        });

        foreach (TableColumn column in table.Columns)
        {
            column.AllowsNull = true;
        }

        return new SqlCommandWithDescription
        {
            Command = new SqlCreateTemporaryTable(table),
            Description = Strings.CreatingTemporaryTable
        };
    }
}
