/*
 * Holds a database table of key or full-record rows, which subclasses fill and which is then
 * matched against the destination table. The constructor resolves the provider and the key fields.
 * OnInitialize then names the table and builds the parameterized insert, the Table model and the
 * physical table, in that order. Records arrive through AddRecord until CompleteAdding, and
 * subclasses store them in OnAddRecord. Helpers build DELETE ... [NOT] EXISTS statements and join
 * keys between the destination and this table. Close, Terminate and Dispose drop the table when
 * IsTemp is set. Create picks the subclass for the provider.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal abstract class TempTable : ProcessorBase
{
    protected readonly object _Locker = new();
    /// <summary>
    /// Shared by all instances and raised with Interlocked.Increment, so each table name built in
    /// this process gets a distinct counter value.
    /// </summary>
    private static int _TableId = 0;
    protected readonly DatabaseInfo DbInfo;
    protected readonly TableWriterContext WriterContext;

    protected readonly List<int> KeyFieldIndexes = new();

    /// <summary>
    /// Counts CompleteAdding calls; only the call that raises it to 1 does the work.
    /// </summary>
    private int _CompleteAddingCalled = 0;

    protected IConnectionProvider ConnectionPool;
    protected DbLayoutField[] DataFields;
    protected DbLayout DbLayout;
    protected IDbCommand InsertCommand;
    protected DbLayoutField[] KeyFields;
    protected IDbProvider Provider;
    protected Table Table;

    /// <summary>
    /// When false, TableNamePrefix is used as the table name as is.
    /// </summary>
    public bool CreateUniqueTableName = true;
    /// <summary>
    /// When true, the table holds only the key fields; otherwise it holds all layout fields.
    /// </summary>
    public bool KeysOnly = true;
    protected int BatchCount { get; } = 1_000;
    public string TableNamePrefix;
    public string TableSchema;
    protected IDbTransaction Transaction;

    public bool IsTemp { get; set; } = true;

    protected TempTable(TableWriterContext context)
    {
        WriterContext = context;
        DbInfo = context.DbInfo;
        TableNamePrefix = context.TableNamePrefix;
        Context = context.FlowContext;
        Init(context.KeyFieldNames, context.ConnectionProvider, context.ConnectionProvider.Transaction,
            context.DbLayout);
    }

    protected string TableName { get; private set; }

    public virtual string FullTableName
    {
        get
        {
            // A non-temporary table keeps its plain name, and a temporary one gets the provider's
            // prefix; a prefix "#" and the name "T_1" give "#T_1".
            if (!IsTemp)
                return TableName;
            
            return Provider.TempTablePrefix + TableName;
        }
    }

    protected string TableNameForSql
    {
        get
        {
            // Temporary tables use the provider's temp schema and permanent ones use TableSchema;
            // when the chosen value is empty, the name is built with an empty schema.
            var schemaName = string.Empty;

            if (IsTemp)
            {
                if (!string.IsNullOrEmpty(Provider.TempSchemaName))
                {
                    schemaName = Provider.TempSchemaName;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(TableSchema))
                {
                    schemaName = TableSchema;
                }
            }

            return Provider.BuildTableName(schemaName, FullTableName);
        }
    }

    protected string DestinationTableName =>
        DbLayout.WriterOptions.DbInfo.BuildTableName();

    public bool IsAddingComplete { get; private set; }

    private void Init(string[] keyFieldNames, IConnectionProvider connectionPool, IDbTransaction transaction,
        DbLayout layout)
    {
        ConnectionPool = connectionPool;
        var connection = ConnectionPool.AcquireConnection();
        Provider = DbInfo.GetProvider();
        ConnectionPool.ReleaseConnection(connection);
        Transaction = transaction;
        DbLayout = layout;
        Provider = DbInfo.GetProvider();

        // Key names are resolved to layout positions, and KeyFields keeps the fields in the order
        // the names were given.
        if (keyFieldNames != null)
        {
            SetKeyFieldIndexes(layout, keyFieldNames);
            KeyFields = new DbLayoutField[KeyFieldIndexes.Count];
            for (var i = 0; i < KeyFieldIndexes.Count; i++)
            {
                KeyFields[i] = (DbLayoutField)DbLayout.Fields[KeyFieldIndexes[i]];
            }
        }
    }

    /// <summary>
    /// Builds prefix_processId_machine_counter from the first five characters of the machine name.
    /// Prefix "TMP", process 4120, machine "BUILDSERVER" and counter 3 give "TMP_4120_BUILD_3",
    /// which Common.MakeValidName then adjusts. The counter separates tables within one process,
    /// and the process id separates processes.
    /// </summary>
    public static string CreateTableName(string prefix)
    {
        var shortMachineName = Environment.MachineName.Substring(0, Math.Min(5, Environment.MachineName.Length));
        var interlockedId = Interlocked.Increment(ref _TableId);
        var currentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
        var tableName = $"{prefix}_{currentProcessId}_{shortMachineName}_{interlockedId}";
        tableName = Common.MakeValidName(tableName);
        return tableName;
    }

    private void SetKeyFieldIndexes(BaseLayout layout, string[] keyFields)
    {
        var indexes = keyFields.Select(field => layout.Fields.IndexOf(field));
        foreach (var index in indexes)
        {
            KeyFieldIndexes.Add(index);
        }
    }

    protected virtual void OnCompleteAdding()
    {
    }

    public void CompleteAdding()
    {
        // Interlocked.Increment lets concurrent or repeated calls through only once, so
        // OnCompleteAdding runs at most one time.
        if (Interlocked.Increment(ref _CompleteAddingCalled) != 1)
            return;
        IsAddingComplete = true;
        OnCompleteAdding();
    }

    public void AddRecord(RecordObject record)
    {
        // Adding a record after CompleteAdding throws InvalidOperationException.
        if (IsAddingComplete)
            throw new InvalidOperationException(Localizable.Messages.CannotAddRecordsAfterAddingIsCompleted.Text);

        OnAddRecord(record);
    }

    protected override void OnClose()
    {
        // Completing first makes OnCompleteAdding run before the table is dropped.
        CompleteAdding();
        if (IsTemp)
            DropTable();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && IsTemp)
            DropTable();

        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        if (IsTemp)
            DropTable();

        base.OnTerminate();
    }

    protected override void OnInitialize()
    {
        // A name that is already set is kept, so the table name is built only once.
        if (string.IsNullOrWhiteSpace(TableName))
        {
            TableName = CreateUniqueTableName ? CreateTableName(TableNamePrefix) : TableNamePrefix;
        }

        // DataFields fixes the column order used by the insert command, the Table model and
        // UpdateableFields.
        var fieldsToAdd = KeysOnly ? KeyFields : DbLayout.Fields.Cast<DbLayoutField>().ToArray();

        DataFields = fieldsToAdd;

        // The order matters. CreateTable reads DataFields, and CreateDatabaseTable builds its
        // script from the Table just made, which overrides such as the Redshift sort key also rely
        // on.
        CreateCommand(fieldsToAdd);
        Table = CreateTable();
        CreateDatabaseTable();
    }

    protected abstract void OnAddRecord(RecordObject record);

    public void AddRecords(List<RecordObject> recordList)
    {
        foreach (var record in recordList)
        {
            AddRecord(record);
        }
    }

    /// <summary>
    /// Receives the zero-based column position; the default ignores it and returns the positional
    /// marker "?".
    /// </summary>
    protected virtual string GetParameterMarker(int index)
    {
        return "?";
    }

    private void CreateCommand(IEnumerable<BaseField> fields)
    {
        InsertCommand = Provider.CreateCommand();
        var insert = new SqlInsert(FullTableName, TableSchema);

        var j = 0;
        foreach (var field in fields.Cast<DbLayoutField>())
        {
            // Columns are set by ColumnName while parameters are registered under field.Name, one
            // per column in the same order as the markers.
            insert.AddSet(field.ColumnName, new SqlSnippetExpression(GetParameterMarker(j)));
            Provider.AddParameterType(InsertCommand, field.Name, field.CoreDbType);
            j++;
        }

        InsertCommand.CommandText = DbInfo.GenerateSql(insert);
        InsertCommand.CommandTimeout = DbInfo.CommandTimeOut;
    }

    public void DropTable()
    {
        var connection = ConnectionPool.AcquireConnection();
        // Any failure while dropping is swallowed, and the connection is released in every case.
        try
        {
            var dropTable = new SqlDropTable
            {
                Name = GetTempTable()
            };
            var script = new SqlCommandWithDescription
            {
                ActionName = WriterContext.ActionName,
                Command = dropTable,
                Description = string.Format(Localizable.Strings.P1DroppingTableP0, FullTableName, WriterContext.ActionName)
            };
            ExecuteScript(new[] { script }, connection);

            return;
        }
        catch
        {
            // ignore
        }
        finally
        {
            if (connection != null)
                ConnectionPool.ReleaseConnection(connection);
        }
    }

    protected virtual void CreateDatabaseTable()
    {
        var connection = ConnectionPool.AcquireConnection();

        try
        {
            var script = GenerateCreateTableScript();
            ExecuteScript(script, connection);
        }
        catch (Exception ex)
        {
            // Errors are passed to RaiseUnhandledException instead of being thrown to the caller.
            RaiseUnhandledException(ex);
        }
        finally
        {
            if (connection != null)
                ConnectionPool.ReleaseConnection(connection);
        }
    }

    public virtual SqlCommandWithDescription[] GenerateCreateTableScript()
    {
        var createTableScript = new List<SqlCommandWithDescription>();

        // Each provider statement becomes one described command; the description says "temporary "
        // only when IsTemp is set.
        var scripts = Provider.GetCreateTableScript(Table, IsTemp, true);
        foreach (var command in scripts)
        {
            createTableScript.Add(new SqlCommandWithDescription
            {
                CommandText = command,
                ActionName = WriterContext.ActionName,
                Description = string.Format(Localizable.Strings.P2CreatingP0tableP1, IsTemp ? "temporary " : "",
                    TableNameForSql, WriterContext.ActionName)
            });
        }

        // A key index is added only when keys exist, the provider supports indexes, and the
        // provider is not Redshift, Oracle, Db2 or Access.
        if (KeyFields is { Length: > 0 } && Provider.SupportsIndexes &&
            Provider.ProviderType != DataProviderType.Redshift &&
            Provider.SqlProvider != DataProviderType.Oracle &&
            Provider.SqlProvider != DataProviderType.DB2 &&
            Provider.ProviderType != DataProviderType.MSAccess)
        {
            createTableScript.Add(new SqlCommandWithDescription
            {
                ActionName = WriterContext.ActionName,
                CommandText = GetIndexScript(KeyFields),
                Description = string.Format(Localizable.Strings.P1CreatingIndexOnTableP0, TableNameForSql, WriterContext.ActionName)
            });
        }

        return createTableScript.ToArray();
    }

    private Table CreateTable()
    {
        // A null TableSchema falls back to the provider's temp schema.
        var table = new Table
        {
            Name = FullTableName,
            Schema = TableSchema ?? Provider.TempSchemaName
        };

        // Every column allows nulls and is not system generated; a column the collection already
        // contains is skipped.
        foreach (var column in DataFields.Select(field => new TableColumn(field)
                 {
                     AllowsNull = true,
                     IsSystemGenerated = false
                 }))
        {
            if (!table.Columns.Contains(column))
                table.Columns.Add(column);
        }

        return table;
    }

    private string GetIndexScript(DbLayoutField[] keyFields)
    {
        // The index is named IDX_ plus the table name, for example IDX_TMP_4120_BUILD_3. It is
        // placed in the provider's temp schema, with one column per key field in key order.
        var index = new Selmerel.Core.Index
        {
            TableName = FullTableName,
            TableSchema = Provider.TempSchemaName,
            Name = "IDX_" + TableName,
            Schema = Provider.TempSchemaName,
        };

        foreach (var field in keyFields)
        {
            index.Columns.Add(new IndexColumn
            {
                Name = field.ColumnName
            });
        }

        return Provider.GetCreateIndexScript(index);
    }

    protected void ExecuteScript(IEnumerable<SqlCommandWithDescription> script, IDbConnection connection)
    {
        try
        {
            // Commands run in order on the caller's connection, inside the transaction taken at
            // construction. A DbProviderException becomes a TransferException naming the table;
            // other exceptions pass through.
            foreach (var command in script)
            {
                command.Run(DbInfo, Context.TraceWriter, connection, Transaction);
            }
        }
        catch (DbProviderException ex)
        {
            throw new TransferException(
                string.Format(Localizable.Messages.ErrorCreatingdroppingTemporaryTableP0_P1.Text, Table.FullName,
                    ex.Message), ex);
        }
    }

    public string BuildDeleteStatementForExistsInTempTable()
    {
        return BuildDeleteForTempTable(false);
    }

    public string BuildDeleteStatementForNotExistsInTempTable()
    {
        return BuildDeleteForTempTable(buildForNotIn: true);
    }

    /// <summary>
    /// Produces DELETE FROM destination WHERE [NOT] EXISTS (SELECT 'x' FROM this table WHERE keys
    /// match). With buildForNotIn true, it deletes destination rows that have no matching key here;
    /// with false, it deletes those that have one.
    /// </summary>
    private string BuildDeleteForTempTable(bool buildForNotIn)
    {
        var deleteFromTable = new SqlDelete()
        {
            Table = GetTargetTable()
        };

        var existsQuery = new SqlQuery();
        var tempTable = GetTempTable();
        // The alias equals TableName because the key comparison in GetWhereClauseExpression
        // qualifies the temp-table side with TableName.
        tempTable.Alias = TableName;
        existsQuery.From.Table = tempTable;
        existsQuery.Select.AddConstantColumn("x");
        AddJoinKeysForWhereClause(existsQuery.Where);

        var existsStatement = new SqlExists
        {
            IsNot = buildForNotIn,
            ExistsQuery = existsQuery
        };

        deleteFromTable.Where.AddExpression(existsStatement);

        return DbInfo.GenerateSql(deleteFromTable);
    }

    protected SqlTable GetTargetTable()
    {
        return new SqlTable(DbInfo.TableInfo.Name, DbInfo.TableInfo.Schema);
    }

    protected virtual SqlTable GetTempTable()
    {
        // Temporary tables are referenced without a schema; permanent ones use TableSchema.
        return new SqlTable(FullTableName, IsTemp ? null : TableSchema);
    }

    /// <summary>
    /// mappedElements is indexed in step with DataFields. A field is yielded only when it is mapped
    /// for Update or Upsert, its Index is not a key index, and it is not system generated. The
    /// sequence is lazy, so these checks run during enumeration.
    /// </summary>
    protected IEnumerable<DbLayoutField> UpdateableFields(WritePorts[] mappedElements)
    {
        for (var i = 0; i < DataFields.Length; i++)
        {
            if (!UpdateableField(i))
                continue;

            var field = DataFields[i];
            yield return field;
        }

        bool UpdateableField(int elementIndex)
        {
            if (!mappedElements[elementIndex].HasFlag(WritePorts.Update)
                && !mappedElements[elementIndex].HasFlag(WritePorts.Upsert))
                return false;

            var field = DataFields[elementIndex];

            if (KeyFieldIndexes.Contains(field.Index))
                return false;

            return !field.IsSystemGenerated;
        }
    }

    protected void AddJoinKeysForWhereClause(SqlWhere where)
    {
        where.AddExpression(GetWhereClauseExpression());
    }

    private SqlExpression GetWhereClauseExpression()
    {
        // Chains one equality per key with AND: keys A and B give (dest.A = temp.A) AND (dest.B =
        // temp.B). With no keys, the result stays null.
        SqlExpression expression = null;

        foreach (var field in KeyFields)
        {
            var eqExpression =
                new SqlBinaryOperator(new SqlColumn(field.ColumnName, DbInfo.TableName, DbInfo.TableSchema),
                    new SqlColumn(field.ColumnName, TableName), SqlBinaryOperatorType.Equal);

            expression = expression == null
                ? eqExpression
                : new SqlBinaryOperator(expression, eqExpression, SqlBinaryOperatorType.And);
        }

        return expression;
    }

    protected SqlJoinKey[] GetJoinKeys()
    {
        var keys = new List<SqlJoinKey>();

        foreach (var field in KeyFields)
        {
            // Unlike the WHERE expression, the destination side here carries no schema.
            var tableKey = new SqlColumn(field.ColumnName, DbInfo.TableName);
            var tempTableKey = new SqlColumn(field.ColumnName, TableName);
            var join = new SqlJoinKey
            {
                Left = tableKey,
                Right = tempTableKey
            };
            keys.Add(join);
        }

        return keys.ToArray();
    }

    public static TempTable Create(TableWriterContext writerContext)
    {
        var provider = writerContext.DbInfo.GetProvider();

        // Chooses the subclass by SQL provider type. An unlisted provider gets the bulk-copy table
        // only if it supports both bulk insert and synchronization; otherwise it gets the
        // array-based table.
        return provider.SqlProvider switch
        {
            DataProviderType.SqlServer => new TempTableWithBulkCopyDataReader(writerContext),
            DataProviderType.AzureSql => new TempTableWithBulkCopyDataReader(writerContext),
            DataProviderType.AzureSynapse => new TempTableAzureSynapse(writerContext),
            DataProviderType.PostgreSql => new TempTablePostgreSql(writerContext),
            DataProviderType.MySql => new TempTableMySql(writerContext),
            DataProviderType.Oracle => new TempTableOracle(writerContext),
            DataProviderType.DB2 => new TempTableDb2(writerContext),
            DataProviderType.Netezza => new TempTableNetezza(writerContext),
            DataProviderType.Redshift => new RedshiftTempTableWithBulkCopyDataReader(writerContext),
            DataProviderType.SapHana => new TempTableSapHana(writerContext),
            DataProviderType.SapSqlAnywhere => new TempTableSqlAnywhere(writerContext),
            DataProviderType.Snowflake => new TempTableSnowflake(writerContext),
            DataProviderType.MariaDb => new TempTableMariaDb(writerContext),
            DataProviderType.Vertica => new TempTableVertica(writerContext),
            DataProviderType.AmazonAuroraMySql => new TempTableAuroraMySql(writerContext),
            DataProviderType.AmazonAuroraPostgreSql => new TempTableAuroraPostgreSql(writerContext),
            _ => provider is { SupportsBulkInsert: true, SupportsSynchronization: true }
                ? new TempTableWithBulkCopyDataReader(writerContext)
                : new TempTableWithArray(writerContext)
        };
    }
}
