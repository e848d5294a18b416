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
    /// MySQL and MariaDB provider. A MySQL schema is its database, so schema names and database
    /// names are the same thing here; names are quoted with backticks.
    /// </summary>
    public class MySqlDbProvider : DbProviderBase
    {
        public MySqlDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Init();
        }

        public override int MaxTableNameLength => 64;

        public override int MaxColumnNameLength => 64;

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.MySql);

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => true;

        protected override string DataTypeColumnName => "DATA_TYPE";

        private void Init()
        {
            Name = "MySQL";
            _ProviderType = DataProviderType.MySql;
            CanRead = CanWrite = true;

            SupportsDatabaseList = true;
            CurrentDateSql = "SELECT CURRENT_TIMESTAMP";
            CurrentDateFunction = "CURRENT_TIMESTAMP";
            CurrentUtcDateFunction = "UTC_TIMESTAMP()";
            SupportsForwardEngineering = true;
            SupportsReverseEngineering = true;
            SupportsSynchronization = true;
            SupportsUpsert = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            SupportsRepository = true;
            AllowsSpacesInNames = true;
            SupportsIndexIncludeColumns = false;
            SupportsParameterizedQuery = true;
            BooleanIsInteger = false;
            SupportsDDLTransactions = false;
            SupportsMappableConnectionString = true;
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
                        while (reader.Read())
                        {
                            databaseNames.Add(reader.GetString(0));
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
            if (string.IsNullOrEmpty(info.Server))
            {
                throw new DbProviderException(Localizable.Messages.ServerNotSelected.Text);
            }

            if (string.IsNullOrEmpty(info.Database) & CheckForDatabase)
            {
                throw new DbProviderException(Localizable.Messages.DataModelNotSelected.Text);
            }
        }

        /// <summary>
        /// The schema of a MySQL table is the database it lives in.
        /// </summary>
        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return dbInfo?.Database;
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            return dateTime == DateTime.MinValue ? "null" : $"'{dateTime.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)}'";
        }

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            try
            {
                // LAST_INSERT_ID is kept per connection, so it is the key of this connection's
                // last insert.
                var id = ExecuteScalar("SELECT LAST_INSERT_ID()", connection, transaction);
                return id == null || id is DBNull ? 0 : Convert.ToInt64(id);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorMySql(sql, this, dbInfo);
        }

        protected override IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types)
        {
            return new MySqlTypeProcessor(types);
        }

        /// <summary>
        /// A system-generated integer key is MySQL's AUTO_INCREMENT column; other columns take the
        /// base script.
        /// </summary>
        protected override string GetCreateColumnScript(TableColumn column)
        {
            if (!column.IsSystemGenerated || column.DataType != DataType.Integer)
                return base.GetCreateColumnScript(column);

            return $"\t{BuildColumnName(column.Name)} {GetColumnTypeString(column)} NOT NULL AUTO_INCREMENT";
        }

        /// <summary>
        /// An AUTO_INCREMENT column must be a key when the table is created, so the primary key is
        /// written inside CREATE TABLE (as SqlCodeGeneratorMySql writes it) rather than added after.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var scripts = base.GetCreateTableScript(table, isTemp, false);
            if (isTemp || !generatePrimaryKey || !table.ContainsPrimaryKey)
                return scripts;

            var keyColumns = string.Join(", ", table.PrimaryKeyColumns.Select(column => BuildColumnName(column.Name)));
            return new[] { scripts[0].Insert(scripts[0].LastIndexOf(')'), $",\nPRIMARY KEY ({keyColumns})\n") };
        }

        public override string GetParameterMarker(string name)
        {
            return ParameterPrefix + name;
        }

        #region Names

        private static string Quote(string name)
        {
            // A backtick inside a name is doubled, so it stays inside the quoted identifier.
            return "`" + name?.Replace("`", "``") + "`";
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
            return BuildTableName(info.Schema, info.Name);
        }

        /// <summary>
        /// MySQL has no server or catalog part in a name; the schema, or else the database,
        /// qualifies the table.
        /// </summary>
        public override string BuildTableName(string serverName, string database, string schema, string tableName)
        {
            return BuildTableName(string.IsNullOrEmpty(schema) ? database : schema, tableName);
        }

        public override string BuildForeignKeyName(ForeignKey key)
        {
            return Quote(key.ConstraintName ?? key.Name);
        }

        #endregion

        #region Schema

        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo = null)
        {
            // [0] schema (the database when none is given), [1] table name.
            var restrictions = new string[2];
            restrictions[0] = !string.IsNullOrEmpty(tableInfo?.Schema) ? tableInfo.Schema
                : !string.IsNullOrEmpty(info?.Schema) ? info.Schema : info?.Database;

            if (!string.IsNullOrEmpty(tableInfo?.Name))
                restrictions[1] = tableInfo.Name;

            return restrictions;
        }

        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            // [0] is unused (MySQL has one catalog), [1] schema, [2] table name.
            return new[]
            {
                null,
                string.IsNullOrEmpty(tableInfo.Schema) ? info?.Database ?? connection.Database : tableInfo.Schema,
                tableInfo.Name
            };
        }

        protected override DataTable GetSchema(IDbConnection connection)
        {
            var table = new DataTable();
            table.Columns.Add("schema_name");
            table.Rows.Add(new object[] { "TABLES" });
            table.Rows.Add(new object[] { "COLUMNS" });
            table.Rows.Add(new object[] { "FOREIGNKEYS" });
            table.Rows.Add(new object[] { "PRIMARYKEYS" });
            table.Rows.Add(new object[] { "INDEXES" });
            return table;
        }

        /// <summary>
        /// Reads the schema collections from INFORMATION_SCHEMA with the column names the base
        /// provider reads; unsigned integer columns get the "unsigned" type names of the list. The restrictions follow the layout of each caller: TABLES [schema,
        /// table], COLUMNS [-, schema, table], PRIMARYKEYS [schema, table], FOREIGNKEYS [-, -,
        /// schema, table], INDEXES [schema, -, table]. A missing schema means the connection's
        /// database.
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            string sql;
            string schema;
            string table;

            switch (schemaName)
            {
                case "TABLES":
                    schema = restrictions.Length > 0 ? restrictions[0] : null;
                    table = restrictions.Length > 1 ? restrictions[1] : null;
                    sql = @"SELECT TABLE_SCHEMA, TABLE_NAME,
                        CASE WHEN TABLE_TYPE = 'BASE TABLE' THEN 'TABLE' ELSE TABLE_TYPE END AS TABLE_TYPE
                        FROM INFORMATION_SCHEMA.TABLES
                        WHERE TABLE_SCHEMA = @schema AND (@table IS NULL OR TABLE_NAME = @table)
                        ORDER BY TABLE_SCHEMA, TABLE_NAME";
                    break;
                case "COLUMNS":
                    schema = restrictions.Length > 1 ? restrictions[1] : null;
                    table = restrictions.Length > 2 ? restrictions[2] : null;
                    sql = @"SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_DEFAULT, IS_NULLABLE,
                        CASE WHEN COLUMN_TYPE LIKE '% unsigned%' THEN CONCAT(DATA_TYPE, ' unsigned') ELSE DATA_TYPE END AS DATA_TYPE,
                        CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, DATETIME_PRECISION,
                        CASE WHEN EXTRA LIKE '%auto_increment%' THEN 'YES' ELSE 'NO' END AS is_identity
                        FROM INFORMATION_SCHEMA.COLUMNS
                        WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = @table
                        ORDER BY ORDINAL_POSITION";
                    break;
                case "PRIMARYKEYS":
                    schema = restrictions.Length > 0 ? restrictions[0] : null;
                    table = restrictions.Length > 1 ? restrictions[1] : null;
                    sql = @"SELECT TABLE_SCHEMA, TABLE_NAME, CONSTRAINT_NAME AS PK_NAME, COLUMN_NAME, ORDINAL_POSITION AS ORDINAL
                        FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE
                        WHERE CONSTRAINT_NAME = 'PRIMARY' AND TABLE_SCHEMA = @schema AND TABLE_NAME = @table
                        ORDER BY ORDINAL_POSITION";
                    break;
                case "FOREIGNKEYS":
                    schema = restrictions.Length > 2 ? restrictions[2] : null;
                    table = restrictions.Length > 3 ? restrictions[3] : null;
                    sql = @"SELECT CONSTRAINT_NAME AS FK_NAME, COLUMN_NAME AS FK_COLUMN_NAME, TABLE_NAME AS FK_TABLE_NAME,
                        TABLE_SCHEMA AS FK_TABLE_SCHEMA, REFERENCED_COLUMN_NAME AS PK_COLUMN_NAME,
                        REFERENCED_TABLE_NAME AS PK_TABLE_NAME, REFERENCED_TABLE_SCHEMA AS PK_TABLE_SCHEMA
                        FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE
                        WHERE REFERENCED_TABLE_NAME IS NOT NULL AND TABLE_SCHEMA = @schema AND TABLE_NAME = @table
                        ORDER BY CONSTRAINT_NAME, ORDINAL_POSITION";
                    break;
                case "INDEXES":
                    schema = restrictions.Length > 0 ? restrictions[0] : null;
                    table = restrictions.Length > 2 ? restrictions[2] : null;
                    sql = @"SELECT INDEX_NAME, INDEX_SCHEMA, TABLE_NAME, TABLE_SCHEMA, COLUMN_NAME,
                        CASE WHEN INDEX_NAME = 'PRIMARY' THEN 1 ELSE 0 END AS PRIMARY_KEY,
                        CASE WHEN NON_UNIQUE = 0 THEN 1 ELSE 0 END AS `UNIQUE`,
                        CASE WHEN COLLATION = 'D' THEN 'DESC' ELSE 'ASC' END AS COLLATION
                        FROM INFORMATION_SCHEMA.STATISTICS
                        WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = @table
                        ORDER BY INDEX_NAME, SEQ_IN_INDEX";
                    break;
                default:
                    return base.GetSchema(connection, schemaName, restrictions);
            }

            try
            {
                using (var command = CreateCommand(sql, connection))
                {
                    command.Parameters.Add(CreateParameter("@schema", string.IsNullOrEmpty(schema) ? connection.Database : schema));
                    command.Parameters.Add(CreateParameter("@table", (object)table ?? DBNull.Value));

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

        #endregion
    }
}
