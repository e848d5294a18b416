/*
 * Builds and runs the SQL for trigger-based change capture. Changes go into a per-table change
 * table in the CDC schema. A shared info table, CDC_CDCTABLESINFO_CP, holds one checkpoint row per
 * source table, with LAST_PROCESSED, PREVIOUS_LASTPROCESSED and ISRUNNING. The constructor copies
 * options, and LoadCdcTableInfo lazily derives CdcTable from the physical table; most builders
 * depend on that. EnableTableCdc and DisableTableCdc run the scripts from EnableTableCdcQuery and
 * DisableTableCdcQuery in one transaction. Readers use the (LowerTime, UpperTime] window, and
 * GenerateUpdateTimeQuery advances the checkpoint. The three existence probes throw
 * NotSupportedException here, so IsCdcEnabled and AddEntryInDatabaseCdcTable work only in a
 * provider that overrides them.
 */
using System.Data;

namespace Selmerel.Core;

/// <inheritdoc />
public class CdcProviderBase : ICdcProvider
{
    /// <summary>
    /// CDC and CP form the change-table name, INFORMATION_SCHEMA and COLUMN_NAME drive the column
    /// lookup, and ID through ISRUNNING name the info-table columns.
    /// </summary>
    public const string INFORMATION_SCHEMA = "INFORMATION_SCHEMA";
    public const string TABLES = "TABLES";
    public const string TABLE_NAME = "TABLE_NAME";
    public const string TABLE_SCHEMA = "TABLE_SCHEMA";
    public const string ID = "ID";
    public const string LAST_PROCESSED = "LAST_PROCESSED";
    public const string PREVIOUS_LASTPROCESSED = "PREVIOUS_LASTPROCESSED";
    public const string ISRUNNING = "ISRUNNING";
    public const string CDC = "CDC";
    public const string CP = "CP";
    public const string CDCTABLESINFO = "CDCTABLESINFO";
    public const string COLUMN_NAME = "COLUMN_NAME";
    public const string COLUMNS = "COLUMNS";

    /// <summary>
    /// Primary key column(s)
    /// </summary>
    public string[] Columns { get; set; }

    /// <summary>
    /// Table info to generate cdc for
    /// </summary>
    public TableInfo Table { get; set; }

    /// <summary>
    /// Physical table info
    /// </summary>
    public TableInfo PhysicalTableInfo { get; set; }

    /// <summary>
    /// Physical table
    /// </summary>
    public string PhysicalTable { get; set; }

    /// <summary>
    /// Time to query from for minimum lookup value
    /// </summary>
    public DateTime LowerTime { get; set; }

    /// <summary>
    /// Time to query from for maximum lookup value
    /// </summary>
    public DateTime UpperTime { get; set; }

    /// <summary>
    /// Alias for the source table to be used for joining with CDC table
    /// </summary>
    public string SourceTableAlias { get; set; }

    /// <summary>
    /// Database name
    /// </summary>
    public string Database { get; set; }

    /// <summary>
    /// Database info
    /// </summary>
    public DatabaseInfo DbInfo { get; set; }

    /// <summary>
    /// Cdc Table
    /// </summary>
    public Table CdcTable { get; set; }

    /// <summary>
    /// Trigger Generator
    /// </summary>
    public CdcTriggerGenerator TriggerGenerator { get; set; }

    /// <summary>
    /// Db Provider required for querying
    /// </summary>
    public IDbProvider DbProvider { get; set; }

    /// <summary>
    /// Cdc overrides should call base constructor
    /// </summary>
    /// <param name="options"></param>
    public CdcProviderBase(CdcProviderOptions? options)
    {
        // With null options every property stays at its default, including DbProvider, so the
        // caller has to assign them before calling any query method.
        if (options == null)
        {
            return;
        }

        Columns = options.Columns;
        DbInfo = options.DbInfo;

        Table = options.Table;
        PhysicalTable = options.PhysicalTable;

        // PhysicalTableInfo starts as a copy of Table, and its name is replaced only when
        // PhysicalTable is given. Schema loading and triggers then target the physical table,
        // while Table still names the change table and keys the info row.
        PhysicalTableInfo = new TableInfo(Table) { Database = Table.Database };
        if (!string.IsNullOrEmpty(PhysicalTable))
        {
            PhysicalTableInfo.Name = PhysicalTable;
        }

        LowerTime = options.LowerTime;
        UpperTime = options.UpperTime;
        SourceTableAlias = options.SourceTableAlias;
        Database = options.Database;

        // A null DbInfo leaves DbProvider null rather than throwing here.
        DbProvider = DbInfo?.GetProvider();
    }

    /// <summary>
    /// Generates a query to get Cdc rows ordered by Time in Ticks Ascending
    /// </summary>
    /// <returns></returns>
    public virtual SqlQuery GenerateCdcQuery()
    {
        if (!IsCdcEnabled())
        {
            throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.CDCIsNotEnabledOnTheTable.Text, Table.Name));
        }

        // Ensures CdcTable is set before it is used as the FROM table.
        LoadCdcTableInfo();

        SqlQuery query = new SqlQuery(CdcTable);

        query.Select.AddStar();

        // DateTime.MinValue means no lower bound. The window excludes its lower edge and includes
        // its upper edge: with Lower 10:00 and Upper 10:05, a change stamped 10:00 is excluded
        // because the previous window ending at 10:00 already took it, while one stamped 10:05 is
        // included.
        if (LowerTime != DateTime.MinValue)
        {
            // The qualifier BuildCdcTableName(Table) matches the name LoadCdcTableInfo gives
            // CdcTable, so the column resolves against the FROM table.
            query.Where.AddBinaryExpression(new SqlColumn("CpCdcChangeTimestamp", BuildCdcTableName(Table)), new SqlConstant(LowerTime, DataType.Unknown), SqlBinaryOperatorType.GreaterThan);
        }

        // Each key column is equated between SourceTableAlias and the change table. That alias is
        // not added to FROM here, so it only resolves where the surrounding SQL defines it.
        if (Columns != null)
        {
            foreach (string pkname in Columns)
            {
                query.Where.AddBinaryExpression(new SqlColumn(pkname, SourceTableAlias),
                    new SqlColumn(pkname, BuildCdcTableName(Table)), SqlBinaryOperatorType.Equal);
            }
        }

        if (UpperTime != DateTime.MinValue)
        {
            query.Where.AddBinaryExpression(new SqlColumn("CpCdcChangeTimestamp", BuildCdcTableName(Table)), new SqlConstant(UpperTime, DataType.Unknown), SqlBinaryOperatorType.LessThanOrEqual);
        }

        return query;
    }

    /// <summary>
    /// Sets the table lock in database cdc info table
    /// </summary>
    /// <param name="tableLock"></param>
    /// <returns></returns>
    public virtual SqlBase SetTableLock(bool tableLock)
    {
        // Only builds the statement; the caller runs it. It targets the info row whose TABLE_NAME
        // equals Table.SchemaTableName.
        SqlUpdate query = new SqlUpdate(BuildCdcDatabaseTableName());
        ((SqlTable)query.Table).Schema = GetCdcTableSchema();
        ((SqlTable)query.Table).Database = PhysicalTableInfo.Database;

        query.AddSet(ISRUNNING, tableLock);
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);

        return query;
    }

    /// <summary>
    /// Generates a query to update the last run time in database cdc info table
    /// </summary>
    /// <returns></returns>
    public virtual SqlBase GenerateUpdateTimeQuery()
    {
        // Shifts the checkpoint: LAST_PROCESSED becomes UpperTime and PREVIOUS_LASTPROCESSED
        // becomes LowerTime, which lets UndoLastCdcRun step back one run.
        SqlUpdate query = new SqlUpdate(BuildCdcDatabaseTableName());
        ((SqlTable)query.Table).Schema = GetCdcTableSchema();
        ((SqlTable)query.Table).Database = PhysicalTableInfo.Database;

        query.AddSet(LAST_PROCESSED, UpperTime);
        query.AddSet(PREVIOUS_LASTPROCESSED, LowerTime);

        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);

        return query;
    }

    protected virtual SqlQuery? GenerateMaxCdcValueQuery()
    {
        LoadCdcTableInfo();

        SqlQuery query = new SqlQuery(CdcTable);

        // MAX over the change timestamps gives the newest captured change; GetMaxCdcValue runs it.
        query.Select.AddColumn(new SqlFunction("MAX",
            new SqlColumn("CpCdcChangeTimestamp", BuildCdcTableName(Table))));

        return query;
    }

    protected virtual SqlQuery GenerateLastRunCdcValueQuery()
    {
        SqlQuery query = new SqlQuery();

        // Reads this table's checkpoint from the info table in the physical table's database.
        query.Select.AddColumn(new SqlColumn(LAST_PROCESSED));
        query.From.Table = new SqlTable()
            { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema(), Database = PhysicalTableInfo.Database };
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);
        return query;
    }

    /// <summary>
    /// Gets max cdc value for the given table
    /// </summary>
    /// <returns></returns>
    public DateTime GetMaxCdcValue()
    {
        if (!IsCdcEnabled())
        {
            throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.CDCIsNotEnabledOnTheTable.Text, Table.Name));
        }

        var maxRetrievalQuery = GenerateMaxCdcValueQuery();
        var maxRetrievalQueryString = DbProvider.CreateSqlCodeGenerator(maxRetrievalQuery!, DbInfo).GenerateSql();

        var queryResult = DbProvider.ExecuteScalar(maxRetrievalQueryString, DbInfo);
        // A null result falls back to the server's current date. Otherwise the value may arrive as
        // DateTime or DateTimeOffset, and taking .DateTime drops the offset.
        return queryResult == null
            ? DbInfo.GetProvider().GetServerDate(DbInfo)!.Value
            : queryResult is DateTime dateTimeValue ? dateTimeValue : ((DateTimeOffset)queryResult).DateTime;
    }

    /// <summary>
    /// Gets the last processed value from  database cdc info table for the given table.
    /// </summary>
    /// <returns></returns>
    public DateTime GetLastRunCdcValue()
    {
        if (!IsCdcEnabled())
        {
            throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.CDCIsNotEnabledOnTheTable.Text, Table.Name));
        }

        var maxRetrievalQuery = GenerateLastRunCdcValueQuery();
        var maxRetrievalQueryString = DbProvider.CreateSqlCodeGenerator(maxRetrievalQuery!, DbInfo).GenerateSql();

        var queryResult = DbProvider.ExecuteScalar(maxRetrievalQueryString, DbInfo);
        // A null result becomes DateTime.MinValue, which GenerateCdcQuery treats as no lower
        // bound.
        return queryResult == null ? DateTime.MinValue :
            queryResult is DateTime dateTimeValue ? dateTimeValue : ((DateTimeOffset)queryResult).DateTime;
    } 

    /// <summary>
    /// Generates query to add an entry in database cdc info table
    /// </summary>
    /// <returns></returns>
    protected virtual SqlBase AddEntryInDatabaseCdcTable()
    {
        // Defaults to inserting a fresh row. If the info table and this table's row already exist,
        // it instead builds an update that resets LAST_PROCESSED, so re-enabling does not add a
        // second row. The existence checks run while the script list is built, before the
        // create-table script executes, so a first enable gets the insert.
        SqlInsert insertQuery = new SqlInsert(BuildCdcDatabaseTableName(), GetCdcTableSchema());
        ((SqlTable)insertQuery.Table).Database = PhysicalTableInfo.Database;
        insertQuery.AddSet(TABLE_NAME, Table.SchemaTableName);
        // DateTime.MinValue is the stored "never processed" checkpoint.
        insertQuery.AddSet(LAST_PROCESSED, DateTime.MinValue);
        insertQuery.AddSet(ISRUNNING, false);
        SqlBase query = insertQuery;
        if (Convert.ToBoolean(DbInfo.GetProvider().ExecuteScalar(DbInfo.GenerateSql(CdcInfoTableExistsQuery()), DbInfo)))
        {
            var entryExistsQuery = CdcInfoEntryExistsQuery();
            if (Convert.ToBoolean(DbInfo.GetProvider().ExecuteScalar(DbInfo.GenerateSql(entryExistsQuery), DbInfo)))
            {
                // The update path resets only LAST_PROCESSED and leaves ISRUNNING and
                // PREVIOUS_LASTPROCESSED as they were.
                SqlUpdate updateQuery = new SqlUpdate(BuildCdcDatabaseTableName());
                ((SqlTable)updateQuery.Table).Schema = GetCdcTableSchema();
                ((SqlTable)updateQuery.Table).Database = Table.Database;
                updateQuery.AddSet(LAST_PROCESSED, DateTime.MinValue);
                updateQuery.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);
                query = updateQuery;
            }
        }

        return query;
    }


    /// <summary>
    /// Generates query to delete from database cdc info table
    /// </summary>
    /// <returns></returns>
    protected virtual SqlBase DeleteEntryInDatabaseCdcInfoTable()
    {
        // Removes only this table's row; DisableTableCdcQuery decides separately whether to drop
        // the whole info table.
        SqlDelete query = new SqlDelete(BuildCdcDatabaseTableName());
        ((SqlTable)query.Table).Schema = GetCdcTableSchema();
        ((SqlTable)query.Table).Database = Table.Database;
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);

        return query;
    }

    /// <inheritdoc />
    public virtual void EnableTableCdc()
    {
        // All enable scripts share one connection and transaction, and each runs as its own
        // command with DbInfo.CommandTimeOut. Any failure rolls back every script and rethrows.
        using var connection = DbProvider.CreateAndOpenConnection(DbInfo);
        var transaction = connection.BeginTransaction();
        try
        {
            // EnableTableCdcQuery is evaluated here, and it runs its own existence queries through
            // DbProvider while it builds the list.
            foreach (string cdcQuery in EnableTableCdcQuery())
            {
                using var command = DbProvider.CreateCommand(cdcQuery, connection, transaction);
                command.CommandTimeout = DbInfo.CommandTimeOut;
                DbProvider.ExecuteNonQuery(command);
            }
            transaction.Commit();
            connection.Close();
        }
        catch
        {
            transaction.Rollback();
            connection.Close();
            throw;
        }
    }

    /// <inheritdoc />
    public virtual void DisableTableCdc()
    {
        // Mirrors EnableTableCdc: the drop scripts either all commit or all roll back.
        using var connection = DbProvider.CreateAndOpenConnection(DbInfo);
        var transaction = connection.BeginTransaction();
        try
        {
            foreach (string cdcQuery in DisableTableCdcQuery())
            {
                using var command = DbProvider.CreateCommand(cdcQuery, connection, transaction);
                command.CommandTimeout = DbInfo.CommandTimeOut;
                DbProvider.ExecuteNonQuery(command);
            }
            transaction.Commit();
            connection.Close();
        }
        catch
        {
            transaction.Rollback();
            connection.Close();
            throw;
        }
    }

    /// <inheritdoc />
    public virtual string[] EnableTableCdcQuery()
    {
        // Order matters. The schema comes first, then the info table. AddColumnsInCdcTable has to
        // reshape CdcTable before CreateCdcTable scripts it, and the triggers and info row come
        // last.
        LoadCdcTableInfo();

        var queries = new List<string> { CreateCdcSchema() };
        queries.AddRange(CreateDatabaseCdcTable());

        AddColumnsInCdcTable();

        queries.AddRange(CreateCdcTable());

        var options = new CdcTriggerOptions2
        {
            DbInfo = DbInfo,
            DataTable = PhysicalTableInfo,
            CdcTable = CdcTable,
            ChangeColumns = Columns
        };

        // Triggers are generated against the physical table and write into CdcTable, with Columns
        // as the change columns.
        TriggerGenerator = TriggerGeneratorFactory2.Create(options);
        queries.AddRange(TriggerGenerator.Generate(true));

        var query = DbInfo.GenerateSql(AddEntryInDatabaseCdcTable());
        queries.Add(query);

        // Drops empty scripts so that no blank command is executed.
        queries.RemoveAll(x => string.IsNullOrEmpty(x));
        return queries.ToArray();
    }

    /// <inheritdoc />
    public virtual string[] DisableTableCdcQuery()
    {
        LoadCdcTableInfo();

        // Drops the change table, its triggers and this table's info row, and drops the info table
        // only when CheckIfLastEntry holds.
        var queries = new List<string> { DbProvider.GetDropTableScript(CdcTable) };
        var options = new CdcTriggerOptions2
        {
            DbInfo = DbInfo,
            DataTable = PhysicalTableInfo,
            CdcTable = CdcTable,
            ChangeColumns = Columns
        };

        TriggerGenerator = TriggerGeneratorFactory2.Create(options);

        queries.AddRange(TriggerGenerator.GenerateDropTriggers());
        var query = DbInfo.GenerateSql(DeleteEntryInDatabaseCdcInfoTable());
        queries.Add(query);

        // Rows are counted before the delete script runs, so a count of exactly 1 is taken to mean
        // this table's row is the only one left.
        if (CheckIfLastEntry())
        {
            var table = new TableInfo
            {
                Name = BuildCdcDatabaseTableName(),
                Schema = GetCdcTableSchema(),
                Database = CdcTable.Database
            };

            queries.Add(DbProvider.GetDropTableScript(table));
        }

        return queries.ToArray();
    }

    private bool CheckIfLastEntry()
    {
         var query = new SqlQuery();
         // COUNT(*) over the whole info table; 0, 2 or more all give false.
         query.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression("*")));
         query.From.Table = new SqlTable
         {
             Name = BuildCdcDatabaseTableName(),
             Schema = GetCdcTableSchema(),
             Database = Table.Database
         };
         
        return Convert.ToInt32(DbProvider.ExecuteScalar(DbInfo.GenerateSql(query), DbInfo)) == 1;
    }

    /// <summary>
    /// Creates an info table in database to store last cdc checkpoints
    /// </summary>
    /// <returns></returns>
    protected virtual string[] CreateDatabaseCdcTable()
    {
        // TABLE_NAME holds Table.SchemaTableName in up to 150 characters. ID is a system-generated
        // integer, and the two checkpoint columns are nullable DateTime types.
        var cdcInfoTable = new Table
        {
            Name = BuildCdcDatabaseTableName(),
            Schema = GetCdcTableSchema()
        };

        // Add columns to the database info table
        cdcInfoTable.Columns.Add(new TableColumn
        {
            Name = ID,
            DataType = DataType.Integer,
            IsSystemGenerated = true,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.Int32].Name
        });
        cdcInfoTable.Columns.Add(new TableColumn
        {
            Name = TABLE_NAME,
            DataType = DataType.String,
            Length = 150,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.VarChar].Name
        });
        cdcInfoTable.Columns.Add(new TableColumn
        {
            Name = LAST_PROCESSED,
            DataType = DataType.DateTimeWithOffset,
            AllowsNull = true,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.DateTime].Name
        });
        cdcInfoTable.Columns.Add(new TableColumn
        {
            Name = PREVIOUS_LASTPROCESSED,
            DataType = DataType.DateTimeWithOffset,
            AllowsNull = true,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.DateTime].Name
        });
        cdcInfoTable.Columns.Add(new TableColumn
        {
            Name = ISRUNNING,
            DataType = DataType.Boolean,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.Boolean].Name,
            Length = 1
        });
        var cdcInfoTableInfo = DbInfo;
        // The existence check looks in the CDC schema. An existing table yields no scripts,
        // otherwise a create script with a primary key.
        cdcInfoTableInfo.Schema = GetCdcTableSchema();

        return DbProvider.DoesTableExist(cdcInfoTableInfo, cdcInfoTable) ? Array.Empty<string>()
            : DbProvider.GetCreateTableScript(cdcInfoTable, isTemp: false, generatePrimaryKey: true);
    }

    /// <summary>
    /// Generates query to get whether the query should be run for the first time
    /// </summary>
    /// <returns></returns>
    public virtual bool IsFirstRun()
    {
        // True when the checkpoint lookup returns null. A row added by AddEntryInDatabaseCdcTable
        // holds DateTime.MinValue rather than null.
        var maxRetrievalQuery = GenerateLastRunCdcValueQuery();
        var maxRetrievalQueryString = DbProvider.CreateSqlCodeGenerator(maxRetrievalQuery!, DbInfo).GenerateSql();
        var queryResult = DbProvider.ExecuteScalar(maxRetrievalQueryString, DbInfo);
        return queryResult == null;
    }

    /// <summary>
    ///  Generates query to check if cdc operation is running for the table
    /// </summary>
    /// <returns></returns>
    public virtual bool IsTableAlreadyRunning()
    {
        var query = new SqlQuery();
        query.Select.AddColumn(new SqlColumn(ISRUNNING));
        query.From.Table = new SqlTable
        {
            Name = BuildCdcDatabaseTableName(), Database = PhysicalTableInfo.Database,
            Schema = GetCdcTableSchema()
        };
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);
        var maxRetrievalQueryString = DbProvider.CreateSqlCodeGenerator(query, DbInfo).GenerateSql();
        var tableLockStatus = DbProvider.ExecuteScalar(maxRetrievalQueryString, DbInfo);
        // Going through Int16 accepts a bit value returned as bool or number. A null result
        // converts to 0, so a missing row reads as not running.
        return Convert.ToBoolean(Convert.ToInt16(tableLockStatus));
    }

    /// <summary>
    /// Generates a query to check if an entry exists in database cdc info table
    /// </summary>
    /// <returns></returns>
    public virtual bool CdcTableEntryExist()
    {
        var query = CdcInfoEntryExistsQuery();
        return Convert.ToBoolean(DbInfo.GetProvider().ExecuteScalar(DbInfo.GenerateSql(query), DbInfo));
    }

    public virtual bool IsCdcEnabled()
    {
        // Both probes always execute, and each null result converts to false. Only the entry check
        // is skipped by short-circuiting.
        var isCdcOnTable = DbProvider.ExecuteScalar(DbInfo.GenerateSql(GenerateTableCdcStatusQuery()!), DbInfo);
        var doesCdCTableExist = DbProvider.ExecuteScalar(DbInfo.GenerateSql(CdcInfoTableExistsQuery()!), DbInfo);

        return Convert.ToBoolean(isCdcOnTable) && Convert.ToBoolean(doesCdCTableExist) &&
               CdcTableEntryExist();
    }

    private string[] CreateCdcTable()
    {
        // Sets DbInfo.Schema to the CDC schema before checking whether the change table exists,
        // and DbInfo keeps that schema afterwards.
        DbInfo.Schema = GetCdcTableSchema();
        return DbProvider.DoesTableExist(DbInfo, CdcTable) ? Array.Empty<string>()
            : DbProvider.GetCreateTableScript(CdcTable, isTemp: false, generatePrimaryKey: true);
    }

    /// <summary>
    /// Adds the table columns in cdc table
    /// </summary>
    private void AddColumnsInCdcTable()
    {
        // Rebuilds CdcTable's columns from the physical schema, keeping only the listed key
        // columns plus three bookkeeping columns.
        var physicalTable = PhysicalTableInfo.LoadTableSchema(DbInfo);

        CdcTable.Columns.Clear();
        CdcTable.PrimaryKeyConstraintName = string.Empty;

        for (int i = 0; i < Columns.Length; i++)
        {
            // Tries the exact name first, then with underscores read as spaces, so "Order_Id"
            // finds "Order Id". The real name is written back into Columns for the join and
            // triggers.
            var column = physicalTable.Columns.GetValueOrDefault(Columns[i])
                         ?? physicalTable.Columns.GetValueOrDefault(Columns[i].Replace('_', ' '));
            Columns[i] = column.Name;

            var newColumn = new TableColumn(column);

            // The change table holds many rows per source key, so copied key flags are cleared and
            // CpCdcID alone is the primary key.
            if (newColumn.IsPrimaryKey)
            {
                newColumn.IsSystemGenerated = false;
                newColumn.IsPrimaryKey = false;
            }

            CdcTable.Columns.Add(newColumn);
        }

        // The source must have a primary key, and every key column must be among those copied.
        // With key (A, B) and Columns ["A"], it throws DbProviderException.
        if (physicalTable.PrimaryKeyColumns.Count() == 0 || !physicalTable.PrimaryKeyColumns.All(item => CdcTable.Columns.Contains(item)))
        {
            throw new DbProviderException(Selmerel.Localization.Localizable.Messages.PrimaryKeyIsMissingCdc.Text);
        }

        // CpCdcID is the identity key, CpCdcChangeTimestamp feeds the window filters and MAX, and
        // CpCdcAction stores the change type. GetCdcTableColumnNames hides all three.
        CdcTable.Columns.Add(new TableColumn
        {
            Name = "CpCdcID",
            DataType = DataType.Integer,
            IsPrimaryKey = true,
            IsSystemGenerated = true,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.Int64].Name
        });
        CdcTable.Columns.Add(new TableColumn
        {
            Name = "CpCdcChangeTimestamp",
            DataType = DataType.DateTimeWithOffset,
            AllowsNull = false,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.DateTime].Name
        });
        CdcTable.Columns.Add(new TableColumn
        {
            Name = "CpCdcAction",
            DataType = DataType.String,
            Length = 50,
            DbDataTypeName = DbProvider.DbTypeProcessor[CoreDbType.VarChar].Name
        });
    }

    /// <summary>
    /// Loads the Cdc table information
    /// </summary>
    /// <returns></returns>
    protected virtual void LoadCdcTableInfo()
    {
        // Loaded once; later changes to PhysicalTableInfo are not picked up because CdcTable is
        // never reloaded.
        if (CdcTable != null)
        {
            return;
        }

        CdcTable = PhysicalTableInfo.LoadTableSchema(DbInfo);
        CdcTable.Schema = GetCdcTableSchema();
        // The loaded schema is renamed into the CDC schema and change-table name; the columns stay
        // as loaded until AddColumnsInCdcTable replaces them.
        CdcTable.Name = BuildCdcTableName(Table);
    }

    /// <summary>
    /// Resets CDC on table by resetting checkpoint in database cdc info table
    /// and clearing cdc change table
    /// </summary>
    public virtual void ResetCdcOnTable()
    {
        // Runs immediately. It resets the checkpoint to DateTime.MinValue, then truncates the
        // change table as a separate statement outside any transaction.
        SqlUpdate query = new SqlUpdate();
        query.Table = new SqlTable()
            { Name = BuildCdcDatabaseTableName(), Schema = GetCdcTableSchema(), Database = PhysicalTableInfo.Database };

        query.AddSet(LAST_PROCESSED, DateTime.MinValue);
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);
        var queryString = DbInfo.GenerateSql(query);
        DbProvider.ExecuteNonQuery(queryString, DbInfo);


        var deleteQueryString =
            DbProvider.GetTruncateTableScript(new TableInfo()
                { Name = BuildCdcTableName(Table), Schema = GetCdcTableSchema(), Database = PhysicalTableInfo.Database });
        DbProvider.ExecuteNonQuery(deleteQueryString, DbInfo);
    }

    /// <summary>
    /// Undoes the last cdc checkpoint run
    /// </summary>
    public virtual void UndoLastCdcRun()
    {
        SqlUpdate query = new SqlUpdate(BuildCdcDatabaseTableName());
        ((SqlTable)query.Table).Schema = GetCdcTableSchema();
        ((SqlTable)query.Table).Database = Table.Database;

        // Copies the stored previous value, so after a run with Lower 10:00 and Upper 10:05,
        // LAST_PROCESSED goes from 10:05 back to 10:00. Repeating the call changes nothing
        // further.
        query.AddSet(LAST_PROCESSED, new SqlColumn(PREVIOUS_LASTPROCESSED));
        query.Where.AddBinaryExpression(new SqlColumn(TABLE_NAME), new SqlConstant(Table.SchemaTableName), SqlBinaryOperatorType.Equal);

        var queryString = DbInfo.GenerateSql(query);
        DbProvider.ExecuteNonQuery(queryString, DbInfo);
    }

    public IEnumerable<string> GetCdcTableColumnNames()
    {
        // Filters out the three bookkeeping columns that AddColumnsInCdcTable appends.
        bool IsNotCDCInfoColumn(string column) => column != "CpCdcID" && column != "CpCdcChangeTimestamp" && column != "CpCdcAction";

        if (CdcTable == null)
            LoadCdcTableInfo();

        //nothing to do here, cdc table not found
        if (CdcTable == null)
            return new List<string>();

        var query = GenerateReadCDCTableSqlQuery();

        var queryString = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

        using var connection = DbInfo.GetProvider().CreateAndOpenConnection(DbInfo);
        var command = DbInfo.CreateCommand(queryString, connection);
        using var dataReader = DbInfo.GetProvider().ExecuteReader(command);
        var result = new List<string>();
        while (dataReader.Read())
        {
            // Reads the first column of each row, which is the column name from
            // INFORMATION_SCHEMA.COLUMNS.
            result.Add(dataReader.GetString(0));
        }

        // The list is fully read before the reader and connection are disposed, so the deferred
        // Where filters only names already held in memory.
        return result.Where(IsNotCDCInfoColumn);
    }

    private SqlQuery GenerateReadCDCTableSqlQuery()
    {
        var query = new SqlQuery();

        query.Select.AddColumn(new SqlSystemColumn(COLUMN_NAME));
        query.From.Table = new SqlSystemTable() { Name = "COLUMNS", Schema = INFORMATION_SCHEMA };

        // Matches on both name and schema, so a same-named table in another schema is not counted.
        query.Where.AddBinaryExpression(new SqlSystemColumn("TABLE_NAME"), new SqlConstant(CdcTable.Name), SqlBinaryOperatorType.Equal);
        query.Where.AddBinaryExpression(new SqlSystemColumn("TABLE_SCHEMA"), new SqlConstant(CdcTable.Schema), SqlBinaryOperatorType.Equal);

        return query;
    }

    /// <summary>
    /// Generates "Create Schema" query for cdc
    /// </summary>
    /// <returns></returns>
    protected virtual string CreateCdcSchema()
    {
        return DbProvider.GetCreateSchemaScript(GetCdcTableSchema());
    }

    /// <summary>
    /// Generates name of the database cdc info table
    /// </summary>
    /// <returns></returns>
    protected virtual string BuildCdcDatabaseTableName()
    {
        // One fixed name serves every table; rows are told apart by TABLE_NAME.
        return "CDC_CDCTABLESINFO_CP";
    }

    /// <summary>
    /// Generates name of the cdc table
    /// </summary>
    /// <param name="table">which a source table whose name will be used to name cdc table</param>
    /// <returns></returns>
    protected virtual string BuildCdcTableName(TableInfo table)
    {
        // For Schema "dbo" and Name "Orders", this gives "CDC_dbo_Orders_CP". It uses the logical
        // Table's name even when PhysicalTable differs, and RemoveChars(' ') is applied to the
        // name.
        return $"{CDC}_{table.Schema}_{table.Name.RemoveChars(' ')}_{CP}";
    }

    /// <summary>
    /// Generates query to get sys tables info
    /// </summary>
    /// <returns></returns>
    public virtual SqlBase GenerateTableCdcStatusQuery()
    {
        // IsCdcEnabled calls this, so a provider without an override throws NotSupportedException
        // there.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Generates query to check if database cdc info table already exists in database
    /// </summary>
    /// <returns></returns>
    protected virtual SqlBase CdcInfoTableExistsQuery()
    {
        // IsCdcEnabled and AddEntryInDatabaseCdcTable depend on this probe returning a
        // boolean-convertible scalar.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Generates a query to check if an entry exists in database cdc info table
    /// </summary>
    /// <returns></returns>
    protected virtual SqlBase CdcInfoEntryExistsQuery()
    {
        // Used by AddEntryInDatabaseCdcTable and CdcTableEntryExist to detect this table's info
        // row.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the cdc table schema
    /// </summary>
    /// <returns></returns>
    protected virtual string GetCdcTableSchema()
    {
        // One schema holds both the change tables and the shared info table.
        return CDC;
    }
}
