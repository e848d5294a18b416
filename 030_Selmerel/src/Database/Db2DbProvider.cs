/*
 * Supplies the DB2 dialect for the provider framework: identifiers are uppercased, double-quoted
 * and held to 18-character limits, and dates are written as quoted invariant-culture literals.
 * Column, primary key and foreign key metadata come from direct queries on the SYSIBM catalog
 * views rather than driver schema collections. Those queries read their filters by position from
 * the arrays that GetTableListRestrictions builds. Table scripts come out as a CREATE TABLE
 * followed by a separate ALTER for the primary key, or as a DECLARE GLOBAL TEMPORARY TABLE for
 * temporary tables. Generated identity values are read back with IDENTITY_VAL_LOCAL.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Text;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Database
{
    public abstract class Db2DbProvider : DbProviderBase
    {
        /// <summary>
        /// IDENTITY_VAL_LOCAL returns the identity value most recently assigned in the current
        /// session, so it is only meaningful on the same connection right after the insert;
        /// SYSDUMMY1 supplies the single row needed to select it.
        /// </summary>
        private const string DB2ObtainSystemGeneratedKeyStatement = "SELECT IDENTITY_VAL_LOCAL() FROM SYSIBM.SYSDUMMY1";
        private const string COLUMNS = "COLUMNS";
        /// <summary>
        /// MaxTableNameLength drives truncation in the one-argument BuildTableName.
        /// MaxColumnNameLength limits the primary key constraint name in GetCreatePrimaryKeyScript.
        /// </summary>
        public override int MaxTableNameLength { get; } = 18;
        public override int MaxColumnNameLength { get; } = 18;

        protected Db2DbProvider(IDbProviderDriver driver) : base(driver)
        {
            _ProviderType = DataProviderType.DB2;
            Name = "DB2";
            CanRead = CanWrite = false;
            CurrentDateSql = "SELECT CURRENT TIMESTAMP" ;
            CurrentDateFunction = "CURRENT TIMESTAMP";
            // GetCreateTableScript qualifies temporary tables with TempSchemaName; SESSION is the
            // schema DB2 uses for declared global temporary tables.
            _TempSchemaName = "SESSION";
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            SupportsSynchronization = true;
            SupportsUpsert = true;
            SupportsMergeStatement = true;
            SupportsRepository = false;
            NeedsDatabaseForConnection = true;
            AllowsSpacesInNames = false;
            AutoAssignsTimestamp = false;

            // very unique behavior - object names are by default upper cased unless surrounded in quotes
            AllowsCaseSensitiveFieldNames = false;
            // BuildTableName and BuildColumnName uppercase and double-quote every identifier,
            // which keeps generated names matching the uppercased names stored for unquoted
            // identifiers.
            UseUpperCaseFieldNames = true;          
            PushdownInfo = new OracleDb2PushdownInfo();
            BooleanIsInteger = true;
            SupportsReverseEngineering = false;
            SupportsUpdateWithTempTable = true;
        }

        public override DataProviderType SqlProvider => DataProviderType.DB2IBM;

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.DB2IBM);

        public override bool SupportsSequenceObjects => true;

        public override bool SupportsSystemGeneratedKeys => true;

        public string LicenseCode => "DB2";

        /// <summary>
        /// The clause ends in a semicolon, so it closes the statement it is appended to; a Limit of
        /// 100 yields FETCH FIRST 100 ROWS ONLY;.
        /// </summary>
        public override string LimitRecords()
        {
            return $"FETCH FIRST {Limit} ROWS ONLY;";
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodegeneratorDb2(sql, this, dbInfo);
        }

        /// <summary>
        /// Runs the base checks first, then requires a database name, in line with
        /// NeedsDatabaseForConnection being set in the constructor.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            base.VerifyDatabaseInfo(info);

            if (string.IsNullOrEmpty(info.Database))
            {
                throw new DbProviderException(Localizable.Messages.DatabaseNameMustBeProvided.Text);
            }
        }


        /// <summary>
        /// Slot 0 holds the schema and slot 1 the table name, both uppercased; slot 2 stays null.
        /// With a TableInfo, its schema and name are used and info's schema is ignored. Without
        /// one, only info.Schema is applied, and info may be null. GetPrimaryKeySchema and
        /// GetColumnSchema read these same two slots.
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo = null)
        {

            var result = new string[3];
            if (tableInfo != null)
            {
                if (string.IsNullOrEmpty(tableInfo.Schema))
                    result[0] = null;
                else
                    result[0] = tableInfo.Schema.ToUpper();

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    result[1] = tableInfo.Name.ToUpper();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info?.Schema))
                    result[0] = info.Schema.ToUpper();
            }

            return result;
        }

        /// <summary>
        /// Formats with the invariant culture so digits and separators don't depend on the machine
        /// locale. Fractional seconds and dbInfo are dropped, giving a quoted literal in the
        /// yyyy-MM-dd HH:mm:ss pattern.
        /// </summary>
        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            return "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Adds a VerificationError to the context instead of throwing, so one verification pass
        /// can report every invalid name.
        /// </summary>
        protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
        {
            if (!IsNameValid(name))
            {
                string msg =
                    $"{objectType} name <{name}> is invalid. DB2 name must be less than 18 characters, begin with a letter, '$', '#', or '@'. Subsequent characters may also be digits and underscore characters.";
                context.Messages.Add(new VerificationError(msg, objectType));
            }
        }

        /// <summary>
        /// A name passes when it is 1 to 18 characters long and starts with a letter or one of $, #
        /// and @. Every later character must be a letter, digit, underscore, space or one of those
        /// three symbols. For example, 9ABC fails on its first character and a 19-character name
        /// fails on length. char.IsLetter accepts any Unicode letter.
        /// </summary>
        protected override bool IsNameValid(string name)
        {
            // DB2 name must be less than 18 characters, begin with a letter, 
            // '$', '#', or '@'. Subsequent characters may also be digits and underscore characters.
            string invalidStartingChars = "$#@";
            if (string.IsNullOrEmpty(name))
                return false;

            if (name.Length > 18)
                return false;

            if (!char.IsLetter(name[0]) && invalidStartingChars.IndexOf(name[0]) < 0)
                return false;

            foreach (var c in name)
            {
                if (!char.IsLetter(c) && !char.IsDigit(c) && c != '_' && c != ' ' && invalidStartingChars.IndexOf(c) < 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The connecting user's name serves as the default schema; a null dbInfo yields null.
        /// </summary>
        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return dbInfo?.User;
        }

        /// <summary>
        /// Runs the identity query on the caller's connection and transaction, which must be the
        /// ones that performed the insert; table and column are not used. Only a FormatException
        /// from the conversion is wrapped in a DbProviderException; other errors pass through
        /// unchanged.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            try
            {
                using (var cmd = CreateCommand(DB2ObtainSystemGeneratedKeyStatement, connection, transaction))
                {
                    return Convert.ToInt64(ExecuteScalar(cmd));
                }
            }
            catch (FormatException ex)
            {
                throw new DbProviderException(Localizable.Messages.ErrorWhileConvertingKeyToInt64.Text, ex);
            }
        }

        /// <summary>
        /// These names must stay in step with the column lists selected in GetPrimaryKeySchema and
        /// GetForeignKeySchema.
        /// </summary>
        protected override string OrdinalName => "KEY_SEQ";
        protected override string PrimaryKeyColName => "PKCOLUMN_NAME";
        protected override string ForeignKeyColumnName => "FKCOLUMN_NAME";
        protected override string PrimaryKeyTableName => "PKTABLE_NAME";
        protected override string ForeignKeyTableName => "FKTABLE_NAME";
        protected override string PrimaryKeySchemaName => "PKTABLE_SCHEM";
        protected override string ForeignKeySchemaName => "FKTABLE_SCHEM";

        /// <summary>
        /// Sends the column, primary key and foreign key collections to direct catalog queries.
        /// INDEXES returns a DataTable with no columns and no rows. Every other collection name
        /// falls back to the base lookup.
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            DataTable schemaTable;
            switch (schemaName)
            {
                case COLUMNS:
                    schemaTable = GetColumnSchema(connection, restrictions);
                    break;

                case "PRIMARYKEYS":
                    schemaTable = GetPrimaryKeySchema(connection, restrictions);
                    break;

                case "FOREIGNKEYS":
                    schemaTable = GetForeignKeySchema(connection, restrictions);
                    break;

                case "INDEXES":
                    // indexes are not supported in DB2 ODBC - return empty table
                    schemaTable = new DataTable();
                    return schemaTable;

                default:
                    schemaTable = base.GetSchema(connection, schemaName, restrictions);
                    break;
            }

            return schemaTable;
        }

        /// <summary>
        /// Filters on the table name from restrictions[1] and the schema from restrictions[0]. Each
        /// value is escaped and embedded as a string literal, so the array needs at least two
        /// slots.
        /// </summary>
        private DataTable GetPrimaryKeySchema(IDbConnection connection, string[] restrictions)
        {
            string sql = $@"SELECT  TABLE_NAME,  COLUMN_NAME,  TABLE_SCHEM,  KEY_SEQ, 
            PK_NAME
             FROM SYSIBM.SQLPRIMARYKEYS
            WHERE TABLE_NAME = '{EscapeLiteral(restrictions[1])}' AND TABLE_SCHEM = '{EscapeLiteral(restrictions[0])}'";
            return GetDataTable(sql, connection);
        }

        /// <summary>
        /// Unlike the other two queries, this takes the referenced table's schema from
        /// restrictions[2] and its name from restrictions[3]. It therefore returns foreign keys
        /// pointing at that table and needs an array of at least four slots.
        /// </summary>
        private DataTable GetForeignKeySchema(IDbConnection connection, string[] restrictions)
        {
            string sql = $@"SELECT  FK_NAME,  PKCOLUMN_NAME, PKTABLE_NAME, PKTABLE_SCHEM,  KEY_SEQ, 
            FKCOLUMN_NAME, FKTABLE_NAME, FKTABLE_SCHEM, PK_NAME
             FROM SYSIBM.SQLFOREIGNKEYS
            WHERE PKTABLE_NAME = '{EscapeLiteral(restrictions[3])}' AND PKTABLE_SCHEM = '{EscapeLiteral(restrictions[2])}'";

            return GetDataTable(sql, connection);
        }

        /// <summary>
        /// PSEUDO_COLUMN is selected so CreateColumnFromSchemaRow can flag system-generated
        /// columns. TYPE_NAME, COLUMN_SIZE and DECIMAL_DIGITS line up with the column-name
        /// overrides below.
        /// </summary>
        private DataTable GetColumnSchema(IDbConnection connection, string[] restrictions)
        {
            string sql = $@"SELECT  TABLE_NAME,  COLUMN_NAME,  TABLE_SCHEM,  ORDINAL_POSITION, 
             COLUMN_SIZE,  DECIMAL_DIGITS,  IS_NULLABLE,  PSEUDO_COLUMN,
             TYPE_NAME
             FROM SYSIBM.SQLCOLUMNS
            WHERE TABLE_NAME = '{EscapeLiteral(restrictions[1])}' AND TABLE_SCHEM = '{EscapeLiteral(restrictions[0])}'";

            return GetDataTable(sql, connection);
        }

        /// <summary>
        /// Doubles each single quote, so O'BRIEN becomes O''BRIEN inside the '...' literal. Null
        /// stays null and interpolates as empty text.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        protected override string DataTypeColumnName => "TYPE_NAME";

        protected override string NumericPrecisionColumnName => "COLUMN_SIZE";

        protected override string NumericScaleColumnName => "DECIMAL_DIGITS";

        /// <summary>
        /// Builds the column through the base, then sets IsSystemGenerated to true only when
        /// PSEUDO_COLUMN reads "2" and to false for any other value. When the column is absent, the
        /// base result is left as is.
        /// </summary>
        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            TableColumn column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);
            if (row.Table.Columns.Contains("PSEUDO_COLUMN"))
            {
                column.IsSystemGenerated = Convert.ToString(row["PSEUDO_COLUMN"]) == "2";
            }

            return column;
        }

        protected override StringCollection FillDatabaseList(DataTable table)
        {
            // there is only one database (AS400 machine), hence no point in filling database list
            return new StringCollection();
        }


        public override string TempTablePrefix => string.Empty;

        /// <summary>
        /// Both parts are uppercased and double-quoted, so schema sales and table orders give
        /// "SALES"."ORDERS". Unlike the one-argument overload, this one truncates nothing.
        /// </summary>
        public override string BuildTableName(string schema, string tableName)
        {
            return string.IsNullOrEmpty(schema) 
                ? $"\"{tableName.ToUpper()}\"" 
                : $"\"{schema.ToUpper()}\".\"{tableName.ToUpper()}\"";
        }

        /// <summary>
        /// Names longer than MaxTableNameLength are cut to their first 18 characters before
        /// quoting, so a 20-character name loses its last two. Math.Max keeps the Substring length
        /// at 1 or more.
        /// </summary>
        public override string BuildTableName(string tableName)
        {
            return tableName.Length > MaxTableNameLength
                ? "\"" + tableName.ToUpper().Substring(0, Math.Max(MaxTableNameLength, 1)) + "\""
                : "\"" + tableName.ToUpper() + "\"";
        }
        public override string BuildColumnName(string columnName)
        {
            return $"\"{columnName.ToUpper()}\"";
        }

        /// <summary>
        /// A blank or whitespace table name falls back to the bare quoted column name.
        /// </summary>
        public override string BuildColumnName(string tableName, string columnName)
        {
            return !String.IsNullOrWhiteSpace(tableName)
                ? $"\"{tableName.ToUpper()}\".\"{columnName.ToUpper()}\""
                : BuildColumnName(columnName);
        }

        /// <summary>
        /// Without a schema this defers to BuildColumnName, giving "TABLE"."COL", or just "COL"
        /// when tableName is blank too. dbInfo is not used.
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            if (String.IsNullOrEmpty(schema))
            {
                return BuildColumnName(tableName, columnName);
            }

            return $"\"{schema.ToUpper()}\".\"{tableName.ToUpper()}\".\"{columnName.ToUpper()}\"";
        }

        /// <summary>
        /// Empties the table with the ALTER TABLE ... ACTIVATE NOT LOGGED INITIALLY WITH EMPTY
        /// TABLE form instead of a DELETE.
        /// </summary>
        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return $"ALTER TABLE {BuildTableName(tableInfo)} ACTIVATE NOT LOGGED INITIALLY WITH EMPTY TABLE\n";
        }

        /// <summary>
        /// Each column becomes its quoted name, type, optional NOT NULL and optional identity
        /// clause, joined by " , " with a newline after each. A temporary table returns one DECLARE
        /// GLOBAL TEMPORARY TABLE script in TempSchemaName that keeps rows across commits and
        /// replaces an existing declaration. A permanent table returns the CREATE TABLE script,
        /// followed by the primary key ALTER unless generatePrimaryKey is false.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            StringBuilder sbColumnDef = new StringBuilder();
            bool isFirstColumn = true;

            foreach (TableColumn column in table.Columns)
            {
                if (isFirstColumn)
                    isFirstColumn = false;
                else
                    sbColumnDef.Append(" , ");

                // The name is cut to 30 characters before quoting; BuildColumnName itself applies
                // no length limit.
                sbColumnDef.Append($"{BuildColumnName(column.Name.Substring(0, Math.Min(column.Name.Length, 30)))}  {GetColumnTypeString(column)} ");

                if (!column.AllowsNull)
                    sbColumnDef.Append("NOT NULL ");

                if (column.IsSystemGenerated)
                    sbColumnDef.Append("GENERATED BY DEFAULT AS IDENTITY ");

                sbColumnDef.Append("\n");
            }

            if (isTemp)
            {
                var scriptTemp =
                    $"DECLARE GLOBAL TEMPORARY TABLE {BuildTableName(TempSchemaName, table.Name)}\n({sbColumnDef})\nON COMMIT PRESERVE ROWS NOT LOGGED WITH REPLACE";
                return new[] { scriptTemp };
            }
            else
            {
                var create = $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( {sbColumnDef} )\n\n";
                if (!generatePrimaryKey)
                {
                    return new[] {create};
                }

                string alter = GetCreatePrimaryKeyScript(table);

                // The second element is an empty string when the table has no primary key, so
                // callers running each element may receive an empty script.
                return new[] { create, alter };
            }
        }

        /// <summary>
        /// Names the constraint PK_ plus the table name, cut to MaxColumnNameLength. For table
        /// CUSTOMER_ORDERS, the 18-character PK_CUSTOMER_ORDERS fits; a longer name loses its tail.
        /// Key columns are quoted and comma-joined in PrimaryKeyColumns order.
        /// </summary>
        public override string GetCreatePrimaryKeyScript(Table table)
        {
            if (!table.ContainsPrimaryKey)
            {
                return string.Empty;
            }

            var pkName = "PK_" + table.Name;

            if (pkName.Length > MaxColumnNameLength)
            {
                pkName = pkName.Substring(0, MaxColumnNameLength);
            }

            string script = $"ALTER TABLE {BuildTableName(table.Schema, table.Name)} ADD CONSTRAINT {pkName} PRIMARY KEY (";
            int i = 0;
            foreach (IColumn column in table.PrimaryKeyColumns)
            {
                if (i != 0)
                {
                    script += ",";
                }

                script += BuildColumnName(column.Name);
                i++;
            }

            script += ")\n";
            return script;
        }

        /// <summary>
        /// FOR BIT DATA types are matched before the base mapping so the column length goes inside
        /// the parentheses: Length 16 gives VARCHAR(16) FOR BIT DATA. Every DateTime column gets
        /// DEFAULT CURRENT TIMESTAMP appended.
        /// </summary>
        public override string GetColumnTypeString(IColumn column)
        {
            switch (column.DbDataTypeName.ToUpper())
            {
                case "CHAR () FOR BIT DATA":
                case "CHAR FOR BIT DATA":
                    return $"CHAR({column.Length}) FOR BIT DATA";
                case "VARCHAR () FOR BIT DATA":
                case "VARCHAR FOR BIT DATA":
                    return $"VARCHAR({column.Length}) FOR BIT DATA";
            }

            var result = base.GetColumnTypeString(column);
            if (column.CoreDbType == CoreDbType.DateTime)
            {
                return result + " DEFAULT CURRENT TIMESTAMP ";
            }

            return result;
        }
    }
}
