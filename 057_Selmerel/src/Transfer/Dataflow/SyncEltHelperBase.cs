using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Defines generic functionality that is shared between different types of sync ops
/// </summary>
internal abstract class SyncEltHelperBase
{
    protected Selmerel.Core.DatabaseInfo DbInfo;
    protected DbLayout DbLayout;
    protected IDbProvider Provider;

    /// <summary>
    /// Gets or sets the keys that determine if the records in target and source layouts refer to the same record.
    /// </summary>
    public string[] KeyColumns { get; protected init; }

    public SqlBase SourceDerivedTable;

    protected TableInfo TableInfo;

    public Dictionary<string, SqlExpression> TargetToSourceFieldMap;
    protected string TempTableName;

    protected SyncEltHelperBase(IHasDbLayout itemData, string tempTableName, string mainAlias = null, string tempAlias = null)
    {
        Init((DbLayout)itemData.Layout, itemData.DbInfo, itemData.TableInfo, tempTableName, mainAlias, tempAlias);
    }

    protected SyncEltHelperBase(DbLayout layout, DatabaseInfo dbInfo, TableInfo tableInfo, string tempTableName, string mainAlias = null, string tempAlias = null)
    {
        Init(layout, dbInfo, tableInfo, tempTableName, mainAlias, tempAlias);
    }

    private void Init(DbLayout layout, DatabaseInfo dbInfo, TableInfo tableInfo, string tempTableName, string mainAlias, string tempAlias)
    {
        DbLayout = layout;
        DbInfo = dbInfo;
        TableInfo = tableInfo;
        TempTableName = tempTableName;
        Provider = dbInfo.GetProvider();

        // A null alias falls back to the default here, and a blank one falls back again in
        // MainAlias and TempAlias, so the aliases are never empty.
        UserMainAlias = mainAlias ?? MainAlias;
        UserTempAlias = tempAlias ?? TempAlias;
    }

    private DbLayout _TempTableLayout;
    /// <summary>
    /// The temp layout is built on first use and reused afterwards; a subclass overriding
    /// CreateTempTableLayout affects every later lookup.
    /// </summary>
    private DbLayout TempTableLayout => _TempTableLayout ?? (_TempTableLayout = CreateTempTableLayout());

    private const string DefaultTempAlias = "T";
    private const string DefaultMainAlias = "M";

    private string UserTempAlias;
    private string UserMainAlias;

    /// <summary>
    /// A new derived-table wrapper is created on each read; callers that test and then use it get
    /// two separate objects.
    /// </summary>
    private SqlBase SourceDerivedTableWithAlias =>
        SourceDerivedTable != null ? new SqlDerivedTable(SourceDerivedTable, TempAlias) : null;

    protected string MainAlias =>
        !string.IsNullOrWhiteSpace(UserMainAlias) ? UserMainAlias : DefaultMainAlias;

    protected string TempAlias =>
        !string.IsNullOrWhiteSpace(UserTempAlias) ? UserTempAlias : DefaultTempAlias;

    protected SqlExpression GetNotEqualConditions(System.Func<DbLayoutField, bool> filter)
    {
        var notEqualBuilder = new SyncEltNotEqualBuilder(DbLayout, Provider, TempAlias, MainAlias, GetSourceField);

        return notEqualBuilder.Build(filter);
    }

    /// <summary>
    /// Generates source field reference for the NOT EQUAL comparisons.
    /// </summary>
    /// <param name="targetField">Name of the target field</param>
    /// <returns>SQL expression referencing to the respective source field that corresponds to the given target field.</returns>
    /// <remarks>
    /// We first check if a target-to-source field mapping exists, and if one exists, return the
    /// expression in the mapping that the target field is mapped to. This is useful in cases where
    /// the target field name does not match with the source field name, or when an expression is
    /// attached to the target field. The bpfm is an example of the scenario where such a mapping
    /// dictionary does exist;for this scenario, we look the field name up in the mapping dictionary,
    /// and return the expression that the target field is mapped to. Additionally, we must ensure
    /// to remove the target field from the list of Merge comparison fields .
    /// In cases where the target field name matches the source field name, there is no need to create
    /// an explicit field mapping since referencing the source field using the target field name will
    /// work. This is the scenario we have in pushdown sync op; we do not generate any target-to-source
    /// mappings in pushdown sync ops, since the queries are directly generated based on source and target layouts.
    /// For this scenario, we simply reference the source field by same name as target field.
    /// </remarks>
    protected virtual SqlExpression GetSourceField(string targetField, string alias)
    {
        // A mapped expression wins over a same-named column, so mapped fields are compared against
        // the expression, not a temp column.
        if (TargetToSourceFieldMap != null && TargetToSourceFieldMap.TryGetValue(targetField, out var sourceField))
        {
            return sourceField;
        }

        // First throws if the target field is not in the temp table layout, so every unmapped key
        // or compared field must exist in DbLayout.
        return new SqlColumn(targetField, alias)
        {
            DataType = TempTableLayout.DbFields.First(field => field.ColumnName == targetField).DataType
        };
    }

    /// <summary>
    /// Creates a layout for sync op's temp table.
    /// </summary>
    /// <remarks>
    /// In pushdown sync transfers, an ETL logic is used to write data to a temp table,
    /// and the subsequent insert-update-delete dml sql operations are performed directly
    /// on the source and target database tables. However, a layout for this temp table is still needed to
    /// perform the insert operation into this temp table. Clone is cheap as the info objects contain
    /// references to underlying layout
    /// </remarks>
    public virtual DbLayout CreateTempTableLayout()
    {
        // Make all the fields nullable
        // This is because, when creating a Temp table, columns need to be added in 
        // a programmable way where a nullability check is not required
        var layout = (DbLayout)DbLayout.Clone();
        // Clearing key, system-generated and nullability flags lets any row be written to the temp
        // table, even rows with missing keys or values the target would generate.
        foreach (DbLayoutField item in layout.Fields)
        {
            item.IsPrimaryKey = false;
            item.IsSystemGenerated = false;
            item.AllowsNull = true;
        }
        return layout;
    }

    /// <summary>
    /// Creates (but does not execute) the INSERT statement query for sync op with default configuration settings.
    /// </summary>
    /// <param name="columnsToSet">Columns that are applicable for inserting values.</param>
    /// <param name="checkForExisting">To insert rows only if there is no equi-join match in the destination table; otherwise, null.</param>
    /// <returns>SqlInsert object that represents the insert statement.</returns>
    public SqlInsert BuildSyncInsert(Func<DbLayoutField, bool> columnsToSet = null, bool checkForExisting = true)
    {
        var insert = new SqlInsert
        {
            Table = new SqlTable
            {
                Name = TableInfo.Name,
                Schema = TableInfo.Schema,
            },
            Query = new SqlQuery()
            {
                From = new SqlFrom
                {
                    Table = SourceDerivedTableWithAlias ?? new SqlTable()
                    {
                        Name = TempTableName,
                        Schema = Provider.TempSchemaName,
                        Alias = TempAlias,
                        IsTemp = true
                    }
                }
            }
        };

        if (Provider.SupportsHints)
        {
            // UPDLOCK and HOLDLOCK keep the checked range locked until the insert finishes, so a
            // concurrent writer cannot insert the same key between the NOT EXISTS test and the
            // insert.
            ((SqlQuery)insert.Query).From.AddHints("UPDLOCK", "HOLDLOCK");
        }

        var query = (SqlQuery)insert.Query;

        if (checkForExisting)
        {
            // Without this NOT EXISTS check every source row is inserted, including those whose
            // keys already exist in the destination.
            query.Where.AddExpression(BuildExistsForSyncInsert());
        }

        foreach (var field in DbLayout.Fields.Cast<DbLayoutField>().Where(field => columnsToSet == null || columnsToSet(field)))
        {
            AddInsertColumn(insert, field);
        }

        return insert;
    }

    /// <summary>
    /// Creates the NOT EXISTS condition that restricts the sync insert to rows that are missing from the destination.
    /// </summary>
    /// <returns>SqlExists object that represents the NOT EXISTS condition.</returns>
    protected virtual SqlExists BuildExistsForSyncInsert()
    {
        var select = new SqlExists
        {
            IsNot = true,
            ExistsQuery = new SqlQuery()
        };

        select.ExistsQuery.Select.SelectItems.Add(
            new SqlSelectItemExpression(new SqlConstant() { Value = 1, DataType = DataType.Integer }));

        select.ExistsQuery.From = new SqlFrom
        {
            Table = GetMainTable("M2")
        };

        if (Provider.SupportsHints)
        {
            select.ExistsQuery.From.AddHints("UPDLOCK", "HOLDLOCK");
        }

        // Keys are matched as M2.key = source key; a null key on either side never matches, so
        // such rows count as missing and are inserted.
        select.ExistsQuery.Where.AddExpression(GetKeyWhere(KeyColumns, "M2", TempAlias));
        return select;
    }

    protected SqlExpression CreateNotNullConditionsForKeys(IEnumerable<string> keys, string mainAlias = null,
        string tempAlias = null)
    {
        return CreateKeyBinaryOperators(keys, CreateNullCheckBinaryOperator, mainAlias, tempAlias);
    }

    private SqlBinaryOperator CreateNullCheckBinaryOperator(string key, string mainAlias, string tempAlias)
    {
        return new SqlBinaryOperator()
        {
            Left = GetSourceField(key, tempAlias ?? TempAlias),
            Right = new SqlNull(),
            Operator = SqlBinaryOperatorType.Is
        };
    }

    /// <summary>
    /// Builds the insert command.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="command">The command.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void BuildInsertCommand(TableWriterContext writerContext, IDbCommand command, List<ParameterToObjectMap> paramToObjectMap)
    {
        var insert = new SqlInsert
        {
            Table = new SqlTable(TableInfo)
        };

        AddFieldSetsAndParameters(writerContext, command, insert.ColumnValues, paramToObjectMap);

        command.CommandText = DbInfo.GenerateSql(insert);
    }

    /// <summary>
    /// Builds the select command to check if a record with the specified
    /// key exists in the target table.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="command">The command.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void BuildExistsSelect(TableWriterContext writerContext, IDbCommand command, List<ParameterToObjectMap> paramToObjectMap)
    {
        var select = new SqlQuery(TableInfo);
        // The selected constant does not matter; the command is only checked for whether any row
        // comes back.
        select.Select.AddColumn(new SqlConstant("x"));

        BuildKeyWhereWithParameters(writerContext, select.Where, command, paramToObjectMap);

        command.CommandText = DbInfo.GenerateSql(select);
    }

    /// <summary>
    /// Builds the update command.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="command">The command.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void BuildUpdateCommand(TableWriterContext writerContext, IDbCommand command, List<ParameterToObjectMap> paramToObjectMap)
    {
        var update = new SqlUpdate
        {
            Table = new SqlTable(TableInfo)
        };

        // Value parameters are added before the key parameters, so in the UPDATE command the SET
        // parameters come first and the WHERE parameters follow, matching the parameter indexes
        // recorded in the map.
        AddFieldSetsAndParameters(writerContext, command, update.ColumnValues, paramToObjectMap);

        BuildKeyWhereWithParameters(writerContext, update.Where, command, paramToObjectMap);

        command.CommandText = DbInfo.GenerateSql(update);
    }

    /// <summary>
    /// Builds the delete command.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="command">The command.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void BuildDeleteCommand(TableWriterContext writerContext, IDbCommand command, List<ParameterToObjectMap> paramToObjectMap)
    {
        var delete = new SqlDelete
        {
            Table = new SqlTable(TableInfo)
        };

        BuildKeyWhereWithParameters(writerContext, delete.Where, command, paramToObjectMap);

        command.CommandText = DbInfo.GenerateSql(delete);
    }

    /// <summary>
    /// Adds the field sets and parameters.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="command">The command.</param>
    /// <param name="cvs">The cvs.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void AddFieldSetsAndParameters(TableWriterContext writerContext, IDbCommand command, List<SqlColumnValue> cvs, List<ParameterToObjectMap> paramToObjectMap)
    {
        foreach (var field in from item in writerContext.WriteableFieldIndexes
                              let field = (DbLayoutField)writerContext.DbLayout.Fields[item.Key]
                              select field)
        {
            cvs.Add(CreateColumnValue(field));
            Provider.AddParameterType(command, field.Name, field.CoreDbType);
            // The parameter just added is the last in the collection, so Count - 1 is its index;
            // this holds only while nothing else adds parameters in between.
            paramToObjectMap.Add(new ParameterToObjectMap(field.Index, command.Parameters.Count - 1));
        }

        // if we are inserting, add sequence parameter if needed
        if (writerContext.DbAction != DatabaseAction.Inserted)
        {
            return;
        }

        // Only the first field with a sequence object is used; its value comes from the sequence's
        // next value, so no parameter or map entry is added for it.
        var sequenceField = DbLayout.DbFields.FirstOrDefault(item => !string.IsNullOrWhiteSpace(item.SequenceObjectName));

        if (sequenceField != null)
        {
            cvs.Add(CreateColumnValue(sequenceField));
        }
    }

    /// <summary>
    /// Builds the key where statement with the specified parameters.
    /// </summary>
    /// <param name="writerContext">The writer context.</param>
    /// <param name="where">The where clause.</param>
    /// <param name="command">The command.</param>
    /// <param name="paramToObjectMap">Mapping of db parameter indices to row object indices.</param>
    public void BuildKeyWhereWithParameters(TableWriterContext writerContext, SqlWhere @where, IDbCommand command, List<ParameterToObjectMap> paramToObjectMap)
    {
        // Key names are looked up in DbLayout with the second indexer argument set to true, while
        // value fields come from the writer context layout.
        foreach (var field in writerContext.KeyFieldNames.Select(item => DbLayout.Fields[item, true]).Cast<DbLayoutField>())
        {
            where.AddBinaryExpression(field.ColumnName, new SqlSnippetExpression(Provider.GetParameterMarker(field.Name)));
            Provider.AddParameterType(command, field.Name, field.CoreDbType);
            // The trailing true marks this mapping as a key parameter, distinct from the value
            // parameters added by AddFieldSetsAndParameters.
            paramToObjectMap.Add(new ParameterToObjectMap(field.Index, command.Parameters.Count - 1, true));
        }
    }

    private SqlColumnValue CreateColumnValue(DbLayoutField dbField)
    {
        var cv = new SqlColumnValue()
        {
            Column = new SqlColumn()
            {
                Name = dbField.ColumnName
            }
        };

        // A sequence-backed column takes the sequence's next value in SQL; every other column
        // takes a parameter named after the field.
        if (!string.IsNullOrWhiteSpace(dbField.SequenceObjectName))
        {
            cv.Value = new SqlSequenceNextValue()
            {
                Name = new SqlObject(TableInfo.CreateFromFullName(dbField.SequenceObjectName))
            };
        }
        else
        {
            cv.Value = new SqlSnippetExpression(Provider.GetParameterMarker(dbField.Name));
        }

        return cv;
    }

    /// <summary>
    /// Creates SQL expressions based on the join keys. For use in generating equality predicates or null checks.
    /// </summary>
    /// <param name="keys">A collection of column names presented as a string array.</param>
    /// <param name="BinaryOperatorCreator">The function that generates binary expressions from column names.</param>
    /// <param name="mainAlias">Alias for the SQL expression on the left hand side.</param>
    /// <param name="tempAlias">Alias for the SQL expression on the right hand side.</param>
    /// <returns>An SQL expression that is a concatenation of the SQL expressions created based on the join keys.</returns>
    private SqlExpression CreateKeyBinaryOperators(IEnumerable<string> keys, Func<string, string, string, SqlBinaryOperator> BinaryOperatorCreator, string mainAlias = null,
        string tempAlias = null)
    {
        // With no keys the result stays null, so callers get no condition at all rather than an
        // always-true one.
        SqlBinaryOperator res = null;

        foreach (var key in keys)
        {
            var newBinaryExpression = BinaryOperatorCreator.Invoke(key, mainAlias, tempAlias);
            // Operators are chained to the left; for keys A, B, C the result is ((A) AND (B)) AND
            // (C).
            res = res == null ? newBinaryExpression : new SqlBinaryOperator(res, newBinaryExpression, SqlBinaryOperatorType.And);
        }

        return res;
    }

    private SqlBinaryOperator CreateEqualityBinaryOperator(string key, string mainAlias, string tempAlias)
    {
        return new SqlBinaryOperator
        {
            Left = new SqlColumn()
            {
                TableAlias = mainAlias ?? MainAlias,
                Name = key
            },
            Right = GetSourceField(key, tempAlias ?? TempAlias),
            Operator = SqlBinaryOperatorType.Equal
        };
    }

    protected SqlExpression GetKeyWhere(IEnumerable<string> keys, string mainAlias = null, string tempAlias = null)
    {
        return CreateKeyBinaryOperators(keys, CreateEqualityBinaryOperator, mainAlias, tempAlias);
    }

    protected IEnumerable<SqlJoinKey> GetJoinKeys(IEnumerable<string> joinKeys, string mainAlias = null, string tempAlias = null)
    {
        var keys = joinKeys.Select(businessKey =>
            new SqlJoinKey
            {
                Left = new SqlColumn()
                {
                    TableAlias = mainAlias ?? MainAlias,
                    Name = businessKey
                },
                Right = GetSourceField(businessKey, tempAlias ?? TempAlias)
            });

        return keys;
    }

    /// <summary>
    /// Creates query fragments for a join pulling data from a temp table.
    /// </summary>
    protected SqlJoinSimple CreateJoinFromTempTable(IEnumerable<string> joinKeys, string mainAlias = null, string tempAlias = null)
    {
        var simpleJoin = new SqlJoinSimple
        {
            JoinTable = new SqlTable
            {
                Name = TableInfo.Name,
                Schema = TableInfo.Schema,
                Alias = mainAlias ?? MainAlias,
            }
        };

        simpleJoin.JoinKeys.AddRange(GetJoinKeys(joinKeys, mainAlias, tempAlias));

        return simpleJoin;
    }

    /// <summary>
    /// Creates a join from the temp table as the JoinTable.
    /// </summary>
    private SqlJoinBase CreateJoinToTempTable(IEnumerable<string> joinKeys, string tempTableName, string mainAlias = null, string tempAlias = null)
    {
        /* this could come from one of several sources depending on the
         * configuration of the full target being written to
         *  -   a temp table
         *  -   a setQuery that is derived from a source DbDestination
         *   -- it is a source destination node, therefore it inherently
         *      must already be updated by the time this eltHelper comes around
         */
        SqlJoinBase join;

        // A source-derived table takes priority over the temp table whenever it is set.
        if (SourceDerivedTable != null)  // we're pulling from a derived source
        {
            join = new SqlJoinEx
            {
                JoinQuery = new SqlDerivedTable(SourceDerivedTable, tempAlias ?? TempAlias)
            };
        }
        else        // we're pulling from a temp table set up by the sync op
        {
            join = new SqlJoinSimple
            {
                JoinTable = new SqlTable
                {
                    Name = tempTableName,
                    Alias = tempAlias ?? TempAlias
                }
            };
        }

        // Join keys are always source-against-target pairs, resolved through GetSourceField, so
        // mapped expressions apply on the source side.
        join.JoinKeys.AddRange(GetJoinKeys(joinKeys, mainAlias, tempAlias));

        return join;
    }

    /// <summary>
    /// Returns the SqlTable object that points to the main table in the destination.
    /// </summary>
    protected SqlTable GetMainTable(string alias = null)
    {
        return new SqlTable
        {
            Name = TableInfo.Name,
            Schema = TableInfo.Schema,
            Alias = alias ?? MainAlias
        };
    }

    /// <summary>
    /// Adds a sql column to an insert for the given DbLayout field.
    /// </summary>
    /// <param name="field">The <see cref="DbLayoutField"/> for which to add an insert column.</param>
    public virtual void AddInsertColumn(SqlInsert insert, DbLayoutField field)
    {
        // either to the temp table, or from the temp table.
        var selectItem = GetFieldValue(field);

        // A null select item means the field is skipped entirely, so the column list and the
        // select list stay the same length and in the same order.
        if (selectItem == null)
        {
            return;
        }

        var columnValue = new SqlColumnValue
        {
            Column = new SqlColumn()
            {
                Name = field.ColumnName,
                TableAlias = MainAlias
            },

            Value = selectItem
        };

        insert.ColumnValues.Add(columnValue);
        ((SqlQuery)insert.Query).Select.SelectItems.Add(selectItem);
    }

    protected virtual SqlSelectItem GetFieldValue(DbLayoutField field)
    {
        return new SqlSelectItemColumn
        {
            Column = new SqlColumn()
            {
                Name = field.ColumnName,
            },

            Alias = field.ColumnName
        };
    }

    private SqlColumnValue GetDmlColumnSetValue(DbLayoutField field)
    {
        return new SqlColumnValue
        {
            Column = new SqlColumn()
            {
                Name = field.ColumnName,
                TableAlias = MainAlias
            },

            Value = GetDmlColumnValue(field)
        };
    }

    protected virtual SqlExpression GetDmlColumnValue(DbLayoutField field)
    {
        return new SqlColumn()
        {
            Name = field.ColumnName,
            TableAlias = TempAlias
        };
    }

    private IEnumerable<SqlColumnValue> GetDmlColumnValues(Func<DbLayoutField, bool> columnsToUpdate)
    {
        // The null filter does not remove fields, since GetDmlColumnSetValue always returns an
        // object; fields are left out only through columnsToUpdate.
        return DbLayout.Fields.Cast<DbLayoutField>()
                        .Where(columnsToUpdate)
                        .Select(GetDmlColumnSetValue)
                        .Where(cv => cv is not null);
    }

    /// <summary>
    /// Creates (but does not execute) the UPDATE statement query or the MERGE statement query based on the data provider.
    /// </summary>
    /// <param name="cvs">A collection of columns and their corresponding update values.</param>
    /// <param name="additionalFilter">An additional filter that is subject to be used in custom settings.</param>
    /// <param name="notEqualComparisonFilter">Columns that the filter is subject to be used for data change detection.</param>
    /// <returns>The Dml object that represents UPDATE command.</returns>
    public SqlBase BuildSyncUpdate(IEnumerable<SqlColumnValue> cvs, SqlExpression additionalFilter = null, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
    {
        return BuildSyncUpdate(KeyColumns, TempTableName, additionalFilter, notEqualComparisonFilter, cvs);
    }

    /// <summary>
    /// Creates (but does not execute) the UPDATE statement query or the MERGE statement query based on the data provider.
    /// </summary>
    /// <param name="columnsToUpdate">Columns that the update values will be inserted.</param>
    /// <param name="additionalFilter">An additional filter that is subject to be used in custom settings.</param>
    /// <param name="notEqualComparisonFilter">Columns that the filter is subject to be used for data change detection.</param>
    /// <returns>The Dml object that represents UPDATE command.</returns>
    public SqlBase BuildSyncUpdate(Func<DbLayoutField, bool> columnsToUpdate, SqlExpression additionalFilter = null, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
    {
        return BuildSyncUpdate(KeyColumns, TempTableName, columnsToUpdate, additionalFilter, notEqualComparisonFilter);
    }

    /// <summary>
    /// Creates (but does not execute) the UPDATE statement query or the MERGE statement query based on the data provider.
    /// </summary>
    /// <param name="joinKeys">A collection of columns that determines the join keys.</param>
    /// <param name="tempTableName">Name of the temporary table that is created (by the sync operator's implicitly created ETL logic)
    /// to store data pulled from the source.</param>
    /// <param name="columnsToUpdate">Columns that the update values will be inserted.</param>
    /// <param name="additionalFilter">An additional filter that is subject to be used in custom settings.</param>
    /// <param name="notEqualComparisonFilter">Columns that the filter is subject to be used for data change detection.</param>
    /// <returns>The Dml object that represents UPDATE command.</returns>
    protected SqlBase BuildSyncUpdate(string[] joinKeys, string tempTableName, Func<DbLayoutField, bool> columnsToUpdate, SqlExpression additionalFilter = null, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
    {
        // Generate CVs except for the join keys.
        var cvs = GetDmlColumnValues(field => columnsToUpdate(field) && !joinKeys.Contains(field.ColumnName));
        return BuildSyncUpdate(joinKeys, tempTableName, additionalFilter, notEqualComparisonFilter, cvs);
    }

    /// <summary>
    /// Creates (but does not execute) the UPDATE statement query or the MERGE statement query based on the data provider.
    /// </summary>
    /// <param name="joinKeys">A collection of columns that determines the join keys.</param>
    /// <param name="sourceTableName">Name of the table that the values to be updated are pulled from.</param>
    /// For (INSERT) updates, this will be the temporary table that is created (by the sync operator's implicitly created ETL logic)
    /// to store data pulled from the source.
    /// For pushdown update, this will be the name of the table in the source database.
    /// <param name="additionalFilter">An additional filter that is subject to be used in custom settings.</param>
    /// <param name="notEqualComparisonFilter">Columns that the filter is subject to be used for data change detection.</param>
    /// <param name="cvs">A collection of columns and their corresponding update values.</param>
    /// <returns>The Dml object that represents UPDATE command.</returns>
    protected SqlBase BuildSyncUpdate(string[] joinKeys, string sourceTableName, SqlExpression additionalFilter, Func<DbLayoutField, bool> notEqualComparisonFilter, IEnumerable<SqlColumnValue> cvs)
    {
        // Providers that support MERGE get a single MERGE with a WHEN MATCHED update; all others
        // get a plain UPDATE shaped for that provider.
        return Provider.SupportsMergeStatement
            ? BuildMergeupdate(joinKeys, sourceTableName, cvs, additionalFilter, notEqualComparisonFilter)
            : BuildSyncUpdateOthers(joinKeys, sourceTableName, cvs, additionalFilter, notEqualComparisonFilter);
    }

    private SqlBase BuildSyncUpdateOthers(IEnumerable<string> joinKeys, string tempTableName, IEnumerable<SqlColumnValue> cvs, SqlExpression additionalFilter, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
    {
        var useJoinForUpdate = Provider.PushdownInfo.UseJoinInSyncUpdate;
        var updateQuery = new SqlUpdate
        {
            Table = new SqlTable
            {
                Name = TableInfo.Name,
                Schema = TableInfo.Schema,
                Database = TableInfo.Database
            },
            From = new SqlFrom
            {
                Table = SourceDerivedTableWithAlias ?? new SqlTable
                {
                    Name = tempTableName,
                    Alias = TempAlias
                }
            },
            Alias = useJoinForUpdate
                    && Provider.SqlProvider != DataProviderType.PostgreSql
                    && Provider.SqlProvider != DataProviderType.Oracle
                    && Provider.SqlProvider != DataProviderType.CompositeOracleNet
                ? MainAlias
                : null
        };

        updateQuery.ColumnValues.AddRange(cvs);

        if (useJoinForUpdate)
        {
            // PostgreSQL, Oracle and CompositeOracleNet drop the FROM clause and join to the temp
            // or derived source; every other provider keeps the FROM and joins the target table
            // onto it.
            switch (Provider.SqlProvider)
            {
                case DataProviderType.PostgreSql:
                case DataProviderType.Oracle:
                case DataProviderType.CompositeOracleNet:
                    updateQuery.From = null;
                    // The tempTableName argument is passed here, so for these providers the join
                    // reads the given source table when no derived source is set.
                    updateQuery.Joins.Joins.Add(CreateJoinToTempTable(joinKeys, tempTableName));
                    break;
                default:
                    updateQuery.Joins.Joins.Add(CreateJoinFromTempTable(joinKeys));
                    break;
            }
        }
        else
        {
            // Without a join, the key equalities go into the WHERE, correlating each target row
            // with its source row.
            updateQuery.Where.AddExpression(GetKeyWhere(joinKeys));
        }

        if (notEqualComparisonFilter != null)
        {
            var filter = GetNotEqualConditions(notEqualComparisonFilter);

            if (filter != null)
            {
                updateQuery.Where.AddExpression(filter);
            }
        }

        if (additionalFilter != null)
        {
            updateQuery.Where.AddExpression(additionalFilter);
        }

        // Lock hints are added here regardless of Provider.SupportsHints, unlike in the insert
        // path.
        updateQuery.AddHints("UPDLOCK", "HOLDLOCK");

        return updateQuery;
    }

    private SqlMerge BuildMergeupdate(IEnumerable<string> joinKeys, string sourceTableName, IEnumerable<SqlColumnValue> cvs, SqlExpression additionalFilter, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
    {
        var merge = BuildMergeHeader(joinKeys, sourceTableName);
        var update = BuildUpdateForMerge(cvs, notEqualComparisonFilter, additionalFilter);

        merge.WhenMatchedActions.Add(update);

        return merge;
    }

    private SqlMerge BuildMergeHeader(IEnumerable<string> joinKeys, string sourceTableName, SqlExpression additionalFilter = null)
    {
        var merge = new SqlMerge
        {
            TargetTable = new SqlTable
            {
                Name = TableInfo.Name,
                Schema = TableInfo.Schema,
                Alias = MainAlias
            },
            SourceTable = BuildMergeSelect(sourceTableName, additionalFilter) is SqlDerivedTable direct
                ? direct
                : new SqlDerivedTable()
                {
                    Sql = BuildMergeSelect(sourceTableName, additionalFilter),
                    Alias = TempAlias
                }
        };

        merge.MergeKeys.AddRange(GetJoinKeys(joinKeys, null, null));

        return merge;
    }

    public SqlMerge BuildMergeForUpdate(Func<DbLayoutField, bool> updateColumns)
    {
        var merge = BuildMergeHeader(KeyColumns, TempTableName);
        AddUpdateToMerge(updateColumns, merge);

        return merge;
    }

    /// <summary>
    /// Creates (but does not execute) the MERGE statement that updates matching rows and inserts missing rows from the temp table.
    /// </summary>
    public SqlMerge BuildMergeForUpsert(Func<DbLayoutField, bool> insertColumns, Func<DbLayoutField, bool> updateColumns)
    {
        var merge = BuildMergeHeader(KeyColumns, TempTableName);

        AddUpdateToMerge(updateColumns, merge);
        AddInsertToMerge(insertColumns, merge);

        return merge;
    }

    private void AddInsertToMerge(Func<DbLayoutField, bool> insertColumns, SqlMerge merge)
    {
        var cvs = GetDmlColumnValues(insertColumns);
        var insert = BuildInsertForMerge(cvs);

        // The insert action is stored in WhenMatchedActions like the update; its FoundType of
        // NotFound, not the list it sits in, is what separates the two branches of the MERGE.
        merge.WhenMatchedActions.Add(insert);
    }

    private void AddUpdateToMerge(Func<DbLayoutField, bool> updateColumns, SqlMerge merge)
    {
        // The values are materialised once so that the emptiness check and the update action both
        // see the same sequence.
        var updateColumnValues = GetDmlColumnValues(updateColumns).ToArray();

        // A MERGE update with no SET columns cannot be built, so an empty column selection fails
        // here instead of producing invalid SQL.
        if (updateColumnValues.Length == 0)
        {
            throw new TransferException(Messages.CannotBuildUpsert_ThereAreNoColumnsToUpdate.Text);
        }

        var update = BuildUpdateForMerge(updateColumnValues, null);
        merge.WhenMatchedActions.Add(update);
    }

    private SqlWhenMatched BuildInsertForMerge(IEnumerable<SqlColumnValue> cvs)
    {
        var dml = new SqlInsert();
        dml.ColumnValues.AddRange(cvs);

        var match = new SqlWhenMatched
        {
            FoundType = FoundType.NotFoundInTarget
        };

        match.ActionDml.Add(dml);

        return match;
    }

    private SqlWhenMatched BuildUpdateForMerge(IEnumerable<SqlColumnValue> cvs,
                                                Func<DbLayoutField, bool> notEqualComparisonFilter,
                                                SqlExpression additionalFilter = null)
    {
        var dml = new SqlUpdate();
        var match = new SqlWhenMatched
        {
            FoundType = FoundType.Found
        };

        dml.ColumnValues.AddRange(cvs);

        if (additionalFilter is not null)
        {
            AddMatchFilter(match, dml.Where, additionalFilter);
        }

        AddNotEqualComparisons(notEqualComparisonFilter, dml, match);

        match.ActionDml.Add(dml);

        return match;
    }

    private void AddNotEqualComparisons(Func<DbLayoutField, bool> notEqualComparisonFilter, SqlUpdate dml, SqlWhenMatched match)
    {
        if (notEqualComparisonFilter is null)
        {
            return;
        }

        var filter = GetNotEqualConditions(notEqualComparisonFilter);

        if (filter is null)
        {
            return;
        }

        AddMatchFilter(match, dml.Where, filter);
    }

    private SqlBase BuildMergeSelect(string tempTableName, SqlExpression additionalFilter)
    {
        // A derived source is returned with its own columns; the temp-table select below lists
        // every temp layout column instead.
        if (SourceDerivedTableWithAlias != null)
        {
            return SourceDerivedTableWithAlias;
        }

        var query = new SqlQuery();

        query.From = new SqlFrom
        {
            Table = new SqlTable()
            {
                Name = tempTableName,
                Schema = Provider.TempSchemaName,
                Alias = TempAlias
            }
        };

        var qi = TempTableLayout.Fields
                                .Cast<DbLayoutField>()
                                .Select(item => new SqlSelectItemColumn
                                {
                                    Column = new SqlColumn(item.ColumnName, TempAlias)
                                });

        query.Select.SelectItems.AddRange(qi);

        // The additional filter reaches this select only from BuildMergeHeader callers that pass
        // one; BuildMergeupdate applies its filter on the matched action instead.
        if (additionalFilter is not null)
        {
            query.Where.AddExpression(additionalFilter);
        }

        return query;
    }

    protected void AddMatchFilter(SqlWhenMatched match, SqlWhere where, SqlExpression condition)
    {
        if (condition is null)
        {
            return;
        }

        // On SQL Server the condition is added to the WHERE of the update action, while every
        // other provider gets it on the WHEN MATCHED clause itself, joined by AND to any condition
        // already there, so a second call never overwrites the first.
        if (Provider.SqlProvider != DataProviderType.SqlServer)
        {
            match.Condition = match.Condition is null
                ? condition
                : new SqlBinaryOperator(match.Condition, condition, SqlBinaryOperatorType.And);
        }
        else
        {
            where.AddExpression(condition);
        }
    }
}
