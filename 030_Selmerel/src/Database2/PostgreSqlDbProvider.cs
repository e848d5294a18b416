/*
 * Adapts the shared database provider to PostgreSQL through Npgsql. Construction sets the
 * capability flags, and the class emits PostgreSQL DDL and SQL fragments with double-quoted
 * identifiers. It reads catalog metadata with its own information_schema and pg_catalog queries,
 * and it moves data in bulk with COPY. Bulk insert streams a DataTable as tab-separated text
 * through COPY FROM STDIN, and bulk upsert reuses that path to fill a temporary table before
 * running an UPDATE and an INSERT against the target. Metadata requests enter through GetSchema,
 * which picks a query builder by collection name and then post-processes column rows. Vector
 * support registers pgvector types globally, picks an index access method the server reports, and
 * decodes vector values on read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Npgsql;

namespace Selmerel.Database2
{
    public class PostgreSqlDbProvider : DbProviderBase, ISupportsMultipleBulkLoadFormats, IRequiresBulkLoadClientAndServerFilePaths, ISupportVectorIndexing, ISupportsBulkUpsert, ISupportsIdentitySequence
    {
        public PostgreSqlDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            // Init runs after the base constructor has finished, so every flag it assigns replaces
            // whatever default the base class set.
            Init();
        }

        public override bool HandleDateTimeAsTimeStamp => true;

        public override int MaxTableNameLength => 128;

        public override int MaxColumnNameLength => 64;

        public override string TempTablePrefix => string.Empty;

        /// <summary>
        /// Dimension given to embedding columns whose Length is still zero when their type string
        /// is built; see ValidateVectorTypeLength.
        /// </summary>
        private int DefaultVectorDimension => 1536;

        protected override string DataTypeColumnName => "data_type";

        /// <summary>
        /// Column of information_schema.columns that holds the underlying type name; GetDbDataType
        /// reads it when data_type only says USER-DEFINED.
        /// </summary>
        protected string UDT_Name => "udt_name";

        public override int DefaultPort => 5432;

        public override bool SupportsSequenceObjects => true;

        public override bool SupportsSystemGeneratedKeys => true;

        /// <summary>
        /// A new list is built on every access, so a caller that changes the returned list does not
        /// change what later callers see.
        /// </summary>
        public virtual List<BulkLoadDataFormat> SupportedFormats => new()
        {
            BulkLoadDataFormat.Csv,
            BulkLoadDataFormat.Delimited,
            BulkLoadDataFormat.Binary
        };

        private void Init()
        {
            Name = "Postgre SQL";
            _ProviderType = DataProviderType.PostgreSql;
            CanRead = CanWrite = true;

            SupportsDatabaseList = true;
            CurrentDateSql = "SELECT CURRENT_TIMESTAMP";
            CurrentDateFunction = "CURRENT_TIMESTAMP";
            // In PostgreSQL, AT TIME ZONE 'UTC' on a timestamp with time zone gives the UTC clock
            // time as a timestamp without zone.
            CurrentUtcDateFunction = "CURRENT_TIMESTAMP " +
                "AT TIME ZONE 'UTC'";
            SupportsForwardEngineering = true;
            SupportsReverseEngineering = true;
            SupportsSynchronization = true;
            SupportsUpsert = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            SupportsRepository = true;
            AllowsSpacesInNames = false;
            SupportsTempFileBasedBulkLoad = true;
            AllowsCaseSensitiveFieldNames = true;
            PushdownInfo = new PostgreSqlPushdownInfo();
            SupportsIndexIncludeColumns = true;
            // With BooleanIsInteger false, booleans are written as true/false literals;
            // GetDatabaseString relies on this.
            BooleanIsInteger = false;
            // PostgreSQL can roll back DDL, but this flag tells the shared layer not to wrap
            // schema changes in transactions for this provider.
            SupportsDDLTransactions = false;
            SupportsUpdateWithTempTable = true;
            SupportsDatabaseCdc = true;
            SupportsMappableConnectionString = true;
            // This registration goes through the process-wide Npgsql type mapper, so it applies to
            // connections built afterwards and lets GetEmbeddingValue read pgvector values as
            // Pgvector.Vector.
            NpgsqlConnection.GlobalTypeMapper.UseVector();
        }

        public override string LimitRecords()
        {
            // Limit comes from the base class; GetSelectScript appends this clause after FROM,
            // since PostgreSQL has no TOP keyword.
            return $"LIMIT {Limit}";
        }

        protected override List<string> DateTimeExprKeywords()
        {
            // The base class uses these PostgreSQL date and time type and function names to
            // recognise date/time expressions.
            return new()
            {
                "date", "interval", "time", "timestamp",
                "age", "clock_timestamp", "current_date",
                "current_time", "current_timestamp", "date_part",
                "date_trunc", "justify_days", "justify_hours",
                "justify_interval", "localtime", "localtimestamp",
                "timeofday", "now"
            };
        }

        public override StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            try
            {
                // Names are collected in server order; an empty collection means the query matched
                // no database.
                var databaseNames = new StringCollection();

                using (var connection = dbInfo.CreateAndOpenConnection())
                {
                    // Template databases such as template0 and template1 are filtered out so that
                    // only databases a user would pick are listed.
                    using (var command = CreateCommand("SELECT datname FROM pg_database WHERE datistemplate = false", connection))
                    {
                        command.CommandTimeout = dbInfo.CommandTimeOut;
                        using (var reader = ExecuteReader(command, connection))
                        {
                            while (reader.Read())
                            {
                                databaseNames.Add(reader.GetString(0));
                            }

                            return databaseNames;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, from connecting or from reading, reaches the caller as
                // DbProviderException with the original exception kept as inner.
                throw new DbProviderException(exception.Message, exception);
            }
        }

        public override string GetRenameTableScript(TableInfo info, string newName)
        {
            // ALTER TABLE ... RENAME TO takes a bare name and keeps the table in its schema, so
            // only the new name is quoted and no schema is added.
            return $"ALTER TABLE {BuildTableName(info)} RENAME TO \"{newName}\"";
        }

        public override void VerifyDataType(VerificationContext context, IColumn column)
        {
            // A column without a database type first gets the default for its core type, so the
            // base checks and the numeric length check below have a type name to test.
            if (string.IsNullOrEmpty(column.DbDataTypeName))
            {
                SetDefaultDbType(column);
            }

            base.VerifyDataType(context, column);

            // This runs after the base checks, so its message is added to whatever the base
            // already reported.
            VerifyNumericColumnLength(context, column);
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            base.VerifyDatabaseInfo(info, CheckForDatabase);
            if (string.IsNullOrEmpty(info.Server))
            {
                throw new DbProviderException(Localizable.Messages.ServerNotSelected.Text);
            }

            // The non-short-circuit & is harmless here because both operands are plain booleans;
            // the database is only required when CheckForDatabase is true.
            if (string.IsNullOrEmpty(info.Database) & CheckForDatabase)
            {
                throw new DbProviderException(Localizable.Messages.DataModelNotSelected.Text);
            }
        }

        public override IVectorDbProvider2 CreateVectorDbProvider(DatabaseInfo dbInfo, string tableName)
        {
            return new PostgresqlVectorProvider(dbInfo, tableName);
        }

        protected virtual void VerifyNumericColumnLength(VerificationContext context, IColumn column)
        {
            // PostgreSQL caps NUMERIC precision at 1000, so a NUMERIC column with Length 1001 or
            // more gets an error. The message passes 1001 as the bound that the length must stay
            // below.
            if (column?.CoreDbType == CoreDbType.Decimal &&
                column?.DbDataTypeName == "NUMERIC" &&
                column?.Length > 1000)
            {
                context.Messages.Add(new VerificationError(string.Format(Selmerel.Localization.Localizable.Messages.ColumnP0LengthShouldBeLessThanP1ForDBTypeP2.Text, column.Name, 1001, column.DbDataTypeName)));
            }
        }


        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // DateTime.MinValue acts as the empty date and becomes an unquoted SQL null. Other
            // values become quoted literals with microsecond precision, matching PostgreSQL's
            // timestamp resolution, and use the invariant culture so the separators do not depend
            // on machine locale.
            return dateTime == DateTime.MinValue ? "null" : $"'{dateTime.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)}'";
        }

        public override IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo, IServerComponentHost host = null, HostConnectionUsage hostUsage = HostConnectionUsage.None)
        {
            // The base opens the connection; the schema is then applied to that live session.
            var conn = base.CreateAndOpenConnection(dbInfo, host, hostUsage);

            // if the schema name is not null, we want to set the schema
            if (!string.IsNullOrWhiteSpace(dbInfo.Schema))
            {
                // SET SCHEMA sets the session search_path in PostgreSQL, so unqualified table
                // names on this connection resolve to dbInfo.Schema first. The name is embedded as
                // an escaped literal.
                ExecuteNonQuery("SET SCHEMA '" + EscapeLiteral(dbInfo.Schema) + "'", conn);
            }

            return conn;
        }

        public override string GetDatabaseString(object val, DatabaseInfo dbInfo = null)
        {
            // Booleans become true/false keywords instead of the integer form other providers may
            // use; every other value goes to the base formatting.
            if (val is bool boolVal)
                return boolVal ? "true" : "false";

            return base.GetDatabaseString(val, dbInfo);
        }

        public override object ProcessParamValue(object value, DataType dataType = DataType.Unknown)
        {
            // Only DateTimeWithOffset parameters holding a real DateTimeOffset are handled here;
            // everything else uses the base conversion.
            if (dataType != DataType.DateTimeWithOffset)
                return base.ProcessParamValue(value, dataType);

            if (value is not DateTimeOffset dateValue)
                return base.ProcessParamValue(value, dataType);

            // MinValue is the empty marker and becomes DBNull. Other values are converted to UTC,
            // so an offset of +02:00 at 10:00 is sent as 08:00 with zero offset.
            return dateValue == DateTimeOffset.MinValue ? DBNull.Value : dateValue.ToUniversalTime();
        }

        // BIG NOTE, it is not clear why the datetime value isnt treated as unspecified in the reader itself, so we can specify specific tables/columns as UTC without hacking it here
        // Perhaps there is another method which is more localized for this specific hack
        public override int ExecuteNonQuery(IDbCommand command)
        {
            // Before execution, every Npgsql parameter typed Timestamp (without time zone) is
            // rewritten so that its DateTime has Kind Unspecified. The value is then sent as a
            // plain clock time with no zone conversion. Parameters that are null, DBNull or of
            // another type pass through untouched.
            foreach (var parameter in command.Parameters)
            {
                if (parameter is not NpgsqlParameter sqlParam)
                    continue;

                if (sqlParam.NpgsqlValue is null)
                    continue;

                if (sqlParam.NpgsqlDbType != NpgsqlTypes.NpgsqlDbType.Timestamp)
                    continue;

                if (sqlParam.NpgsqlValue is DBNull)
                    continue;


                object value = sqlParam.NpgsqlValue;
                // A DateTimeOffset keeps only its clock part: 10:00+02:00 becomes 10:00, and the
                // offset is dropped rather than applied.
                if (sqlParam.NpgsqlValue is DateTimeOffset dtValue)
                    value = dtValue.DateTime;

                sqlParam.NpgsqlValue = DateTime.SpecifyKind((DateTime)value, DateTimeKind.Unspecified);
            }

            return base.ExecuteNonQuery(command);
        }

        public override void ExecuteBulkCommandInsert(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                PerformBulkInsert(connection, options);
            }
            catch (DbException exception)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorInBulkInsertCommand_P0.Text, exception.Message), exception);
            }
        }

        private void BulkCopyToTable(IDbConnection connection, string tableName, DataTable dataTable)
        {
            // Column order comes from the DataTable, and the same sequence is used for the COPY
            // column list and for each row's values, so the two always line up.
            var columnNames = dataTable?.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            if (columnNames == null || !columnNames.Any())
            {
                return;
            }

            string quotedColumnNames = string.Join(", ", columnNames.Select(name => "\"" + name + "\""));
            // The table name is used exactly as passed, so callers must supply it already quoted
            // or schema-qualified as needed. Disposing the writer at the end of the using block is
            // what completes the COPY on the server.
            using (var textWriter = ((NpgsqlConnection)connection).BeginTextImport($"COPY {tableName} ({quotedColumnNames}) FROM STDIN"))
            {
                if (dataTable == null) return;
                foreach (DataRow row in dataTable.Rows)
                {
                    var values = new List<string>();
                    foreach (string name in columnNames)
                    {
                        var value = row[name];
                        // COPY text format uses the tab as its field separator and \N for null;
                        // booleans go as 1/0 and DateTimes with six fractional digits in the
                        // invariant culture.
                        if (value == DBNull.Value || value == null)
                        {
                            values.Add("\\N");
                        }
                        else if (value is bool boolValue)
                        {
                            values.Add(boolValue ? "1" : "0");
                        }
                        else if (value is DateTime dateTimeValue)
                        {
                            values.Add(dateTimeValue.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture));
                        }
                        else if (value is float[] vector)
                        {
                            // An empty float array is stored as null. Otherwise the array is
                            // written in pgvector's bracket form, so { 1.5, 2 } becomes [1.5,2];
                            // the G format with the invariant culture keeps the decimal point.
                            if (vector.Length == 0)
                            {
                                values.Add("\\N");
                                continue;
                            }
                            var vectorString = "[" + string.Join(",", vector.Select(f => f.ToString("G", CultureInfo.InvariantCulture))) + "]";
                            values.Add(vectorString);
                            continue;
                        }
                        else
                        {
                            // Escape delimiter and newline characters by prepending a backslash
                            string escapedValue = value.ToString()
                                      .Replace("\\", "\\\\")  // First escape backslash itself
                                      .Replace("\t", "\\t")   // Then escape tab
                                      .Replace("\n", "\\n")   // Then escape newline
                                      .Replace("\r", "\\r");  // Then escape carriage return
                            values.Add(escapedValue);
                        }
                    }
                    // One line per DataRow: the values are joined by tabs, and WriteLine supplies
                    // the row terminator.
                    string line = string.Join("\t", values);
                    textWriter.WriteLine(line);
                }
            }
        }

        private void PerformBulkInsert(IDbConnection connection, BulkInsertOptions options)
        {
            try
            {
                BulkCopyToTable(connection, options.TableName, options.DataTable);
            }
            catch (Exception e)
            {
                // Any failure during the copy, including a failed cast of the connection to
                // NpgsqlConnection, is rethrown as DbProviderException carrying only the message.
                throw new DbProviderException(e.Message);
            }
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorPostgreSql(sql, this, dbInfo);
        }

        public override ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
        {
            return new PostgreSqlCdcProvider(options);
        }

        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var sb = new StringBuilder();
            bool isFirst = true;
            // Column definitions are separated by " , " and each is followed by a newline, which
            // gives one column per line in the script.
            foreach (TableColumn field in table.Columns)
            {
                if (isFirst)
                    isFirst = false;
                else
                    sb.Append(" , ");

                sb.Append(GetCreateColumnScript(field));
                sb.Append("\n");
            }


            // Temporary tables use the unqualified quoted name with GLOBAL TEMPORARY; permanent
            // tables are schema-qualified when a schema is set.
            var script = isTemp
                ? $"CREATE GLOBAL TEMPORARY TABLE \"{table.Name}\"\n ({sb})\n"

                : $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( {sb} )\n\n";
                    
            if (!generatePrimaryKey)
                return new[] {script};

            // The result holds one, two or three statements in execution order. The table comes
            // first, then the primary key, then the sequence script. Temporary tables and tables
            // without a primary key get only the CREATE, and the sequence script is added only
            // together with a primary key.
            return !isTemp && table.ContainsPrimaryKey
                ? table.ContainsSequenceColumn
                    ? new[] {script, GetCreatePrimaryKeyScript(table), GetSequenceObjectScript(table), }
                    : new[] {script, GetCreatePrimaryKeyScript(table)}
                : new[] { script };
        }

        public override string GetCreateSchemaScript(string schemaName)
        {
            // An empty or null schema name produces an empty script instead of a statement; IF NOT
            // EXISTS makes repeated runs harmless.
            return !string.IsNullOrEmpty(schemaName)
                       ? $"CREATE SCHEMA IF NOT EXISTS \"{schemaName}\"\n"
                       : string.Empty;
        }

        protected override string GetCreateColumnScript(TableColumn column)
        {
            // Only system-generated columns are rewritten. PostgreSQL serial types create and
            // attach their own sequence, so the column definition carries just the name and type.
            if (!column.IsSystemGenerated)
                return base.GetCreateColumnScript(column);

            // Convert SQL Server column types to PostgreSQL serial types
            string dataType = column.DbDataTypeName switch
            {
                "BIGINT" => "BIGSERIAL",
                "SMALLINT" => "SMALLSERIAL",
                _ => "SERIAL" // Default to SERIAL for INT
            };

            return $"\t{BuildColumnName(column.Name)} {dataType}";
        }

        public override string GetColumnTypeString(IColumn column)
        {
            // This may write a default dimension into column.Length, so the vector length below
            // and in the base formatting sees the filled-in value.
            ValidateVectorTypeLength(column);

            string length = $" ({column.Length})";
            // For the time types, the precision has to come right after the TIMESTAMP or TIME
            // keyword and before any zone clause. For example, TIMESTAMP WITH TIME ZONE with
            // Length 3 becomes TIMESTAMP (3) WITH TIME ZONE. Matching is on the upper-cased name,
            // so lower-case input is recognised too.
            switch (column.DbDataTypeName.ToUpper())
            {
                case "TIMESTAMP":
                    return "TIMESTAMP" + length;
                case "TIMESTAMP WITH TIME ZONE":
                    return "TIMESTAMP" + length + " WITH TIME ZONE";
                case "TIMESTAMP WITHOUT TIME ZONE":
                    return "TIMESTAMP" + length + " WITHOUT TIME ZONE";
                case "TIME":
                    return "TIME" + length;
                case "TIME WITH TIME ZONE":
                    return "TIME" + length + " WITH TIME ZONE";
                case "TIME WITHOUT TIME ZONE":
                    return "TIME" + length + " WITHOUT TIME ZONE";
                default:
                    return base.GetColumnTypeString(column);
            }
        }

        private void ValidateVectorTypeLength(IColumn column)
        {
            // Embedding vector columns with no length get DefaultVectorDimension. This changes the
            // column object itself, not just the generated text.
            if (column.DataType.IsEmbeddingVectorType() && column.Length == 0)
                column.Length = DefaultVectorDimension;
        }

        public override string GetDefaultScript(string value, DataType type)
        {
            if (IgnoreDefault)
                return string.Empty;

            // The SQL Server style getdate() default is turned into PostgreSQL's CURRENT_DATE,
            // which holds only the date part.
            if (value == "getdate()")
                value = "CURRENT_DATE";

            // isquoted is true only when the value neither starts nor ends with a single quote. A
            // String value abc then becomes DEFAULT 'abc' with inner quotes doubled, while 'abc'
            // is emitted unchanged as DEFAULT 'abc'.
            var isquoted = !value.StartsWith("'") &&
                !value.EndsWith("'");

            if (type == DataType.String
                && isquoted)
                return $" DEFAULT '{value.Replace("'", "''")}'";

            // Guid defaults are always wrapped in quotes, so a bare uuid text becomes a string
            // literal that PostgreSQL casts to uuid.
            if (type == DataType.Guid)
                return $" DEFAULT '{value}'";

            return $" DEFAULT {value}";
        }

        public override string GetDropForeignKeyScript(ForeignKey foreignKey)
        {
            return "ALTER TABLE IF EXISTS "
                + BuildTableName(foreignKey.Table) + " DROP CONSTRAINT IF EXISTS " + BuildForeignKeyName(foreignKey);
        }

        public override string GetDropIndexScript(Selmerel.Core.Index index)
        {
            // A primary key has to be dropped as a constraint of the table; other indexes get the
            // INDEX keyword. The single-argument BuildTableName is used only to double-quote the
            // index name.
            string indexOrConstraint = index.IsPrimaryKeyConstraint ? "CONSTRAINT" : "INDEX";

            return $"ALTER TABLE IF EXISTS {BuildTableName(index.TableName)} DROP {indexOrConstraint} IF EXISTS {BuildTableName(index.Name)}";
        }

        public override string GetDropTableScript(TableInfo tableInfo)
        {
            // CASCADE also drops objects that depend on the table, such as views and foreign keys
            // in other tables, so the statement does not fail on dependents.
            return "DROP TABLE IF EXISTS " + BuildTableName(tableInfo) + " CASCADE";
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return "TRUNCATE TABLE " + BuildTableName(tableInfo) + "\n";
        }

        public override string GetUtcNowMinusIntervalScript(int seconds)
        {
            // For example, 90 yields CURRENT_TIMESTAMP - INTERVAL '90 seconds'.
            return $"CURRENT_TIMESTAMP - INTERVAL '{seconds} seconds'";
        }

        public string GetVectorIndexingScript(Table table, DatabaseInfo dbInfo)
        {
            var constructScript = new StringBuilder();
            // The server's index access methods are fetched once, over a separate connection, and
            // reused for every vector column of the table.
            var indexers = GetAvailableIndexers(dbInfo);

            var tableColumns = table.Columns.Where(col => col.DataType.IsEmbeddingVectorType());
            foreach (var col in tableColumns)
            {
                // The index name is built from the raw table and column names without quoting; IF
                // NOT EXISTS lets the script be rerun.
                var indexName = $"idx_{table.Name}_{col.Name}";
                var indexType = GetIndexDefinition(col, indexers);

                // A vector column for which no usable access method exists stops the whole script
                // with NotSupportedException, so a partly built script is never returned.
                if (string.IsNullOrWhiteSpace(indexType))
                    throw new NotSupportedException(string.Format(Localizable.Messages.NoSuitableIndexerFoundForVectorTypeP0onFieldP1.Text, col.DataType, col.Name));

                constructScript.AppendLine($"CREATE INDEX IF NOT EXISTS {indexName} ON {table.Name} {indexType};");
            }

            return constructScript.ToString();
        }

        private string? GetIndexDefinition(TableColumn field, StringCollection indexers)
        {
            // TsVector uses GIN when the server offers it. Other vector types prefer the
            // "vectors" access method, then hnsw, with L2 operators named after the lower-case
            // data type, for example "vector_l2_ops".
            string? indexType = field.DataType == DataType.TsVector
                ? DefineVectorSingleIndex()
                : DefineOtherVectorIndex();

            return indexType;


            string? DefineOtherVectorIndex()
            {
                // The order of the array sets the preference: if the server offers both vectors
                // and hnsw, vectors is chosen. If it offers neither, null is returned and the
                // caller throws.
                string algoName = new[] { "vectors", "hnsw" }
                      .FirstOrDefault(index => indexers.Contains(index)) ?? string.Empty;

                if (string.IsNullOrWhiteSpace(algoName))
                    return null;

                return $"USING {algoName}(\"{field.Name}\" {field.DataType.ToString().ToLower()}_l2_ops)";
            }

            string? DefineVectorSingleIndex()
            {
                // Without the gin access method no index definition can be given for a TsVector
                // column, and null is returned.
                if (!indexers.Contains("gin"))
                    return null;

                return $"USING gin(\"{field.Name}\")";
            }
        }
        public StringCollection GetAvailableIndexers(DatabaseInfo dbInfo)
        {
            using (var connection = CreateAndOpenConnection(dbInfo))
            {
                // In pg_am, amtype 'i' marks index access methods such as btree, gin or hnsw, as
                // opposed to table access methods; extension methods appear here once installed.
                var availableIndexesServerQuery = "SELECT amname FROM pg_am WHERE amtype = 'i';";

                using (var indexersCmd = CreateCommand(availableIndexesServerQuery, connection, dbInfo))
                {
                    var indexers = new StringCollection();

                    using (var reader = ExecuteReader(indexersCmd))
                        while (reader.Read())
                            indexers.Add(reader.GetString(0));

                    return indexers;
                }
            }
        }

        public override string BuildGetNextReadyToStartQuery(int batchSize = 1, string schema = null)
        {
            // Each call recreates the plpgsql function and then selects from it, so the returned
            // text has two statements. The function locks the lowest-Id row in DropCompleted with
            // FOR UPDATE and flips it to JobQueued, checking the status again in the UPDATE, then
            // returns that row. If no row qualifies, the result is an empty composite, and the
            // outer WHERE "Id" > 0 turns that into zero rows. batchSize is inserted as the LIMIT
            // of the lookup.
            return $@"CREATE OR REPLACE FUNCTION GetNextFileDrop()
        RETURNS ""public"".""PendingFileDrop"" AS
        $$
        DECLARE  
            Result ""public"".""PendingFileDrop"";
		    PFId integer = (SELECT ""Id"" 
            FROM ""PendingFileDrop""
            WHERE ""Status"" = 'DropCompleted'
		    ORDER BY ""Id""
            LIMIT {batchSize}
		    FOR UPDATE);
        BEGIN
            IF PFId > 0 THEN
            UPDATE ""PendingFileDrop""
            SET ""Status"" = 'JobQueued'
			WHERE ""Id"" = PFId
            AND ""Status"" = 'DropCompleted'
            RETURNING * into Result;
		END IF;
        return Result;
        END;
        $$ LANGUAGE plpgsql;
        Select ""Id"", ""JobId"", ""DroppedFilePath"",
			""RenamedFilePath"", ""ScheduledTaskId"", ""CreateDtTm"",""CreatedBy"",
			""Status"", ""LastMonitored"", ""LastMonitoringServer"",
			""IsFileMissing"", ""ErrorInfo"", ""SubmissionId"", ""UniqueKey"" from GetNextFileDrop() where ""Id"" > 0;";
        }

        public override string GetPurgeQuery()
        {
            // The text holds {0}, {1} and {2} slots for statements that are filled in later with
            // string formatting; it has no other braces. A DO block cannot return rows, so its
            // counts go into a temporary table that is dropped on commit and read by the trailing
            // SELECT. Trace: LoopVar starts at 1, so the outer body runs once. The EXIT fires
            // there only when nothing was removed. Otherwise TotalCount takes that pass's count
            // and LoopVar ends at 2.
            var query = @"DO $$
DECLARE  
   Countt BIGINT;
   RowCount BIGINT;
   TotalCount BIGINT = 0;
   LoopVar BIGINT = 1;
   TracePurged BIGINT = 1;
   TraceLoopCount BIGINT = 0;
BEGIN  
   WHILE loopVar <= 1
        LOOP
			Countt = 0;
			{0};
            GET DIAGNOSTICS RowCount = ROW_COUNT;
			Countt = Countt + RowCount;
			{1};
            GET DIAGNOSTICS RowCount = ROW_COUNT;
			Countt = Countt + RowCount;

			WHILE TracePurged > 0 AND TraceLoopCount <= 5
        		LOOP
					TraceLoopCount = TraceLoopCount + 1;
					{2};
					GET DIAGNOSTICS RowCount = ROW_COUNT;
                    TracePurged = RowCount;	
					Countt = Countt + TracePurged;
				END LOOP;
			IF Countt = 0 OR LoopVar >= 5 THEN
        		EXIT;  
    		END IF;
			LoopVar = LoopVar + 1;
			TotalCount = TotalCount + Countt;
		END LOOP;
create temporary table _selmerelTempTbl on commit drop as 
SELECT TotalCount, LoopVar;
END $$;
select * from _selmerelTempTbl;";
            return query;
        }

        public override string BuildForeignKeyName(ForeignKey key)
        {
            // The constraint name wins over the logical name when both are set.
            var name = key.ConstraintName ?? key.Name;

            return $"\"{name}\"";
        }

        public override string GetDropPrimaryKeyScript(Selmerel.Core.Table table)
        {
            // A table with no recorded constraint name yields null instead of a script, so callers
            // must allow for a missing statement.
            if (string.IsNullOrWhiteSpace(table.PrimaryKeyConstraintName))
                return null;

            // Postgres constraint names do not specify the schema on which the table is located
            // They automatically assume it is on the schema on which table is located.
            return $" ALTER TABLE {BuildTableName(table)} " +
                   $"DROP CONSTRAINT IF EXISTS {BuildTableName(table.PrimaryKeyConstraintName)}\n";
        }


        public override IDbConnection CreateConnection(DatabaseInfo dbinfo)
        {
            if (string.IsNullOrEmpty(dbinfo.Database))
            {
                // PostgreSQL always connects to some database, so an empty name is replaced with
                // template1, which exists in every cluster. This writes into the caller's
                // DatabaseInfo as well.
                dbinfo.Database = "template1";
            }
            return base.CreateConnection(dbinfo);
        }

        protected override string BuildColumnName(string columnName, bool caseSensative)
        {
            // Identifiers are always double-quoted, whatever caseSensative says, so PostgreSQL
            // keeps their case exactly.
            return $"\"{columnName}\"";
        }

        public override string BuildTableName(TableInfo info)
        {
            return BuildTableName(info.Schema, info.Name);
        }

        public override string BuildColumnName(string tableName, string columnName)
        {
            // With a table name the result is "T"."C"; without one it is just "C".
            return !String.IsNullOrEmpty(tableName) ? $"\"{tableName}\"." + $"\"{columnName}\"" : $"\"{columnName}\"";
        }

        public override string BuildTableName(string tableName)
        {
            return $"\"{tableName}\"";
        }

        public override string BuildTableNameWithoutDoubleQoutes(string tableName)
        {
            // Returns the name unchanged, with null turned into an empty string, for places that
            // need the raw identifier.
            return tableName ?? "";
        }

        public override string BuildTableName(string schema, string tableName)
        {
            return String.IsNullOrEmpty(schema) ? $"\"{tableName}\"" : $"\"{schema}\"." + $"\"{tableName}\"";
        }

        public override string BuildTableName(string server, string database, string schema, string tableName)
        {
            // Server and database are dropped because PostgreSQL cannot refer to tables in another
            // database; only schema and name are used.
            return BuildTableName(schema, tableName);
        }

        public override string GetParameterMarker(string name)
        {
            // Markers use the colon prefix with the name lower-cased, so Id and ID both give :id.
            // Names that differ only in case therefore collide.
            return ":" + name.ToLower();
        }

        public override string GetParameterName(string nameSuffix)
        {
            return ":" + nameSuffix.ToLower();
        }

        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            // The column is qualified by table only; the schema and dbInfo play no part, so
            // "T"."C" refers to whichever T the search path finds.
            return $"\"{tableName}\"." + $"\"{columnName}\"";
        }

        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            string sql;
            // Restriction slots differ by collection. TABLES reads [0] as schema. COLUMNS reads
            // [0] catalog, [1] schema and [2] table. PRIMARYKEYS reads [0] schema and [1] table,
            // with the catalog taken from the connection. FOREIGNKEYS reads [2] schema and [3]
            // table. INDEXES reads [0] schema and [2] table.
            switch (schemaName)
            {
                case "TABLES":
                    sql = BuildTablesSql(connection, restrictions[0]);
                    break;
                case "COLUMNS":
                    sql = BuildColumnsSql(restrictions);
                    break;
                case "PRIMARYKEYS":
                    sql = BuildPrimaryKeySql(connection, restrictions);
                    break;
                case "FOREIGNKEYS":
                    sql = BuildForeignKeySql(restrictions);
                    break;
                case "INDEXES":
                    sql = BuildIndexesSql(restrictions);
                    break;
                default:
                    sql = string.Empty;
                    break;
            }

            // Collections with no builder here go to the base implementation unchanged, and so
            // skip ProcessTable as well.
            if (string.IsNullOrEmpty(sql)) return base.GetSchema(connection, schemaName, restrictions);

            var table = BuildDataTable(connection, sql);

            // Post-processing has to happen before the table is returned, because callers read
            // identity flags and cleaned defaults from these rows.
            ProcessTable(table, schemaName);

            return table;
        }

        protected override void PopulateForeignKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
            // Outgoing keys come from the base, and the extra query below then looks for keys that
            // point at this table from elsewhere.
            base.PopulateForeignKeys(info, connection, table);
            PopulateReferencingForeignKeys(info, connection, table);
        }

        protected override void PopulateReferencingForeignKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
            try
            {
                // A table with no schema is treated as living in public when the ForeignKey
                // objects are built.
                var schema = string.IsNullOrEmpty(table.Schema) ? "public" : table.Schema;
                var query = "SELECT tc.table_schema, tc.constraint_name, tc.table_name, kcu.column_name, " +
                    "ccu.table_name AS foreign_table_name, ccu.column_name AS foreign_column_name " +
                    "FROM information_schema.table_constraints tc " +
                    "JOIN information_schema.key_column_usage kcu " +
                    "ON tc.constraint_name = kcu.constraint_name AND tc.table_schema = kcu.table_schema " +
                    "JOIN information_schema.constraint_column_usage ccu " +
                    "ON ccu.constraint_name = tc.constraint_name AND ccu.table_schema = tc.table_schema " +
                    "WHERE tc.constraint_type = 'FOREIGN KEY' " +
                    $"AND tc.table_name = '{EscapeLiteral(table.Name)}'";

                using (var command = CreateCommand(query, connection))
                {
                    command.CommandTimeout = info.CommandTimeOut;
                    using (var reader = ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            var fkName = Convert.ToString(reader["constraint_name"]);
                            var fkSchema = Convert.ToString(reader["table_schema"]);
                            var fkTable = Convert.ToString(reader["table_name"]);
                            var column = Convert.ToString(reader["column_name"]);
                            var foreignColumn = Convert.ToString(reader["foreign_column_name"]);

                            // A row adds a key only when the constraint's owning table differs
                            // from this table and the same constraint name with the same
                            // schema-qualified table is not already listed; one ForeignKeyColumn
                            // is attached per added key.
                            if (!table.Name.Equals(fkTable) &&
                                !table.ReferencingForeignKeys.Any(o => o.Name == fkName && o.Table.FullName == $"{fkSchema}.{fkTable}"))
                            {
                                var fk = new ForeignKey(new TableInfo(fkTable, fkSchema), new TableInfo(table.Name, schema)) { Name = fkName, ConstraintName = fkName };
                                fk.ParentAlias = fk.ConstraintName;
                                table.ReferencingForeignKeys.Add(fk);
                                var fkColumn = new ForeignKeyColumn(column, foreignColumn);
                                fk.Columns.Add(fkColumn);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Do not populate referencing foreign keys
            }
        }

        protected override string GetClusteredKeyword()
        {
            // PostgreSQL's CREATE INDEX has no CLUSTERED keyword, so nothing is emitted;
            // clustering is handled by GetCreatePrimaryKeyScript instead.
            return "";
        }

        protected override string BuildPKName(Table table)
        {
            var str = base.BuildPKName(table);
            // The base name is wrapped in double quotes so it keeps its case when used in ALTER
            // TABLE and CLUSTER statements.
            return $"\"{str}\"";
        }

        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return "public";
        }

        public override string GetDBDefaultValue(string defaultValue)
        {
            // Single quotes are trimmed from both ends, so 'abc' becomes abc; quotes inside the
            // value stay, and null stays null.
            return defaultValue?.Trim('\'');
        }

        private void ProcessTable(DataTable table, string schemaName)
        {
            if (schemaName == "COLUMNS")
            {
                // Only the first column whose default starts with nextval is flagged as identity.
                // That is how serial columns appear in information_schema, whose own is_identity
                // stays NO for them.
                var identityColumn = table.Rows.Cast<DataRow>()
                    .FirstOrDefault(row => row["column_default"] is not DBNull &&
                                           row["column_default"].ToString().StartsWith("nextval"));

                if (identityColumn != null)
                {
                    identityColumn["is_identity"] = "YES";

                }

                // A DBNull default turns into an empty string under ToString, so columns without a
                // default are left out here.
                var nonEmptyDefaultRows = table.Rows
                    .Cast<DataRow>()
                    .Where(row => !string.IsNullOrEmpty(row["column_default"].ToString()))
                    .ToList();

                foreach (DataRow row in nonEmptyDefaultRows)
                {
                    var colDefault = row["column_default"].ToString();

                    // Check if the column default value contains type cast indication '::'
                    if (colDefault.IndexOf("::", StringComparison.Ordinal) != -1)
                    {
                        // We've got type cast indication, let's remove it from the string
                        var resultBuilder = new StringBuilder();

                        // Bool flag indicating if we encountered '::'
                        bool encounteredCast = false;

                        // The scan copies characters until it meets "::". From there it drops the
                        // colons, letters and whitespace of the type name, and then resumes
                        // copying at the first other character. For example,
                        // nextval('seq'::regclass) becomes nextval('seq'), and 'abc'::character
                        // varying becomes 'abc'.
                        for (int i = 0; i < colDefault.Length; i++)
                        {
                            // Check if the current and the next characters form '::'
                            if (i + 1 < colDefault.Length && colDefault[i] == ':' && colDefault[i + 1] == ':')
                            {
                                encounteredCast = true;
                            }

                            if (encounteredCast)
                            {
                                // We've had '::' in previous pass, the next char must be alphanumerical or whitespace
                                if (colDefault[i] != ':' && !Char.IsLetter(colDefault[i]) && !Char.IsWhiteSpace(colDefault[i]))
                                {
                                    // The current char is not part of cast indication, let's append it to the result.
                                    // Also I reset the flag
                                    resultBuilder.Append(colDefault[i]);
                                    encounteredCast = false;
                                }
                                continue;
                            }

                            // All good, no type cast indication, append the char to the result too.
                            resultBuilder.Append(colDefault[i]);
                        }
                        // Store the processed result back to 'column_default'
                        row["column_default"] = resultBuilder.ToString();
                    }
                }
            }
        }

        protected virtual string BuildColumnsSql(string[] restrictions)
        {
            // Each restriction is escaped and inserted as a literal; the catalog, schema and table
            // must all match exactly.
            return $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_CATALOG = '{EscapeLiteral(restrictions[0])}' AND TABLE_SCHEMA = '{EscapeLiteral(restrictions[1])}' AND TABLE_NAME = '{EscapeLiteral(restrictions[2])}'";
        }

        protected virtual string BuildTablesSql(IDbConnection connection, string schemaName)
        {
            // A blank schema leaves out the filter, which lists tables of every non-system schema
            // in the current database.
            var schemaFilter = string.IsNullOrWhiteSpace(schemaName) ? string.Empty : "AND TABLE_SCHEMA = '" + EscapeLiteral(schemaName) + "'";
            // BASE TABLE is renamed TABLE so the result matches the shared table-type vocabulary,
            // while views keep their own type text. The catalog is the database the connection is
            // open on.
            return string.Format(@"SELECT TABLE_SCHEMA, TABLE_NAME, CASE WHEN (TABLE_TYPE = 'BASE TABLE') THEN 'TABLE' ELSE TABLE_TYPE END AS TABLE_TYPE
                FROM INFORMATION_SCHEMA.TABLES
                WHERE TABLE_CATALOG = '{0}'
                {1}
                AND TABLE_SCHEMA NOT IN ('pg_catalog', 'information_schema')
                ORDER BY TABLE_SCHEMA,TABLE_NAME", EscapeLiteral(connection.Database), schemaFilter);
        }

        protected virtual string BuildPrimaryKeySql(IDbConnection connection, string[] restrictions)
        {
            // LEFT JOINs keep a row for a table that has no primary key, with null PK_NAME and
            // COLUMN_NAME. For a key, the rows come out in key-column order through
            // ordinal_position.
            return string.Format(@"SELECT  t.table_catalog,
         t.table_schema,
         t.table_name,
         kcu.constraint_name PK_NAME,
         kcu.column_name  COLUMN_NAME,
         kcu.ordinal_position ORDINAL
FROM    INFORMATION_SCHEMA.TABLES t
         LEFT JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc
                 ON tc.table_catalog = t.table_catalog
                 AND tc.table_schema = t.table_schema
                 AND tc.table_name = t.table_name
                 AND tc.constraint_type = 'PRIMARY KEY'
         LEFT JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
                 ON kcu.table_catalog = tc.table_catalog
                 AND kcu.table_schema = tc.table_schema
                 AND kcu.table_name = tc.table_name
                 AND kcu.constraint_name = tc.constraint_name
WHERE   t.table_schema NOT IN ('pg_catalog', 'information_schema')
AND t.table_catalog = '{0}'
AND t.table_schema = '{1}'
AND t.table_name = '{2}'
ORDER BY t.table_catalog,
         t.table_schema,
         t.table_name,
         kcu.constraint_name,
         kcu.ordinal_position;", EscapeLiteral(connection.Database), EscapeLiteral(restrictions[0]), EscapeLiteral(restrictions[1]));
        }

        protected virtual string BuildForeignKeySql(string[] restrictions)
        {
            // unnest expands conkey and confkey in step, which pairs each local column number
            // (parent) with the referenced column number (child) at the same position. att2
            // resolves the local name and att the referenced one. The FK table name and schema are
            // echoed back from the inputs rather than read from the catalog.
            return string.Format(@"select 
    att2.attname as FK_COLUMN_NAME, 
    cl.relname as PK_TABLE_NAME, 
    att.attname as PK_COLUMN_NAME,
   '{1}' as FK_TABLE_NAME,
   '{0}' as FK_TABLE_SCHEMA,
    n.nspname as PK_TABLE_SCHEMA,
    con.conname as FK_NAME
from
   (select 
        unnest(con1.conkey) as parent, 
        unnest(con1.confkey) as child, 
        con1.confrelid, 
        con1.conrelid,
		con1.conname
    from 
        pg_class cl
        join pg_namespace ns on cl.relnamespace = ns.oid
        join pg_constraint con1 on con1.conrelid = cl.oid
    where
        cl.relname = '{1}'
        and ns.nspname = '{0}'
        and con1.contype = 'f'
   ) con
   join pg_attribute att on
       att.attrelid = con.confrelid and att.attnum = con.child
   join pg_class cl on
       cl.oid = con.confrelid
   join pg_catalog.pg_namespace n ON n.oid = cl.relnamespace
   join pg_attribute att2 on
       att2.attrelid = con.conrelid and att2.attnum = con.parent", EscapeLiteral(restrictions[2]), EscapeLiteral(restrictions[3]));
        }

        private static string BuildIndexesSql(string[] restrictions)
        {
            // One row comes back per indexed column. ordinal is the column's position in the
            // table, not in the index. isincluded and partition_ordinal are fixed at 0. The DESC
            // test compares the whole indoption vector as text with '1'. A LEFT JOIN on unique
            // constraints sets isuniqueconstraint.
            return $@"select  n.nspname  as schema_name, t.relname as table_name, i.relname as index_name, n.nspname as index_schema, 
a.attname as column_name, a.attnum as ordinal, 0 as isincluded, 0 as partition_ordinal, 
ix.indisprimary as primary_key, CASE WHEN(ix.indisclustered) THEN 'CLUSTERED' ELSE 'NONCLUSTERED' END as type_desc, 
CASE WHEN(ix.indisunique) THEN 1 ELSE 0 END as unique, CASE WHEN(c.conname is null) THEN 0 ELSE 1 END as isuniqueconstraint, 
CASE WHEN(ix.indoption ::text = '1') THEN 'DESC' ELSE 'ASC' END as collation 
from pg_class t JOIN pg_index ix ON t.oid = ix.indrelid 
JOIN pg_class i ON i.oid = ix.indexrelid JOIN pg_attribute a 
ON a.attrelid = t.oid and a.attnum = ANY(ix.indkey) 
JOIN pg_namespace n ON n.oid = i.relnamespace JOIN pg_am am 
ON i.relam = am.oid LEFT JOIN pg_constraint c 
ON i.oid = c.conindid and c.contype = 'u' 
where n.nspname = '{EscapeLiteral(restrictions[0])}' 
and t.relname = '{EscapeLiteral(restrictions[2])}' 
order by t.relname, i.relname;";
        }

        private static string EscapeLiteral(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal, so O'Neil
            // becomes O'Neil with the quote doubled; null passes through as null.
            return value?.Replace("'", "''");
        }

        protected override DataTable GetSchema(IDbConnection connection)
        {
            // The names listed here are the ones GetSchema(connection, schemaName, restrictions)
            // turns into queries.
            var table = new DataTable();
            table.Columns.Add("schema_name");
            table.Rows.Add(new object[] { "TABLES" });
            table.Rows.Add(new object[] { "COLUMNS" });
            table.Rows.Add(new object[] { "FOREIGNKEYS" });
            table.Rows.Add(new object[] { "PRIMARYKEYS" });
            table.Rows.Add(new object[] { "INDEXES" });
            return table;
        }

        protected void WriteToPostgreSqlDelimited(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            // Identity columns are left out so the server generates them; the remaining names go
            // into the COPY list unquoted.
            var columns = options.ConfigColumns
                                 .Cast<BulkInsertConfigTableColumn>()
                                 .Where(item => !item.IsIdentity)
                                 .Select(item => item.name).ToDelimitedString();
            try
            {
                // With COPY ... FROM 'path' the database server itself opens the file, so
                // DataFilePath must name a file the server machine can read. HEADER CSV skips the
                // first line.
                string copyQuery = $@"COPY {options.TableName} ({columns}) FROM '{EscapeLiteral(options.DataFilePath)}' DELIMITER ',' HEADER CSV";
                ExecuteNonQuery(copyQuery, connection, transaction);
            }
            catch (CPException e)
            {
                throw new DbProviderException(e.Message, e);
            }
        }


        public virtual void WriteUsingUsingStdIn(IDbConnection connection, IDbTransaction transaction, int commandTimeout, string filePath, string tableName, string columns)
        {
            // Unlike the server-side COPY, this streams a file from the client over the
            // connection. Every line, header included, is sent as is, and the HEADER option makes
            // the server skip the first one.
            string copyQuery = $@"COPY {tableName} ({columns}) FROM STDIN DELIMITER ',' HEADER CSV";
            var npgsqlConnection = (NpgsqlConnection)connection;
            try
            {
                using (var writer = npgsqlConnection.BeginTextImport(copyQuery))
                using (var command = (NpgsqlCommand)CreateCommand(copyQuery, connection, transaction))
                using (var textReader = CPStreamReader.Create(filePath))
                {
                    string header;

                    // read data' content
                    while ((header = textReader.ReadLine()) != null)
                        writer.WriteLine(header);

                    command.CommandTimeout = commandTimeout;
                }
            }
            catch (Exception e)
            {
                throw new DbProviderException(e.Message, e)
                {
                    ErrorContext = new DbProviderErrorContext(e, connection, null, false)
                    {
                        CommandTimeout = commandTimeout,
                        CommandText = copyQuery,
                        IsRepository = this.IsRepositoryConnection(connection),
                    }
                };
            }

        }

        public override void SetDefaultDbType(IColumn column)
        {
            base.SetDefaultDbType(column);
            //PostgreSQL use maximum length by deafult
            if (column.Length < 0)
                column.Length = DbTypeProcessor[column.DbDataTypeName].MaxLengthOrPrecision;
        }

        public override string GetCreatePrimaryKeyScript(Table table)
        {
            string script = base.GetCreatePrimaryKeyScript(table);
            // PostgreSQL has no clustered primary key. The CLUSTER statement reorders the table by
            // the key index once, and later writes do not keep that order.
            if (IsClusteredPk(table) && SupportsIndexes)
                script += $"\nCLUSTER {BuildTableName(table.Schema, table.Name)} USING {BuildPKName(table)};\n";
            return script;
        }

        protected virtual void AddRow(NpgsqlBinaryImporter serializer, IDataReader reader, CoreDbType[] dataTypes)
        {
            // StartRow has to be called before the first value of each row. Values are then
            // written in reader column order, one per entry of dataTypes, so dataTypes must list
            // the reader's columns in the same order.
            serializer.StartRow();
            for (int i = 0; i < dataTypes.Length; i++)
            {
                object val = reader[i];
                // Null and DBNull become binary nulls whatever the column type.
                if (val == null || val is DBNull)
                {
                    serializer.WriteNull();
                    continue;
                }

                switch (dataTypes[i])
                {
                    //16-bit integer
                    case CoreDbType.Int16:
                        serializer.Write(Convert.ToInt16(val), NpgsqlTypes.NpgsqlDbType.Smallint);
                        continue;
                    case CoreDbType.Int32:
                        serializer.Write(Convert.ToInt32(val), NpgsqlTypes.NpgsqlDbType.Integer);
                        continue;
                    case CoreDbType.Int64:
                        serializer.Write(Convert.ToInt64(val), NpgsqlTypes.NpgsqlDbType.Bigint);
                        continue;
                    case CoreDbType.Double:
                        serializer.Write(Convert.ToDouble(val), NpgsqlTypes.NpgsqlDbType.Double);
                        continue;
                    case CoreDbType.Single:
                        serializer.Write(Convert.ToSingle(val), NpgsqlTypes.NpgsqlDbType.Real);
                        continue;
                    case CoreDbType.Money:
                    case CoreDbType.Decimal:
                        serializer.Write(Convert.ToDecimal(val), NpgsqlTypes.NpgsqlDbType.Numeric);
                        continue;
                    case CoreDbType.SmallDateTime:
                    case CoreDbType.Date:
                        serializer.Write(Convert.ToDateTime(val), NpgsqlTypes.NpgsqlDbType.Date);
                        continue;
                    case CoreDbType.DateTimeWithZone:
                        // DateTimeWithZone is written as Timestamp and DateTime/Timestamp as
                        // TimestampTz; the target column types must match these choices.
                        serializer.Write(Convert.ToDateTime(val), NpgsqlTypes.NpgsqlDbType.Timestamp);
                        continue;
                    case CoreDbType.DateTime:
                    case CoreDbType.Timestamp:
                        serializer.Write(Convert.ToDateTime(val), NpgsqlTypes.NpgsqlDbType.TimestampTz);
                        continue;
                    case CoreDbType.Char:
                        serializer.Write(Convert.ToString(val), NpgsqlTypes.NpgsqlDbType.Char);
                        continue;
                    case CoreDbType.VarChar:
                        serializer.Write(Convert.ToString(val), NpgsqlTypes.NpgsqlDbType.Varchar);
                        continue;
                    case CoreDbType.Text:
                        serializer.Write(Convert.ToString(val), NpgsqlTypes.NpgsqlDbType.Text);
                        continue;
                    case CoreDbType.Boolean:
                        serializer.Write(Convert.ToBoolean(val), NpgsqlTypes.NpgsqlDbType.Boolean);
                        continue;
                    case CoreDbType.Binary:
                        // Binary, VarBinary and Guid values go to the writer unconverted, so the
                        // reader must already supply a type Npgsql accepts for Bit, Varbit or
                        // Uuid.
                        serializer.Write(val, NpgsqlTypes.NpgsqlDbType.Bit);
                        continue;
                    case CoreDbType.VarBinary:
                        serializer.Write(val, NpgsqlTypes.NpgsqlDbType.Varbit);
                        continue;
                    case CoreDbType.Guid:
                        serializer.Write(val, NpgsqlTypes.NpgsqlDbType.Uuid);
                        continue;
                    case CoreDbType.Time:
                        serializer.Write(Convert.ToDateTime(val).TimeOfDay, NpgsqlTypes.NpgsqlDbType.Time);
                        continue;
                    default:
                        // Any other core type throws after StartRow, leaving the current row
                        // partly written.
                        throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.DataTypeP0NotSupportedForBulkInsertByThisProvider.Text, dataTypes[i]));
                }
            }
        }

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            // LASTVAL returns the value most recently produced by nextval in this session, for any
            // sequence. It therefore has to run on the same connection right after the insert that
            // drew the key.
            return (long?)ExecuteScalar(@"SELECT LASTVAL()", connection, transaction);
        }

        public override string GetIsNullExpression(string name)
        {
            // Besides the null test on the quoted column, the expression excludes rows whose Name
            // column matches a fixed literal, so the queried table must have a Name column.
            var query = $@"""{name}"" is NULL and ""Name"" not LIKE '{"PublishingDashboardGraphs"}'";
            return query;
        }

        public override string GetSecondsDiffExpression(string startTime, string endTime)
        {
            // Subtracting two timestamps yields days plus a time part. The expression folds this
            // into seconds as ((days*24+hours)*60+minutes)*60+seconds: 1 day 2 h 3 min 4.5 s gives
            // ((24+2)*60+3)*60+4.5 = 93784.5.
            return $"((DATE_PART('day', {endTime}::timestamp - {startTime}::timestamp) * 24 +"
                   + $"DATE_PART('hour', {endTime}::timestamp - {startTime}::timestamp)) * 60 +"
                   + $"DATE_PART('minute', {endTime}::timestamp - {startTime}::timestamp)) * 60 +"
                   + $"DATE_PART('second', {endTime}::timestamp - {startTime}::timestamp)";
        }

        public override string CastAsFloat(string value)
        {
            return "CAST(" + value + " as float)";
        }

        public override string ReplaceNullWithValue(string toBeReplaced, string value)
        {
            // NULLIF turns 0 into null first, so both null and zero are replaced: with value 1, an
            // input of 0 gives 1 and an input of 5 stays 5.
            return $"COALESCE(NULLIF({toBeReplaced}, 0), {value})";
        }

        public override int GetDbTableCount(DatabaseInfo dbInfo)
        {
            var countQuery = new SqlQuery();
            countQuery.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression("*")));
            countQuery.From.Table = new SqlTable("information_schema.tables");

            // Only the public schema is counted, and views count as well since
            // information_schema.tables lists them too.
            var condition = SqlBinaryOperator.Create("table_schema", "public", SqlBinaryOperatorType.Equal);

            countQuery.Where.AddExpression(condition, SqlBinaryOperatorType.And);

            // Every double quote is stripped from the generated SQL, so the dotted name
            // information_schema.tables and the column reach the server unquoted.
            return Convert.ToInt32(dbInfo.GetProvider().ExecuteScalar(dbInfo.GenerateSql(countQuery).Replace("\"", ""), dbInfo));
        }

        protected override IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types)
        {
            return new PostgreSqlTypeProcessor(types);
        }

        public override object GetValueFromReader(IDataReader reader, int index, DataType dataType)
        {
            // Embedding vectors are handled before anything else, so a vector column never falls
            // through to the base reader logic.
            if (dataType.IsEmbeddingVectorType())
                return GetEmbeddingValue(reader, index, dataType);

            // DateTimeWithOffset columns are read directly as DateTimeOffset from the Npgsql
            // reader, and a database null becomes a C# null.
            if (dataType == DataType.DateTimeWithOffset && reader is NpgsqlDataReader npgsql)
                return npgsql.IsDBNull(index)
                    ? null
                    : npgsql.GetFieldValue<DateTimeOffset>(index);

            return base.GetValueFromReader(reader, index, dataType);
        }

        protected override string GetDbDataType(DataRow row)
        {
            var dataType = row[DataTypeColumnName]?.ToString() ?? string.Empty;
            // Extension types such as pgvector's appear in information_schema as USER-DEFINED, so
            // their actual name is taken from udt_name.
            return dataType.Equals("USER-DEFINED", StringComparison.OrdinalIgnoreCase)
                ? row[UDT_Name]?.ToString() ?? string.Empty
                : base.GetDbDataType(row);
        }

        public override string GetSelectScript(Table table, DatabaseInfo dbInfo, bool isviewingData = false)
        {
            var sb = new StringBuilder();
            sb.Append("SELECT ");
            // When viewing data, any top-limit text from the base goes right after SELECT, and the
            // LIMIT clause is added after FROM further down.
            if (isviewingData)
            {
                var topLimit = GetTopLimit();
                if (!string.IsNullOrEmpty(topLimit))
                {
                    sb.Append($"{topLimit} ");
                }
            }

            bool isFirstColumn = true;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                var column = table.Columns[i];

                // Embedding vector columns are left out of the column list, so the separator logic
                // counts only the columns actually written.
                if (column.DataType.IsEmbeddingVectorType())
                    continue;

                if (isFirstColumn) isFirstColumn = false;
                else sb.Append(",\n");

                // Columns are qualified by table name only, for example "Orders"."Id", and joined
                // with a comma and newline.
                sb.Append(BuildFullColumnName(dbInfo, table.Schema, table.Name, column.Name));
            }
            sb.Append("\n");

            sb.Append("FROM ");
            sb.Append(BuildTableName(table));
            sb.Append("\n");

            if (isviewingData)
            {
                var limit = LimitRecords();
                if (!string.IsNullOrEmpty(limit))
                {
                    sb.Append($"{limit} ");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Performs PostgreSQL bulk upsert using temporary table approach with composite key support
        /// </summary>
        private void PerformBulkUpsert(IDbConnection connection, BulkInsertOptions options, string[] keyColumns)
        {
            try
            {
                // Check if DataTable has any columns
                if (options.DataTable?.Columns == null || !options.DataTable.Columns.Cast<DataColumn>().Any())
                {
                    return; // Nothing to insert
                }

                // Create temporary table for bulk insert
                var tempTableName = $"temp_{options.TableInfo.Name}_{Guid.NewGuid():N}";

                // WHERE 1=0 copies the target's column layout with no rows, so COPY into the temp
                // table accepts the same column names as the target.
                string createTempTableSql = $@"CREATE TEMP TABLE {tempTableName} AS SELECT * FROM {options.TableName} WHERE 1=0";

                ExecuteNonQuery(createTempTableSql, connection);

                // Bulk insert data into temporary table
                BulkCopyToTable(connection, tempTableName, options.DataTable);

                // Get all columns from DataTable (columns that will be used for upsert)
                var allColumns = options.DataTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToList();

                // Get non-key columns for updates
                var updateColumns = allColumns.Except(keyColumns, StringComparer.OrdinalIgnoreCase).ToList();

                // Build composite key match condition
                var keyMatchCondition = string.Join(" AND ",
                    keyColumns.Select(col => $"target.\"{col}\" = source.\"{col}\""));

                // UPDATE existing records first (only update non-key properties)
                if (updateColumns.Count > 0)
                {
                    var updateClauses = string.Join(", ",
                        updateColumns.Select(col => $"\"{col}\" = source.\"{col}\""));

                    // Update only non-key properties with composite key condition
                    var updateSql = $@"
                    UPDATE {options.TableName} AS target
                    SET {updateClauses}
                    FROM {tempTableName} AS source
                    WHERE {keyMatchCondition}";
                    ExecuteNonQuery(updateSql, connection);
                }

                // INSERT new records using WHERE NOT EXISTS with composite key check
                // Use allColumns for INSERT to include both key and non-key properties

                // Only take non-system generated columns
                var columnsToInsert = allColumns.Except(options.SystemGeneratedColumns ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase).ToList();
                var columnNames = string.Join(", ", columnsToInsert.Select(name => "\"" + name + "\""));  
                var sourceColumnNames = string.Join(", ", columnsToInsert.Select(name => "source.\"" + name + "\""));

                var insertSql = $@"
                INSERT INTO {options.TableName} ({columnNames})
                SELECT {sourceColumnNames}
                FROM {tempTableName} AS source
                WHERE NOT EXISTS (
                    SELECT 1 FROM {options.TableName} AS target
                    WHERE {keyMatchCondition}
                )";
                ExecuteNonQuery(insertSql, connection);

                // Clean up temporary table
                ExecuteNonQuery($"DROP TABLE {tempTableName}", connection);
            }
            catch (Exception e)
            {
                throw new DbProviderException(e.Message, e);
            }
        }
        private object GetEmbeddingValue(IDataReader reader, int index, DataType dataType)
        {
            // Only DataType.Vector read through an Npgsql reader is decoded; any other embedding
            // type or reader yields null.
            if(dataType == DataType.Vector && reader is NpgsqlDataReader npgsqlReader)
            {
                if(npgsqlReader.IsDBNull(index))
                    return null;

                try
                {
                    // Reading as Pgvector.Vector depends on the UseVector registration done in
                    // Init; the result is returned as its text form, not as an array.
                    var vector = npgsqlReader.GetFieldValue<Pgvector.Vector>(index);
                    return vector.ToString();
                }
                catch (InvalidCastException)
                {
                    // If the typed read fails, the raw column text is returned instead, and if
                    // that fails too, the value becomes null.
                    return npgsqlReader.IsDBNull(index)
                        ? null
                        : npgsqlReader.GetString(index);
                }
                catch(Exception)
                {
                    try
                    {
                        return npgsqlReader.IsDBNull(index)
                        ? null
                        : npgsqlReader.GetString(index);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Executes bulk upsert operation for PostgreSQL using the given key columns.
        /// </summary>
        /// <param name="connection">The database connection</param>
        /// <param name="transaction">The database transaction</param>
        /// <param name="options">Bulk insert options containing data and table information</param>
        /// <param name="keyColumns">Key column names to use for insert/update decision</param>
        public void ExecuteBulkUpsert(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options, string[] keyColumns)
        {
            try
            {
                // Only DbException is rewrapped with the bulk insert message; PerformBulkUpsert
                // already converts its own failures to DbProviderException.
                PerformBulkUpsert(connection, options, keyColumns);
            }
            catch (DbException exception)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorInBulkInsertCommand_P0.Text, exception.Message), exception);
            }
        }

        /// <summary>
        /// Reserves a range of sequence values in PostgreSQL and returns the first value of the range.
        /// </summary>
        /// <param name="count">Number of values to reserve</param>
        /// <param name="connection">Database connection</param>
        /// <param name="transaction">Optional transaction (can be null)</param>
        public long ReserveSequenceRange(string sequenceName, int count, IDbConnection connection, IDbTransaction transaction = null)
        {
            // Leading dots are trimmed so an empty schema part does not produce an empty quoted
            // segment.
            sequenceName = sequenceName.TrimStart('.');

            // Each dotted part is quoted separately, so public.seq becomes "public"."seq" and
            // keeps its case when cast to regclass.
            string quotedSequence = string.Join(".", sequenceName.Split('.')
                .Select(part => $"\"{part}\""));

            // nextval draws the first value and setval moves the sequence count-1 further; setval
            // returns its new value, and subtracting count-1 gives back the first. Trace: last
            // value 10 and count 5 give nextval 11 and setval 15, so 11 is returned and 11 to 15
            // are reserved.
            string query = $@"
            SELECT setval('{EscapeLiteral(quotedSequence)}'::regclass, nextval('{EscapeLiteral(quotedSequence)}'::regclass) + {count - 1}) - {count - 1};
        ";

            return Convert.ToInt64(ExecuteScalar(query, connection, transaction));

        }

    }
}
