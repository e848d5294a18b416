/*
 * Adapts the PostgreSQL provider to Redshift. The constructor turns off indexes, the repository,
 * parallel writes, engineering and temp-file bulk load, and turns on upsert and temp-table
 * updates. The overrides reshape the generated SQL, and every identifier built here is lower-cased
 * and double-quoted. Metadata comes from hand-written information_schema queries for tables,
 * primary keys and foreign keys, and the foreign-key query's column aliases equal the protected
 * key-name properties. Index and sequence access throw, and index scripts come back empty. Opening
 * a connection also sets a statement timeout taken from the database info.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database2
{
    public class RedshiftDbProvider : PostgreSqlDbProvider, ISupportsMultipleBulkLoadFormats
    {
        public RedshiftDbProvider(IDbProviderDriver driver) : base(driver)
        {
            Name = "Amazon Redshift";
            _ProviderType = DataProviderType.Redshift;
            PushdownInfo = new RedshiftPushdownInfo
            {
                UseJoinInSyncUpdate = true
            };
            SupportsTempFileBasedBulkLoad = false;
            SupportsUpsert = true;
            SupportsRepository = false;
            SupportsIndexes = false;
            SupportsParallelWrites = false;
            AllowsCaseSensitiveFieldNames = false;
            UseUpperCaseFieldNames = true;
            SupportsCrossDatabaseJoins = false;
            SupportsReverseEngineering = false;
            SupportsForwardEngineering = false;
            SupportsUpdateWithTempTable = true;
        }

        /// <summary>
        /// Each of these values equals a column alias produced by BuildForeignKeySql, so renaming
        /// one side without the other breaks the match.
        /// </summary>
        protected override string PrimaryKeyColName => "pk_column";

        protected override string FkName => "constraint_name";

        protected override string ForeignKeyColumnName => "fk_column";

        protected override string PrimaryKeyTableName => "pk_table";

        protected override string ForeignKeyTableName => "fk_table";

        protected override string PrimaryKeySchemaName => "pk_schema";

        protected override string ForeignKeySchemaName => "fk_schema";
        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Redshift);

        public string LicenseCode => "RedShift";

        /// <summary>
        /// A new list is built on each read, offering only CSV and Parquet for bulk loading.
        /// </summary>
        public override List<BulkLoadDataFormat> SupportedFormats =>
            new()
            {
                BulkLoadDataFormat.Csv,
                BulkLoadDataFormat.Parquet
            };

        /// <summary>
        /// Limit comes from the base provider, so a Limit of 100 yields "LIMIT 100".
        /// </summary>
        public override string LimitRecords()
        {
            return $"LIMIT {Limit}";
        }

        /// <summary>
        /// Both table and column are ignored. The query has no FROM clause and so returns one row,
        /// whose row number is 1. The (long) cast unboxes, so the driver must return the bigint as
        /// Int64.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null)
        {
            return (long)ExecuteScalar("SELECT row_number() over (partition by 1)", connection, transaction);
        }

        /// <summary>
        /// Yields database, schema and table in that order. The database is null when info is null,
        /// and tableInfo.Schema must be non-null for ToLower to succeed.
        /// </summary>
        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info,
            TableInfo tableInfo)
        {
            return new[]
            {
                info?.Database, tableInfo.Schema.ToLower(), tableInfo.Name.ToLower()
            };
        }

        /// <summary>
        /// The base opens the connection first, and the timeout is then set on that session.
        /// statement_timeout takes milliseconds, so a CommandTimeOut of 30 becomes 30000, and 0
        /// turns the timeout off.
        /// </summary>
        public override IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo,
            IServerComponentHost? host = null, HostConnectionUsage hostUsage = HostConnectionUsage.None)
        {
            var connection = base.CreateAndOpenConnection(dbInfo, host, hostUsage);
            ExecuteNonQuery($"SET statement_timeout TO {dbInfo.CommandTimeOut * 1000}", connection);
            return connection;
        }

        public override void VerifyDataType(VerificationContext context, IColumn column)
        {
            base.VerifyDataType(context, column);
        }

        /// <summary>
        /// Only Decimal columns whose type name is exactly "NUMERIC" are checked, and the base
        /// check is not called. A length of 38 passes, while 39 or more adds an error whose text
        /// gives 39 as the exclusive bound.
        /// </summary>
        protected override void VerifyNumericColumnLength(VerificationContext context, IColumn column)
        {
            if (column.CoreDbType == CoreDbType.Decimal && column.DbDataTypeName == "NUMERIC" && column.Length > 38)
            {
                context.Messages.Add(new VerificationError(string.Format(
                    Localizable.Messages.ColumnP0LengthShouldBeLessThanP1ForDBTypeP2.Text, column.Name,
                    39,
                    column.DbDataTypeName)));
            }
        }

        /// <summary>
        /// The old name goes through BuildTableName and is schema-qualified and lower-cased. The
        /// new name is quoted as given with no schema, because RENAME TO takes an unqualified name.
        /// </summary>
        public override string GetRenameTableScript(TableInfo info, string newName)
        {
            return $"ALTER TABLE {BuildTableName(info)} RENAME TO {'"'}{newName}{'"'}";
        }

        /// <summary>
        /// Wraps the drop in a procedure so the ALTER runs only when exactly one table_constraints
        /// row has that name; zero or several matches skip it. The lookup name is lower-cased and
        /// unquoted, and the procedure is created or replaced under the fixed name DROP_CONSTRAINT
        /// and then called.
        /// </summary>
        public override string GetDropForeignKeyScript(ForeignKey foreignKey)
        {
            return $@"
CREATE OR REPLACE PROCEDURE DROP_CONSTRAINT()
LANGUAGE plpgsql
AS $$
    BEGIN
        IF ( select count(*) from information_schema.table_constraints where constraint_name = '{BuildTableNameWithoutDoubleQoutes(foreignKey.Name)}' ) = 1
        THEN
            ALTER TABLE {BuildTableName(foreignKey.Table)} DROP CONSTRAINT {BuildForeignKeyName(foreignKey)};
        END IF;
    END;
$$;
CALL DROP_CONSTRAINT();";
        }

        /// <summary>
        /// The constraint name is quoted and lower-cased through the single-argument
        /// BuildTableName, the same as a table name.
        /// </summary>
        public override string GetDropPrimaryKeyScript(Table table)
        {
            return
                $"ALTER TABLE {BuildTableName(table)} DROP CONSTRAINT {BuildTableName(table.PrimaryKeyConstraintName)}\n";
        }

        public override string GetCreatePrimaryKeyScript(Table table)
        {
            return base.GetCreatePrimaryKeyScript(table);
        }


        /// <summary>
        /// DateTime.MinValue stands for "no value" and becomes the unquoted literal null. Any other
        /// value is quoted in invariant culture, month first and dot separated, with six fraction
        /// digits.
        /// </summary>
        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo? dbInfo = null)
        {
            if (dateTime == DateTime.MinValue)
            {
                return "null";
            }

            return $"'{dateTime.ToString("MM.dd.yyyy HH:mm:ss.ffffff", CultureInfo.InvariantCulture)}'";
        }

        /// <summary>
        /// A temporary table keeps its bare, unquoted name and always gets SORTKEY on
        /// table.SortKey. A permanent table gets the schema-qualified quoted name. The primary-key
        /// script is added only for non-temporary tables that have a key when generatePrimaryKey is
        /// set, so the result holds one or two statements.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var columnList = new StringBuilder();
            var first = true;
            foreach (TableColumn column in table.Columns)
            {
                // Putting the separator before every column except the first gives three columns
                // as "c1\n , c2\n , c3\n".
                if (first)
                {
                    first = false;
                }
                else
                {
                    columnList.Append(" , ");
                }

                columnList.Append(GetCreateColumnScript(column));
                columnList.Append("\n");
            }

            var sql = isTemp
                ? $"CREATE TEMPORARY TABLE {table.Name}\n ({columnList})\n SORTKEY({BuildColumnName(table.SortKey)})"
                : $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( {columnList} )\n\n";
            return table.ContainsPrimaryKey && generatePrimaryKey && !isTemp
                ? [sql, GetCreatePrimaryKeyScript(table)]
                : [sql];
        }

        /// <summary>
        /// Returns the rest of the first segment that starts with key, so the key must include '=':
        /// for "Host=x;Port=5439" and "Port=" the result is "5439". The prefix match is
        /// case-sensitive, and null means no segment matched.
        /// </summary>
        private string? GetValueFromConnectionString(IDbConnection connection, string key)
        {
            var segments = connection.ConnectionString.Split(';');
            foreach (var segment in segments)
            {
                if (segment.StartsWith(key))
                {
                    return segment.Substring(key.Length);
                }
            }

            return null;
        }

        /// <summary>
        /// caseSensative is ignored; the name is always lower-cased and quoted.
        /// </summary>
        protected override string BuildColumnName(string columnName, bool caseSensative)
        {
            return "\"" + columnName.ToLower() + "\"";
        }

        public override string BuildTableName(TableInfo info)
        {
            return BuildTableName(info.Schema, info.Name).ToLower();
        }

        /// <summary>
        /// A table name gives "\"orders\".\"id\"", while a null or empty one gives just "\"id\"".
        /// </summary>
        public override string BuildColumnName(string? tableName, string columnName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return $@"""{columnName.ToLower()}""";
            }

            return $@"""{tableName.ToLower()}"".""{columnName.ToLower()}""";
        }

        public override string BuildTableName(string tableName)
        {
            return "\"" + tableName.ToLower() + "\"";
        }

        /// <summary>
        /// Lower-cases without quotes, for use inside string literals such as the constraint lookup
        /// in GetDropForeignKeyScript.
        /// </summary>
        public override string BuildTableNameWithoutDoubleQoutes(string tableName)
        {
            return tableName.ToLower()?? "";
        }

        public override string BuildTableName(string? schema, string tableName)
        {
            if (string.IsNullOrEmpty(schema))
            {
                return $@"""{tableName.ToLower()}""";
            }

            return $@"""{schema.ToLower()}"".""{tableName.ToLower()}""";
        }

        /// <summary>
        /// Server and database are dropped, and only schema and table are kept.
        /// </summary>
        public override string BuildTableName(string? server, string? database, string schema, string tableName)
        {
            return BuildTableName(schema, tableName);
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo? dbInfo = null)
        {
            return new SqlCodeGeneratorRedshift(sql, this, dbInfo);
        }

        /// <summary>
        /// Each line is a tab, the quoted lower-case name, the type string and an explicit NULL or
        /// NOT NULL. The identity clause is added only when the column is system-generated and its
        /// DataType is Integer.
        /// </summary>
        protected override string GetCreateColumnScript(TableColumn column)
        {
            var line = new StringBuilder();
            line.Append(string.Format("\t{0} {1}", BuildColumnName(column.Name), GetColumnTypeString(column)));

            if (!column.AllowsNull)
            {
                line.Append(" NOT NULL");
            }
            else
            {
                line.Append(" NULL");
            }

            if (column.IsSystemGenerated && column.DataType == DataType.Integer)
            {
                line.Append(" GENERATED BY DEFAULT AS IDENTITY ");
            }
            
            return line.ToString();
        }

        public override string GetCreateIndexScript(Selmerel.Core.Index index)
        {
            // restricting index creation coz its unimplemented
            return string.Empty;
        }

        /// <summary>
        /// Returns a fixed one-column table of four names without querying the server.
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("schema_name");
            dataTable.Rows.Add("Tables");
            dataTable.Rows.Add("Columns");
            dataTable.Rows.Add("Views");
            dataTable.Rows.Add("Users");
            return dataTable;
        }

        /// <summary>
        /// Doubling single quotes lets the schema and database names sit inside SQL literals. A
        /// blank schema drops the filter, so every schema except information_schema is listed.
        /// pg_catalog rows read as SYSTEM TABLE, BASE TABLE as TABLE, and other types keep their
        /// own name.
        /// </summary>
        protected override string BuildTablesSql(IDbConnection connection, string schemaName)
        {
            var schemaFilter = string.IsNullOrWhiteSpace(schemaName) ? string.Empty : "AND TABLE_SCHEMA = '" + schemaName.Replace("'", "''") + "'";
            return string.Format(@"SELECT TABLE_SCHEMA, TABLE_NAME, CASE WHEN (TABLE_SCHEMA = 'pg_catalog') THEN 'SYSTEM TABLE'  WHEN (TABLE_TYPE = 'BASE TABLE') THEN 'TABLE' ELSE TABLE_TYPE END AS TABLE_TYPE
                FROM INFORMATION_SCHEMA.TABLES
                WHERE TABLE_CATALOG = '{0}'
                {1}
                AND TABLE_SCHEMA NOT IN ('information_schema')
                ORDER BY TABLE_SCHEMA,TABLE_NAME", connection.Database?.Replace("'", "''"), schemaFilter);
        }

        /// <summary>
        /// restrictions[0] is the schema and restrictions[1] the table, both lower-cased and
        /// quote-doubled. The LEFT JOINs keep a row for a table with no primary key, with null
        /// PK_NAME and COLUMN_NAME. Ordering by ordinal_position returns the columns of a composite
        /// key in key order.
        /// </summary>
        protected override string BuildPrimaryKeySql(IDbConnection connection, string[] restrictions)
        {
            return $@"SELECT  t.table_catalog,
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
AND t.table_catalog = '{connection.Database?.Replace("'", "''")}'
AND t.table_schema = '{restrictions[0].ToLower().Replace("'", "''")}'
AND t.table_name = '{restrictions[1].ToLower().Replace("'", "''")}'
ORDER BY t.table_catalog,
         t.table_schema,
         t.table_name,
         kcu.constraint_name,
         kcu.ordinal_position;";
        }

        protected override string BuildForeignKeySql(string[] restrictions)
        {
            // Filters on restrictions[3] as the table name, using the fk_table alias, and on
            // restrictions[2] as the schema when one is given. Columns are paired by ordinal
            // position so that each foreign-key column sits next to the primary-key column it
            // references.
            return string.Format(@"select kcu.table_schema as fk_schema,
		            kcu.table_name as fk_table,
                   rel_kcu.table_schema as pk_schema,
                   rel_kcu.table_name as pk_table,
                   kcu.column_name as fk_column,
                   rel_kcu.column_name as pk_column,
                   kcu.constraint_name
            from information_schema.table_constraints tco
            left join information_schema.key_column_usage kcu
                      on tco.constraint_schema = kcu.constraint_schema
                      and tco.constraint_name = kcu.constraint_name
            left join information_schema.referential_constraints rco
                      on tco.constraint_schema = rco.constraint_schema
                      and tco.constraint_name = rco.constraint_name
            left join information_schema.key_column_usage rel_kcu
                      on rco.unique_constraint_schema = rel_kcu.constraint_schema
                      and rco.unique_constraint_name = rel_kcu.constraint_name
                      and kcu.ordinal_position = rel_kcu.ordinal_position
            where tco.constraint_type = 'FOREIGN KEY' and fk_table = '{0}'{1}", restrictions[3].ToLower().Replace("'", "''"),
                string.IsNullOrEmpty(restrictions[2]) ? string.Empty : " and kcu.table_schema = '" + restrictions[2].ToLower().Replace("'", "''") + "'");
        }

        /// <summary>
        /// Callers get a DbProviderException rather than an empty index list.
        /// </summary>
        protected override IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
        {
            throw new DbProviderException(Localizable.Messages.ErrorAccessingRedshiftIndexes.Text);
        }

        public override IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo)
        {
            throw new DbProviderException(
                Localizable.Messages.ErrorAccessingRedshiftSequences.Text);
        }

        /// <summary>
        /// null becomes the text "null". A value whose type is exactly string has its quotes
        /// doubled but is not wrapped, so O'Brien becomes O''Brien. Any other value is returned
        /// unchanged.
        /// </summary>
        public override object GetDatabaseNull(object val)
        {
            if (val == null)
            {
                return "null";
            }

            if (val.GetType() == typeof(string))
            {
                return val.ToString().Replace("'", "''");
            }

            return val;
        }

        /// <summary>
        /// The table's schema is filled from the row only when the table has none.
        /// </summary>
        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo,
            IDbConnection connection)
        {
            if (string.IsNullOrEmpty(table.Schema))
            {
                table.Schema = Convert.ToString(row["TABLE_SCHEMA"]);
            }

            var column = new TableColumn();
            column.Name = Convert.ToString(row["COLUMN_NAME"]);
            column.DbDataTypeName = GetDbDataType(row);
            // Convert.ToString turns DBNull into an empty string, so a column with no default is
            // not marked system-generated. The "identity" match is case-sensitive.
            column.IsSystemGenerated = Convert.ToString(row["column_default"]).Contains("identity");
            column.Sequence = Convert.ToInt32(row["ORDINAL_POSITION"]);
            // Length comes from the first usable source: non-zero numeric precision, then maximum
            // character length, then non-zero datetime precision. A varchar(256) row has no
            // precision, so its Length is 256; when none applies, Length is left unset.
            if (!ColumnNotExistsOrIsNull(row, NumericPrecisionColumnName) &&
                Convert.ToInt64(row[NumericPrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[NumericPrecisionColumnName]);
            }
            else if (!ColumnNotExistsOrIsNull(row, MaxCharacterSizeColumnName))
            {
                column.Length = Convert.ToInt64(row[MaxCharacterSizeColumnName]);
            }
            else if (!ColumnNotExistsOrIsNull(row, DateTimePrecisionColumnName) &&
                     Convert.ToInt64(row[DateTimePrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[DateTimePrecisionColumnName]);
            }

            if (!ColumnNotExistsOrIsNull(row, NumericScaleColumnName))
            {
                column.DecimalLength = Convert.ToInt32(row[NumericScaleColumnName]);
            }

            // IS_NULLABLE may arrive as text, compared case-insensitively to YES, or as a value
            // convertible to bool.
            if (row["IS_NULLABLE"] is string)
            {
                column.AllowsNull = Convert.ToString(row["IS_NULLABLE"]).ToUpper() == "YES";
            }
            else
            {
                column.AllowsNull = Convert.ToBoolean(row["IS_NULLABLE"]);
            }

            SetDataType(column, dbInfo);

            if (row.Table.Columns.Contains("COLUMN_DEFAULT") && !(row["COLUMN_DEFAULT"] is DBNull))
            {
                var defaultValue = Convert.ToString(row["COLUMN_DEFAULT"]);
                // compatible with string,date and number
                column.DBDefaultValue = GetDBDefaultValue(defaultValue);
            }

            return column;
        }

        /// <summary>
        /// True when the row's table lacks the column or holds DBNull there, so callers can test it
        /// before converting the value.
        /// </summary>
        internal static bool ColumnNotExistsOrIsNull(DataRow row, string column)
        {
            return !row.Table.Columns.Contains(column) || Convert.IsDBNull(row[column]);
        }
    }
}
