using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;

namespace Selmerel.Database2
{
    /// <summary>
    /// Snowflake provider. Names are quoted with double quotes, so their case is kept; schema
    /// collections are read from the current database's INFORMATION_SCHEMA and from SHOW commands,
    /// since the Snowflake client has no GetSchema collections.
    /// </summary>
    public class SnowflakeDbProvider : DbProviderBase
    {
        public SnowflakeDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Init();
        }

        public override int MaxTableNameLength => 255;

        public override int MaxColumnNameLength => 255;

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Snowflake);

        public override bool SupportsSequenceObjects => true;

        public override bool SupportsSystemGeneratedKeys => false;

        public override string TempTablePrefix => string.Empty;

        protected override string DataTypeColumnName => "DATA_TYPE";

        private void Init()
        {
            Name = "Snowflake";
            _ProviderType = DataProviderType.Snowflake;
            CanRead = CanWrite = true;

            SupportsDatabaseList = true;
            CurrentDateSql = "SELECT CURRENT_TIMESTAMP";
            CurrentDateFunction = "CURRENT_TIMESTAMP";
            CurrentUtcDateFunction = "SYSDATE()";
            SupportsForwardEngineering = true;
            SupportsReverseEngineering = true;
            SupportsSynchronization = true;
            SupportsUpsert = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            // Snowflake has no indexes.
            SupportsIndexes = false;
            SupportsIndexIncludeColumns = false;
            SupportsParameterizedQuery = true;
            BooleanIsInteger = false;
            SupportsDDLTransactions = false;
            SupportsMappableConnectionString = true;
            PushdownInfo = new SnowflakePushdownInfo();
        }

        public override string LimitRecords()
        {
            return $"LIMIT {Limit}";
        }

        public override StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            try
            {
                var databaseNames = new StringCollection();

                using (var connection = dbInfo.CreateAndOpenConnection())
                using (var command = CreateCommand("SHOW DATABASES", connection))
                {
                    command.CommandTimeout = dbInfo.CommandTimeOut;
                    using (var reader = ExecuteReader(command, connection))
                    {
                        var nameOrdinal = reader.GetOrdinal("name");
                        while (reader.Read())
                        {
                            databaseNames.Add(reader.GetString(nameOrdinal));
                        }
                    }
                }

                return databaseNames;
            }
            catch (Exception exception)
            {
                throw new DbProviderException(exception.Message, exception);
            }
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            base.VerifyDatabaseInfo(info, CheckForDatabase);

            if (string.IsNullOrEmpty(info.Database) & CheckForDatabase)
            {
                throw new DbProviderException(Localizable.Messages.DataModelNotSelected.Text);
            }
        }

        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return string.IsNullOrEmpty(dbInfo?.Schema) ? "PUBLIC" : dbInfo.Schema;
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            return dateTime == DateTime.MinValue ? "null" : $"'{dateTime.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture)}'";
        }

        /// <summary>
        /// Snowflake reports no key of the last insert; keys come from sequences instead.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            return null;
        }

        protected override IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types)
        {
            return new SnowFlakeDbTypeProcessor(types);
        }

        #region Names

        private static string Quote(string name)
        {
            // A double quote inside a name is doubled, so it stays inside the quoted identifier.
            return "\"" + name?.Replace("\"", "\"\"") + "\"";
        }

        protected override string BuildColumnName(string columnName, bool caseSensative)
        {
            return Quote(columnName);
        }

        public override string BuildColumnName(string tableName, string columnName)
        {
            return string.IsNullOrEmpty(tableName)
                ? Quote(columnName)
                : $"{Quote(tableName)}.{Quote(columnName)}";
        }

        public override string BuildTableName(string tableName)
        {
            return Quote(tableName);
        }

        public override string BuildTableName(string schema, string tableName)
        {
            return string.IsNullOrEmpty(schema)
                ? Quote(tableName)
                : $"{Quote(schema)}.{Quote(tableName)}";
        }

        public override string BuildTableName(TableInfo info)
        {
            return BuildTableName(info.Server, info.Database, info.Schema, info.Name);
        }

        /// <summary>
        /// The database qualifies the name only together with a schema; there is no server part.
        /// </summary>
        public override string BuildTableName(string serverName, string database, string schema, string tableName)
        {
            if (string.IsNullOrWhiteSpace(database) || string.IsNullOrWhiteSpace(schema))
                return BuildTableName(schema, tableName);

            return $"{Quote(database)}.{Quote(schema)}.{Quote(tableName)}";
        }

        public override string BuildForeignKeyName(ForeignKey key)
        {
            return Quote(key.ConstraintName ?? key.Name);
        }

        #endregion

        #region Schema

        protected override DataTable GetSchema(IDbConnection connection)
        {
            var table = new DataTable();
            table.Columns.Add("schema_name");
            table.Rows.Add(new object[] { "TABLES" });
            table.Rows.Add(new object[] { "COLUMNS" });
            table.Rows.Add(new object[] { "FOREIGNKEYS" });
            table.Rows.Add(new object[] { "PRIMARYKEYS" });
            return table;
        }

        /// <summary>
        /// Reads the schema collections with the column names the base provider reads. The
        /// restrictions follow the layout of each caller: TABLES [schema, table], COLUMNS
        /// [database, schema, table], PRIMARYKEYS [schema, table], FOREIGNKEYS [-, -, schema,
        /// table].
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            string At(int index) => restrictions != null && restrictions.Length > index && !string.IsNullOrEmpty(restrictions[index]) ? restrictions[index] : null;

            switch (schemaName)
            {
                case "TABLES":
                    return Query(connection, @"SELECT TABLE_SCHEMA, TABLE_NAME,
                        CASE WHEN TABLE_TYPE = 'BASE TABLE' THEN 'TABLE' ELSE TABLE_TYPE END AS TABLE_TYPE
                        FROM INFORMATION_SCHEMA.TABLES
                        WHERE TABLE_SCHEMA <> 'INFORMATION_SCHEMA'
                        AND (? IS NULL OR TABLE_SCHEMA = ?) AND (? IS NULL OR TABLE_NAME = ?)
                        ORDER BY TABLE_SCHEMA, TABLE_NAME", schemaName, At(0), At(0), At(1), At(1));
                case "COLUMNS":
                    return Query(connection, @"SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_DEFAULT,
                        IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, DATETIME_PRECISION,
                        IS_IDENTITY AS ""is_identity""
                        FROM INFORMATION_SCHEMA.COLUMNS
                        WHERE (? IS NULL OR TABLE_SCHEMA = ?) AND TABLE_NAME = ?
                        ORDER BY ORDINAL_POSITION", schemaName, At(1), At(1), At(2));
                case "PRIMARYKEYS":
                    return ShowKeys(connection, schemaName, "PRIMARY KEYS", At(0), At(1), table =>
                    {
                        table.Columns["constraint_name"].ColumnName = "PK_NAME";
                        table.Columns["column_name"].ColumnName = "COLUMN_NAME";
                        table.Columns["key_sequence"].ColumnName = "ORDINAL";
                    });
                case "FOREIGNKEYS":
                    return ShowKeys(connection, schemaName, "IMPORTED KEYS", At(2), At(3), table =>
                    {
                        table.Columns["fk_name"].ColumnName = "FK_NAME";
                        table.Columns["fk_column_name"].ColumnName = "FK_COLUMN_NAME";
                        table.Columns["fk_table_name"].ColumnName = "FK_TABLE_NAME";
                        table.Columns["fk_schema_name"].ColumnName = "FK_TABLE_SCHEMA";
                        table.Columns["pk_column_name"].ColumnName = "PK_COLUMN_NAME";
                        table.Columns["pk_table_name"].ColumnName = "PK_TABLE_NAME";
                        table.Columns["pk_schema_name"].ColumnName = "PK_TABLE_SCHEMA";
                    });
                default:
                    return base.GetSchema(connection, schemaName, restrictions);
            }
        }

        /// <summary>
        /// The client binds '?' markers by position, to parameters named "1", "2", ... in order.
        /// </summary>
        private DataTable Query(IDbConnection connection, string sql, string schemaName, params string[] values)
        {
            try
            {
                using (var command = CreateCommand(sql, connection))
                {
                    for (var i = 0; i < values.Length; i++)
                    {
                        command.Parameters.Add(CreateParameter((i + 1).ToString(), (object)values[i] ?? DBNull.Value));
                    }

                    using (var reader = ExecuteReader(command))
                    {
                        var result = new DataTable(schemaName);
                        result.Load(reader);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex, sql);
            }
        }

        /// <summary>
        /// SHOW takes no parameters, so the table name goes in as a quoted identifier; the columns
        /// of the result are then renamed to the ones the base provider reads.
        /// </summary>
        private DataTable ShowKeys(IDbConnection connection, string schemaName, string keys, string schema, string table, Action<DataTable> renameColumns)
        {
            var sql = $"SHOW {keys} IN TABLE {BuildTableName(schema, table)}";
            var result = Query(connection, sql, schemaName);
            renameColumns(result);
            return result;
        }

        #endregion
    }
}
