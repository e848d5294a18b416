/*
 * Adapts the shared SQL provider base to SQL Server by supplying its DDL scripts, its parameter
 * naming and the column names of its schema collections. It enriches the table metadata read by
 * the base class with system-generated flags, default constraint names, and primary and foreign
 * keys, all fetched from catalog views and sp_pkeys/sp_fkeys. PopulateColumnSchema and
 * PopulateForeignKeys run the base implementation first and then mark or extend the columns and
 * keys it produced, so that order must hold. The class also reserves blocks of sequence values and
 * performs bulk upserts by staging rows in a session temporary table and merging them into the
 * target.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
    [Serializable]
    public class SqlDbProviderMicrosoft : SqlDbProviderBase, ISupportsBulkUpsert, ISupportsIdentitySequence
    {
        /// <summary>
        /// Backing value for LicenseCode; it starts as "SqlServer" and can be replaced through the
        /// property setter.
        /// </summary>
        private string _LicenseCode = "SqlServer";

        public SqlDbProviderMicrosoft(IDbProviderDriver driver) : base(driver)
        {
            // Records the provider type and switches on the capability flags that the base class
            // and its callers consult before choosing parallel writes, CDC, temp-table updates or
            // connection-string mapping.
            _ProviderType = DataProviderType.SqlServer;
            SupportsParallelWrites = true;
            SupportsDatabaseCdc = true;
            SupportsUpdateWithTempTable = true;
            SupportsMappableConnectionString = true;
        }

        /// <summary>
        /// These overrides give the base class the column names to read from the schema tables it
        /// loads. The foreign-key names match the result columns of sp_fkeys, which GetSchema uses
        /// for the FOREIGNKEYS collection.
        /// </summary>
        protected override string DatabaseCollectionName => "DATABASES";
        protected override string DatabaseColumnName => "DATABASE_NAME";
        protected override string DataTypeColumnName => "DATA_TYPE";

        protected override string PrimaryKeyColName => "PKCOLUMN_NAME";
        protected override string FkName => "FK_NAME";
        protected override string ForeignKeyColumnName => "FKCOLUMN_NAME";
        protected override string PrimaryKeyTableName => "PKTABLE_NAME";
        protected override string ForeignKeyTableName => "FKTABLE_NAME";
        protected override string PrimaryKeySchemaName => "PKTABLE_OWNER";
        protected override string ForeignKeySchemaName => "FKTABLE_OWNER";

        public override string GetParameterMarker(string name)
        {
            // Spaces are stripped before the prefix is added, so "Order Id" becomes
            // ParameterPrefix + "OrderId". Two names that differ only by spaces therefore produce
            // the same marker.
            string markerName = name.Replace(" ", string.Empty);
            return ParameterPrefix + markerName;
        }

        public override string GetParameterName(string nameSuffix)
        {
            var name = nameSuffix.Replace(" ", string.Empty);
            return ParameterPrefix + name;
        }

        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo = null)
        {
            // Index 0 (catalog) is always left null, index 1 holds the schema and index 2 the
            // table name. For example, a table named "Orders" with an empty schema and info.Schema
            // "sales" gives [null, "sales", "Orders"].
            var restrictions = new string[3];

            if (tableInfo != null)
            {
                if (!string.IsNullOrEmpty(tableInfo.Schema))
                {
                    restrictions[1] = tableInfo.Schema;
                }
                else if (!string.IsNullOrEmpty(info.Schema))
                {
                    restrictions[1] = info.Schema;
                }
                else
                {
                    // With neither schema set, the schema slot stays null, which leaves the schema
                    // unrestricted.
                    restrictions[1] = null;
                }

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    restrictions[2] = tableInfo.Name;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info.Schema))
                {
                    restrictions[1] = info.Schema;
                }
            }

            return restrictions;
        }

        public override string GetDropTableScript(TableInfo tableInfo)
        {
            string sTable = BuildTableName(tableInfo);

            // OBJECT_ID with type 'U' limits the existence check to user tables, so the drop is
            // skipped when no such table exists. When FullName is null, no script is produced at
            // all.
            return tableInfo.FullName != null
                ? $"IF OBJECT_ID('{sTable}', 'U') IS NOT NULL \n" + $"DROP TABLE {sTable}\n"
                : string.Empty;
        }

        public override string GetDropDatabaseScript(string database)
        {
            // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls back their
            // open work, so that their connections cannot block the drop statement from the base
            // script that follows.
            var mssqlDropDb = "ALTER DATABASE [" + database + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            var dropDb = base.GetDropDatabaseScript(database);

            return mssqlDropDb + "\n" + dropDb;
        }

        public override string GetCreateDatabaseScript(string databaseName, DatabaseInfo databaseInfo)
        {
            return "CREATE DATABASE [" + databaseName + "]\n";
        }

        public override string GetCreateSchemaScript(string schemaName)
        {
            // An empty or null name yields an empty script. CREATE SCHEMA must be the only
            // statement in its batch, so it is run through sp_executesql inside the IF NOT EXISTS
            // guard.
            return !string.IsNullOrEmpty(schemaName)
                ? $"IF NOT EXISTS (\r\n" +
                  $"SELECT  schema_name\r\n" +
                  $"FROM information_schema.schemata\r\n" +
                  $"WHERE schema_name = '{schemaName}' ) " +
                  $"\r\n " +
                  $"\r\n" +
                  $"BEGIN\r\n" +
                  $"EXEC sp_executesql N'CREATE SCHEMA [{schemaName}]'  \r\n" +
                  $"END\n"
                : string.Empty;
        }

        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            // The base call has to fill table.Columns first, because both lookups below only flag
            // columns that already exist there.
            base.PopulateColumnSchema(dbInfo, connection, table);
            PopulateSystemGeneratedId(dbInfo, connection, table);
            PopulateDefaultConstraint(connection, table);
        }

        private void PopulateSystemGeneratedId(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            // Builds "schema.name", or just "name" when the table has no schema, for the object_id
            // lookup.
            var tableName = string.Empty;

            if (!string.IsNullOrEmpty(table.Schema))
            {
                tableName += table.Schema + ".";
            }

            tableName += table.Name;

            // Selects the names of the table's columns whose syscolumns status has bit 128 set.
            var sql =
                $@"select name 
            from syscolumns 
            where id = object_id('{EscapeLiteral(tableName)}')
            and status & 128 != 0";

            object columnName = ExecuteScalar(sql, connection);

            // Only a string result that names a column already in the table is flagged. Any other
            // result, including null, leaves the columns unchanged.
            if (columnName != null && columnName is string && table.Columns.Contains((string)columnName))
            {
                table.Columns[(string)columnName].IsSystemGenerated = true;
            }
        }

        private void PopulateDefaultConstraint(DbConnection connection, Table table)
        {
            // Joins columns to their default constraints for the one table that matches both
            // schema and name, returning the constraint name together with its column name.
            var sqlQuery = @"SELECT default_constraints.name, all_columns.name as colName FROM sys.all_columns " +
                           $"INNER JOIN sys.tables ON all_columns.object_id = tables.object_id " +
                           $"INNER JOIN sys.schemas ON tables.schema_id = schemas.schema_id " +
                           $"INNER JOIN sys.default_constraints ON all_columns.default_object_id = default_constraints.object_id " +
                           $"WHERE schemas.name = '{EscapeLiteral(table.Schema)}' AND tables.name = '{EscapeLiteral(table.Name)}'";

            var dataTable = GetDataTable(sqlQuery, connection);
            if (dataTable.Rows.Count <= 0)
            {
                return;
            }

            foreach (DataRow row in dataTable.Rows)
            {
                var columnName = row["colName"].ToString();
                // Rows for columns that are not in the table are skipped, not added.
                if (table.Columns.Contains(columnName))
                {
                    table.Columns[columnName].DefaultConstraintName = row["name"].ToString();
                }
            }
        }

        /// <summary>
        /// Asks sys.sp_sequence_get_range to reserve count consecutive values from the named
        /// sequence and returns the first of them. The caller owns the range from that value up to
        /// value + count - 1, depending on the sequence's increment. The optional transaction is
        /// attached to the command so that the call runs inside it.
        /// </summary>
        public long ReserveSequenceRange(string sequenceName, int count, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = "sys.sp_sequence_get_range";
                command.CommandType = CommandType.StoredProcedure;

                var seqParam = command.CreateParameter();
                seqParam.ParameterName = "@sequence_name";
                seqParam.Value = sequenceName;
                command.Parameters.Add(seqParam);

                var rangeSizeParam = command.CreateParameter();
                rangeSizeParam.ParameterName = "@range_size";
                rangeSizeParam.Value = count;
                command.Parameters.Add(rangeSizeParam);

                var rangeStartParam = command.CreateParameter();
                rangeStartParam.ParameterName = "@range_first_value";
                // The first value comes back as an output parameter typed as Object (sql_variant)
                // and is converted to long after execution.
                rangeStartParam.DbType = DbType.Object;
                rangeStartParam.Direction = ParameterDirection.Output;
                command.Parameters.Add(rangeStartParam);

                command.ExecuteNonQuery();
                return Convert.ToInt64(rangeStartParam.Value);
            }
        }

        public override void PopulatePrimaryKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
            // An empty schema defaults to "dbo" for both the sp_pkeys and the sp_fkeys calls.
            var schema = string.IsNullOrEmpty(table.Schema) ? "dbo" : table.Schema;
            var sql = $"sp_pkeys @table_owner ='{EscapeLiteral(schema)}', @table_name = '{EscapeLiteral(table.Name)}'";

            using (var cmd = CreateCommand(sql, connection))
            {
                cmd.CommandTimeout = info.CommandTimeOut;
                using (var reader = ExecuteReader(cmd))
                {
                    // Each sp_pkeys row marks one key column and records its KEY_SEQ position
                    // within a composite key. Every row carries the same PK_NAME, so the
                    // constraint name is simply rewritten on each pass.
                    while (reader.Read())
                    {
                        var column = Convert.ToString(reader["COLUMN_NAME"]);
                        var tableColumn = table.Columns[column];

                        tableColumn.IsPrimaryKey = true;
                        tableColumn.PrimaryKeySequence = Convert.ToInt32(reader["KEY_SEQ"]);
                        table.PrimaryKeyConstraintName = Convert.ToString(reader["PK_NAME"]);
                    }
                }
            }

            // A second pass reads the foreign keys that this table itself defines and flags each
            // of their local columns as a foreign key.
            var fkSql = $"sp_fkeys @fktable_owner ='{EscapeLiteral(schema)}', @fktable_name = '{EscapeLiteral(table.Name)}'";

            using (var cmd = CreateCommand(fkSql, connection))
            using (var reader = ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var column = Convert.ToString(reader["FKCOLUMN_NAME"]);
                    table.Columns[column].IsForeignKey = true;
                }
            }
        }

        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            // Only the FOREIGNKEYS collection is replaced with an sp_fkeys query. Every other
            // collection name produces an empty sql string and falls through to the base
            // GetSchema.
            var sql = schemaName == "FOREIGNKEYS" ? BuildForeignKeySql(restrictions) : string.Empty;
            return string.IsNullOrEmpty(sql) ? base.GetSchema(connection, schemaName, restrictions)
                : BuildDataTable(connection, sql);
        }

        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo,
            IDbConnection connection)
        {
            var name = Convert.ToString(row["TABLE_NAME"]);
            var schema = Convert.ToString(row["TABLE_SCHEMA"]);
            var type = Convert.ToString(row["TABLE_TYPE"]);
            var tbl = new TableInfo(name, schema);
            // Maps the INFORMATION_SCHEMA TABLE_TYPE text to the object type. Any other value
            // keeps whatever TableType the TableInfo constructor assigned.
            tbl.TableType = type switch
            {
                "BASE TABLE" => TableObjectTypes.Table,
                "VIEW" => TableObjectTypes.View,
                "SYSTEM TABLE" => TableObjectTypes.SystemTable,
                "SYSTEM VIEW" => TableObjectTypes.SystemView,
                _ => tbl.TableType,
            };
            return tbl;
        }

        protected override void PopulateForeignKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
            base.PopulateForeignKeys(info, connection, table);
            // The base fills the keys this table defines, and the extra step then adds the keys in
            // other tables that point at this one.
            PopulateReferencingForeignKeysEx(info, connection, table);
        }

        protected virtual string BuildForeignKeySql(string[] restrictions)
        {
            // Reads the owner from restrictions[2] and the table from restrictions[3], so the
            // array needs at least four entries. An empty owner becomes "dbo".
            return string.Format("sp_fkeys @fktable_owner ='{0}', @fktable_name = '{1}'",
                EscapeLiteral(string.IsNullOrEmpty(restrictions[2]) ? "dbo" : restrictions[2]),
                EscapeLiteral(restrictions[3]));
        }

        private void PopulateReferencingForeignKeysEx(DatabaseInfo info, DbConnection connection, Table table)
        {
            // First collects every foreign key in sys.foreign_keys whose referenced object is this
            // table, then fills each key's column pairs from sp_fkeys on the referencing table.
            // Any exception is swallowed, so keys added before a failure stay in the list,
            // possibly with no columns.
            try
            {
                var schema = string.IsNullOrEmpty(table.Schema) ? "dbo" : table.Schema;
                var sql =
                    $"SELECT name as Foreign_Key, schema_name(schema_id) as Schema_Name,object_name(parent_object_id) as Table_Name " +
                    $"FROM sys.foreign_keys WHERE Referenced_object_id = object_id('{EscapeLiteral(schema)}.{EscapeLiteral(table.Name)}', 'U')";

                using (var cmd = CreateCommand(sql, connection))
                {
                    cmd.CommandTimeout = info.CommandTimeOut;

                    using (var reader = ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            var fkName = Convert.ToString(reader["Foreign_Key"]);
                            var referencingSchema = Convert.ToString(reader["Schema_Name"]);
                            var referencingTable = new TableInfo(Convert.ToString(reader["Table_Name"]),
                                referencingSchema);

                            // The referenced side is built with the resolved schema, so a table
                            // without a schema appears as "dbo" here. Name, ConstraintName and
                            // ParentAlias all hold the same constraint name.
                            var key = new ForeignKey(referencingTable, new TableInfo(table.Name, schema))
                            {
                                Name = fkName,
                                ConstraintName = fkName,
                                ParentAlias = fkName,
                            };
                            table.ReferencingForeignKeys.Add(key);
                        }
                    }
                }

                // sp_fkeys returns every foreign key of the referencing table, which can include
                // keys pointing at other tables. Only rows whose FK_NAME equals this key's
                // constraint name are added as columns.
                foreach (ForeignKey fk in table.ReferencingForeignKeys)
                {
                    var sqlCommand = "sp_fkeys @fktable_owner ='" + EscapeLiteral(fk.Table.Schema) + "'" + ", " + "@fktable_name = '" +
                                     EscapeLiteral(fk.Table.Name) + "'";

                    using (var cmd = CreateCommand(sqlCommand, connection))
                    {
                        cmd.CommandTimeout = info.CommandTimeOut;

                        using (var reader = ExecuteReader(cmd))
                        {
                            while (reader.Read())
                            {
                                var pkColName = Convert.ToString(reader["PKCOLUMN_NAME"]);
                                var fkColName = Convert.ToString(reader["FKCOLUMN_NAME"]);
                                var availableFk = Convert.ToString(reader["FK_NAME"]);

                                if (fk.ConstraintName == availableFk)
                                {
                                    var column = new ForeignKeyColumn(pkColName, fkColName);
                                    fk.Columns.Add(column);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a T-SQL string literal, for example
        /// O'Brien becomes O''Brien. A null value is returned as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        public virtual string LicenseCode
        {
            get => _LicenseCode;
            set => _LicenseCode = value;
        }

        #region Bulk Upsert Support

        /// <summary>
        /// Performs bulk upsert operation using a temporary table strategy:
        /// 1. Create temporary table with same structure
        /// 2. Bulk insert data into temporary table
        /// 3. Execute MERGE statement to upsert from temp to target
        /// 4. Drop temporary table
        /// </summary>
        public void ExecuteBulkUpsert(
            IDbConnection connection,
            IDbTransaction transaction,
            BulkInsertOptions options,
            string[] keyColumns)
        {
            // Only DbException is wrapped, into a DbProviderException with the localized message
            // and the original as inner exception. Argument errors and other exceptions propagate
            // unchanged.
            try
            {
                PerformBulkUpsert(connection, transaction, options, keyColumns);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    string.Format(
                        Localizable.Messages.ErrorInBulkInsertCommand_P0.Text,
                        ex.Message),
                    ex);
            }
        }

        private void PerformBulkUpsert(
            IDbConnection connection,
            IDbTransaction transaction,
            BulkInsertOptions options,
            string[] keyColumns)
        {
            // A null or column-less DataTable makes the call a no-op, and this check comes before
            // the key check, so missing keys are not reported in that case.
            if (options.DataTable?.Columns == null || options.DataTable.Columns.Count == 0)
            {
                return;
            }

            if (keyColumns == null || keyColumns.Length == 0)
            {
                throw new ArgumentException("Key columns must be specified for bulk upsert operation.", nameof(keyColumns));
            }

            // Create temporary table name (unique to avoid conflicts)
            var tempTableName = $"#TempUpsert_{Guid.NewGuid():N}";
            // The target name is inserted into SQL without brackets or escaping, so it must
            // already be a valid T-SQL object name.
            var targetTable = options.TableName;

            try
            {
                // Step 1: Create temporary table with same structure as target
                var createTempTableScript = $"SELECT TOP 0 * INTO {tempTableName} FROM {targetTable}";
                // SELECT TOP 0 INTO copies the target's column layout into the temp table without
                // copying any rows. The leading # makes it a local temporary table, visible only
                // to this connection's session.
                ExecuteNonQuery(createTempTableScript, connection, transaction);

                // Step 2: Bulk insert data into temporary table
                // Create a new options instance with the temp table name
                var tempTableInsertOptions = new BulkInsertOptions
                {
                    DataTable = options.DataTable,
                    TableName = tempTableName,
                    DbInfo = options.DbInfo,
                    CopyOptions = options.CopyOptions,
                    ConfigColumns = options.ConfigColumns,
                    MappedColumns = options.MappedColumns,
                    Reader = options.Reader
                };

                // The copied options differ from the caller's only in TableName, so the bulk
                // insert writes the rows into the temp table, not into the target.
                ExecuteBulkCommandInsert(connection, transaction, tempTableInsertOptions);

                // Step 3: Execute MERGE statement
                var mergeSql = BuildMergeStatement(
                    targetTable,
                    tempTableName,
                    options,
                    keyColumns);

                // The MERGE is built from the caller's original options, so its column lists
                // follow the source DataTable columns and options.SystemGeneratedColumns.
                ExecuteNonQuery(mergeSql, connection, transaction);
            }
            finally
            {
                // Step 4: Always drop temporary table, even if error occurs
                try
                {
                    var dropTempTableScript = $"DROP TABLE {tempTableName}";
                    // Runs on the same connection and transaction as the create step. A failure
                    // here is ignored, so it never hides the exception that caused the finally
                    // block to run.
                    ExecuteNonQuery(dropTempTableScript, connection, transaction);
                }
                catch
                {
                    // Ignore errors during cleanup
                }
            }
        }

        /// <summary>
        /// Builds SQL MERGE statement for upserting from source to target table.
        /// MERGE performs INSERT for new rows and UPDATE for existing rows based on key columns.
        /// </summary>
        private string BuildMergeStatement(
            string targetTable,
            string sourceTable,
            BulkInsertOptions options,
            string[] keyColumns)
        {
            // Column names come from the DataTable, not from the target, so every DataTable column
            // must also exist in both tables.
            var dataColumns = options.DataTable.Columns.Cast<DataColumn>()
                .Select(c => c.ColumnName)
                .ToList();

            // Separate key columns and non-key columns
            var nonKeyColumns = dataColumns.Except(keyColumns, StringComparer.OrdinalIgnoreCase).ToList();

            var sql = new StringBuilder();

            // Build MERGE statement
            sql.AppendLine($"MERGE {targetTable} AS target");
            sql.AppendLine($"USING {sourceTable} AS source");

            // ON clause using key columns
            var onConditions = string.Join(" AND ",
                keyColumns.Select(k => $"target.[{k}] = source.[{k}]"));
            sql.AppendLine($"ON ({onConditions})");

            // WHEN MATCHED - Update existing rows
            if (nonKeyColumns.Count > 0)
            {
                var updateSet = string.Join(", ",
                    nonKeyColumns.Select(c => $"target.[{c}] = source.[{c}]"));
                sql.AppendLine("WHEN MATCHED THEN");
                sql.AppendLine($"    UPDATE SET {updateSet}");
            }

            // WHEN NOT MATCHED - Insert new rows (excluding system-generated columns)
            var insertableColumns = dataColumns
                .Except(options.SystemGeneratedColumns, StringComparer.OrdinalIgnoreCase);

            var columnList = string.Join(", ", insertableColumns.Select(c => $"[{c}]"));
            var valueList = string.Join(", ", insertableColumns.Select(c => $"source.[{c}]"));

            sql.AppendLine("WHEN NOT MATCHED THEN");
            sql.AppendLine($"    INSERT ({columnList})");
            // The trailing semicolon is required, because SQL Server rejects a MERGE statement
            // that is not terminated by one.
            sql.AppendLine($"    VALUES ({valueList});");

            return sql.ToString();
        }

        #endregion
    }
}
