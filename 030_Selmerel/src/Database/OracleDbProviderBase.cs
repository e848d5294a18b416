/*
 * Supplies the Oracle-specific SQL text, naming rules and metadata reading used by the generic
 * database provider layer. Identifiers are upper-cased and wrapped in double quotes by the
 * BuildTableName and BuildColumnName family, and most script builders, such as create, drop,
 * rename and index scripts, compose their output from those helpers. Table, column, index and
 * foreign-key metadata come from Oracle's ALL_* dictionary views. The result rows are aliased to
 * the column names that the base class and the FillLength, SetColumnDataType and
 * CreateColumnFromSchemaRow overrides read. Generated keys are read back as the current value of a
 * sequence.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Index = Selmerel.Core.Index;

namespace Selmerel.Database
{
    /// <summary>
    /// Oracle provider built on DbProviderBase; the constructor fixes its capability flags, and the
    /// overrides turn generic table, column and index descriptions into Oracle SQL or read them
    /// back from the data dictionary.
    /// </summary>
    public class OracleDbProviderBase : DbProviderBase
    {
        /// <summary>
        /// Template for GetSystemGeneratedKey: {0} is the table name and {1} the column name, both
        /// inserted with single quotes doubled; the DATA_DEFAULT text it returns is then used as a
        /// sequence name.
        /// </summary>
        private const string OracleObtainSystemGeneratedKeyStatement = "Select DATA_DEFAULT from USER_TAB_COLUMNS where TABLE_NAME = '{0}' and  COLUMN_NAME = '{1}'";
        
        /// <summary>
        /// IsNameValid checks every object name against this 128-character limit, column names
        /// included.
        /// </summary>
        public override int MaxTableNameLength { get; } = 128;
        public override int MaxColumnNameLength { get; } = 128;

        /// <summary>
        /// Only sets capability flags and function names on the base class; no connection is opened
        /// here.
        /// </summary>
        protected OracleDbProviderBase(IDbProviderDriver driver) : base(driver)
        {
            _ProviderType = DataProviderType.Oracle;
            Name = DataProviderType.Oracle.ToString();
            CanRead = CanWrite = true;
            SupportsForwardEngineering = false;
            SupportsReverseEngineering = false;
            SupportsBulkInsert = true;
            SupportsArrayInsert = true;

            CurrentDateSql = "SELECT SYSDATE FROM DUAL";
            CurrentUtcDateFunction = "SYS_EXTRACT_UTC(SYSTIMESTAMP)";

            CurrentDateFunction = "SYSDATE";
            SequenceNextFunction = "NEXTVAL";
            SequenceCurrentFunction = "CURRVAL";

            NeedsDatabaseForConnection = true;
            SupportsSynchronization = true;

            SupportsSequence = true;
            SupportsUpsert = true;
            SupportsWinAuthentication = true;
            SupportsRepository = false;
      

            AllowsSpacesInNames = false;
            AllowsCaseSensitiveFieldNames = false;
            
            // Matches the Build* helpers below, which upper-case every name they quote.
            UseUpperCaseFieldNames = true;
            SupportsParallelWrites = true;
            PushdownInfo = new OracleDb2PushdownInfo();
            CommandTerminator = ";";
            SupportsIndexIncludeColumns = false;

            UsesSelectForUpdate = true;

            SupportsMergeStatement = true;
            // Booleans are stored as numbers, which is why GetColumnTypeString maps BOOLEAN to
            // NUMBER(1).
            BooleanIsInteger = true;
            SupportsDatabaseCdc = true;

            SupportsDDLTransactions = false;
            SupportMultipleLongTypes = false;

            SupportsUpdateWithTempTable = true;
        }

        public override DataProviderType SqlProvider => DataProviderType.Oracle;

        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Oracle);

        /// <summary>
        /// Takes the base list and appends Server and TNSNamesFilePath, the two settings
        /// VerifyDatabaseInfo accepts as an alternative to each other.
        /// </summary>
        public override ConnectInfoPropertyTypes[] ParameterableProperties =>
            base.ParameterableProperties.Concat(new[]
            {
                ConnectInfoPropertyTypes.Server, ConnectInfoPropertyTypes.TNSNamesFilePath
            }).ToArray();

        public override bool SupportsSequenceObjects => true;

        public override bool SupportsSystemGeneratedKeys => true;

        public override bool SupportsEnableDisableIndexes => true;

        public override bool RequiresEmptyString => true;

        /// <summary>
        /// These aliases match the column aliases produced by BuildForeignKeySql, so the base
        /// foreign-key reader finds its fields in that query's result.
        /// </summary>
        protected override string PrimaryKeyColName => "PARENT_PK";
        protected override string FkName => "CONSTRAINT_NAME";
        protected override string ForeignKeyColumnName => "COLUMN_NAME";
        protected override string PrimaryKeyTableName => "PARENT_TABLE";
        protected override string ForeignKeyTableName => "TABLE_NAME";
        protected override string PrimaryKeySchemaName => "OWNER";
        protected override string ForeignKeySchemaName => "OWNER";

        /// <summary>
        /// Returns a WHERE clause rather than a row-limiting suffix, so the caller must place it
        /// where a WHERE may stand; for example, a Limit of 100 gives "WHERE ROWNUM &lt;= 100".
        /// </summary>
        public override string LimitRecords()
        {
            return "WHERE ROWNUM <= " + Limit;
        }

        /// <summary>
        /// Enabling an index rebuilds it and disabling marks it UNUSABLE; the index name is quoted
        /// and upper-cased through BuildTableName, with no schema prefix.
        /// </summary>
        protected override string GetChangeIndexStateScript(Index index, TableInfo tableInfo, bool isEnabled)
        {
            string state = isEnabled ? "REBUILD" : "UNUSABLE";
            return "ALTER INDEX " + BuildTableName(index.Name) + " " + state;
        }

        protected override IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types)
        {
            return new OracleDbTypeProcessor(types);
        }

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorOracle(sql, this, dbInfo);
        }

        public override ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
        {
            return new OracleCdcProvider(options);
        }

        public override IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, 
            TableInfo sequenceInfo)
        {
            return new DbIdProviderSequenceOracle(dbInfo, sequenceInfo);
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return includeDatabase
                ? string.Format(Strings.OracleP0_DBP1UserP2, info.Server, info.Database, info.User)
                : string.Format(Strings.OracleP0_UserP1, info.Server, info.User);
        }

        public override string GetDropTableScript(TableInfo tableInfo)
        {
            // Truncates and then drops the table inside one PL/SQL block; an error with SQLCODE
            // -942 is swallowed and any other error is re-raised, so only that one code lets the
            // script finish silently.
            return $@"
BEGIN
    EXECUTE IMMEDIATE 'TRUNCATE TABLE {BuildTableName(tableInfo)}';
    EXECUTE IMMEDIATE 'DROP TABLE {BuildTableName(tableInfo)}';
    EXCEPTION
    WHEN OTHERS THEN
        IF SQLCODE != -942 THEN
        RAISE;
        END IF;
END;";
        }

        /// <summary>
        /// The name argument is ignored; every parameter gets the same ":" marker, the same value
        /// as ParameterPrefix.
        /// </summary>
        public override string GetParameterMarker(string name)
        {
            return ":";
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // Produces a quoted literal such as '2024-01-05 13:07:09'; the invariant culture keeps
            // the separators fixed regardless of the machine's locale.
            return $"{'\''}{dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}{'\''}";
        }

        /// <summary>
        /// Adds milliseconds and, unlike GetDateTimeString, returns the value without surrounding
        /// quotes.
        /// </summary>
        public override string GetTimestampString(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A connection needs either a server or a TNS names file path; a whitespace-only server
        /// counts as missing, but the path is only rejected when it is null or empty.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.Server) && string.IsNullOrEmpty(info.TNSNamesFilePath))
            {
                throw new CPException(Messages.ServerNameOrTheTNSNamesFilePathMustBeProvided.Text);
            }
        }

        /// <summary>
        /// The new name is upper-cased and quoted directly, without a schema, while the old name
        /// goes through BuildTableName with its schema.
        /// </summary>
        public override string GetRenameTableScript(TableInfo info, string newName)
        {
            return $"ALTER TABLE {BuildTableName(info)} RENAME TO \"{newName.ToUpper()}\"";
        }

        /// <summary>
        /// FOREIGNKEYS reads schema and table from restrictions[2] and [3]; COLUMNS reads them from
        /// [0] and [1]. Any other schema name produces an empty string and falls through to the
        /// base implementation.
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            var sql = schemaName switch
            {
                "FOREIGNKEYS" => BuildForeignKeySql(restrictions),
                "COLUMNS" => GetColumnSchemaQuery(connection as DbConnection, restrictions[0],
                    restrictions[1]),
                _ => string.Empty
            };

            return string.IsNullOrEmpty(sql)
                ? base.GetSchema(connection, schemaName, restrictions)
                : BuildDataTable(connection, sql);
        }

        public override string GetCreatePrimaryKeyScript(Table table)
        {
            var script = base.GetCreatePrimaryKeyScript(table);
            // Strips trailing newlines and then trailing semicolons before adding one newline; for
            // example "...PRIMARY KEY(ID);\n" becomes "...PRIMARY KEY(ID)\n".
            var result =  script.TrimEnd('\n').TrimEnd(';') + "\n";
            return result;
        }

        /// <summary>
        /// Joins each referencing constraint column to the referenced key column at the same
        /// POSITION, so a composite foreign key pairs up column by column; UNIQUE removes repeated
        /// rows from the dictionary joins.
        /// </summary>
        protected virtual string BuildForeignKeySql(string[] Restrictions)
        {
            // Both values are upper-cased and have single quotes doubled before being inserted as
            // literals; {0} is the table from restrictions[3] and {1} the owner from
            // restrictions[2].
            var sql = string.Format(@"
            SELECT unique  a.constraint_name AS CONSTRAINT_NAME, a.table_name AS TABLE_NAME,a.column_name AS COLUMN_NAME,
            c.OWNER as OWNER, b.table_name PARENT_TABLE, b.column_name PARENT_PK
            FROM all_cons_columns a
            JOIN all_constraints c ON a.owner = c.owner AND a.constraint_name = c.constraint_name
            join all_cons_columns b on c.owner = b.owner and c.r_constraint_name = b.constraint_name
            and b.owner = '{1}'
            and a.owner = '{1}'
            and c.owner = '{1}'
            AND a.POSITION = b.POSITION
            WHERE c.constraint_type = 'R'
            AND a.table_name = '{0}'
            ", Restrictions[3].ToUpper().Replace("'", "''"), Restrictions[2].ToUpper().Replace("'", "''"));

            return sql;
        }

        /// <summary>
        /// Builds the column query through SqlQuery and the Oracle code generator instead of a
        /// literal string; the aliases rename dictionary columns, for example DATA_TYPE to
        /// NATIVE_DATA_TYPE, which FillLength and CreateColumnFromSchemaRow read.
        /// </summary>
        protected string GetColumnSchemaQuery(DbConnection dbConnection, string schemaName, string tableName)
        {
            var query = new SqlQuery();
            query.Select.AddColumn("OWNER", tableAlias: null, "TABLE_SCHEMA");
            query.Select.AddColumn("TABLE_NAME");
            query.Select.AddColumn("COLUMN_NAME");
            query.Select.AddColumn("DATA_TYPE", columnAlias: "NATIVE_DATA_TYPE");
            query.Select.AddColumn("CHAR_LENGTH", columnAlias: "CHARACTER_MAXIMUM_LENGTH");
            query.Select.AddColumn("DATA_LENGTH", columnAlias: "BINARY_MAXIMUM_LENGTH");
            query.Select.AddColumn("DATA_PRECISION", columnAlias: "NUMERIC_PRECISION");
            query.Select.AddColumn("DATA_SCALE", columnAlias: "NUMERIC_SCALE");
            query.Select.AddColumn("NULLABLE", columnAlias: "IS_NULLABLE");

            // Needs a live DbConnection, because the version comes from its ServerVersion;
            // GetSchema passes its connection cast with "as", so another connection type arrives
            // here as null.
            if (GetDbMajorVersion(dbConnection) >= 12)
            {
                // identity columns were added in Oracle 12
                query.Select.AddColumn("IDENTITY_COLUMN", columnAlias: "IS_IDENTITY");
            }

            query.Select.AddColumn("COLUMN_ID", columnAlias: "ORDINAL_POSITION");
            query.From.Table = new SqlTable("ALL_TAB_COLUMNS", null, null);
            // Both filters compare for exact equality, so the caller must supply names in
            // dictionary case; GetColumnListRestrictions upper-cases them.
            query.Where.AddBinaryExpression("TABLE_NAME", tableName, SqlBinaryOperatorType.Equal, string.Empty);
            query.Where.AddBinaryExpression("OWNER", schemaName, SqlBinaryOperatorType.Equal, string.Empty);

            // A typed null constant selects the generator overload without database-specific
            // settings.
            const DatabaseInfo dbInfo = null;
            var generator = CreateSqlCodeGenerator(query, dbInfo);
            return generator.GenerateSql();
        }

        private int GetDbMajorVersion(DbConnection dbConnection)
        {
            // Takes the text before the first dot of ServerVersion; for example "19.3.0.0.0" gives
            // 19. A non-numeric prefix makes int.Parse throw a FormatException.
            return int.Parse(dbConnection.ServerVersion.Split(new []{"."}, StringSplitOptions.None)[0]);
        }

        /// <summary>
        /// Returns a single script in an array; column definitions are joined with ",\n" and each
        /// one is type plus either an identity clause or NOT NULL.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp,  bool generatePrimaryKey = true)
        {
            var column = new StringBuilder();
            Boolean first = true;
            foreach (TableColumn col in table.Columns)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    column.Append(",\n ");
                }

                // For example, an integer system-generated ID column yields "ID" NUMBER(...)
                // GENERATED BY DEFAULT AS IDENTITY, and a non-nullable NAME column yields its type
                // followed by NOT NULL.
                column.Append($"\t{BuildColumnName(col.Name)}  {GetColumnTypeString(col)} ");
                // Only integer system-generated columns become identity columns. Those
                // columns never get NOT NULL added here, even when AllowsNull is false.
                if (col.IsSystemGenerated && col.DataType is DataType.Integer)
                {
                    column.Append(" GENERATED BY DEFAULT AS IDENTITY ");
                }
                else if (!col.AllowsNull)
                {
                    column.Append("NOT NULL");
                }
            }

            string createString;
            if (isTemp)
            {
                // Temporary tables are session-private global temporary tables that keep rows
                // across commits; this branch adds no schema and no primary key constraint.
                createString = $"CREATE GLOBAL TEMPORARY TABLE {BuildTableName(table.Name)} ({column})\r\n                         ON COMMIT PRESERVE ROWS";
            }
            else
            {
                first = true;

                StringBuilder keyColumnName = new StringBuilder();
                foreach (IColumn key in table.PrimaryKeyColumns)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        keyColumnName.Append(", ");
                    }

                    keyColumnName.Append($"{BuildColumnName(key.Name)}");
                }

                // The primary key constraint is added only when the table has one and
                // generatePrimaryKey is true; its column list is the quoted key names joined with
                // ", ".
                createString = (table.ContainsPrimaryKey && generatePrimaryKey)
                    ? $"CREATE TABLE {BuildTableName(table.Schema, table.Name)}\n ( {column}, \nCONSTRAINT {BuildPKName(table)} PRIMARY KEY({keyColumnName}) )\n\n"
                    : $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( {column} )\n\n";
            }

            return [createString];
        }

        protected override string GetSequenceObjectScript(Table table)
        {
            // Picks the first column with a non-blank SequenceObjectName and returns CREATE
            // SEQUENCE for that name, without a terminator; when no column has one, the result is
            // an empty string.
            var identityColumn = table.Columns.FirstOrDefault(column => !string.IsNullOrWhiteSpace(column.SequenceObjectName));
            return identityColumn != null
                ? "CREATE SEQUENCE " + (string.IsNullOrEmpty(identityColumn.SequenceObjectName) ? table.GetSequenceObjectName(identityColumn) : identityColumn.SequenceObjectName)
                : string.Empty;
        }

        /// <summary>
        /// The text in DbDataTypeName is upper-cased before matching, so "number" and "NUMBER" are
        /// handled alike; types other than TIMESTAMP variants, NUMBER and BOOLEAN use the base
        /// mapping.
        /// </summary>
        public override string GetColumnTypeString(IColumn column)
        {
            // DecimalLength serves as the fractional-seconds precision for timestamps and as the
            // scale for NUMBER.
            string length = $"{column.DecimalLength}";

            switch (column.DbDataTypeName.ToUpper())
            {
                case "TIMESTAMP":
                    return "TIMESTAMP(" + length + ")";
                case "TIMESTAMP WITH TIME ZONE":
                    return "TIMESTAMP(" + length + ") WITH TIME ZONE";
                case "TIMESTAMP WITH LOCAL TIME ZONE":
                    return "TIMESTAMP(" + length + ") WITH LOCAL TIME ZONE";
                case "NUMBER":
                    // Only a NUMBER with both length and scale at zero is written bare;
                    // SetColumnDataType resets the 38/127 pair to zero, so such columns reach this
                    // branch.
                    if ((column.Length == 0) && (column.DecimalLength == 0))
                    {
                        return "NUMBER";
                    }
                    break;
                case "BOOLEAN":
                    return "NUMBER(1)";
                default:
                    return base.GetColumnTypeString(column);
            }

            // For example, length 10 with scale 0 gives NUMBER(10), and length 10 with scale 2
            // gives NUMBER(10,2).
            return column.DecimalLength == 0
                ? $"NUMBER({column.Length})"
                : $"NUMBER({column.Length},{length})";
        }

        /// <summary>
        /// Upper-cases and double-quotes the name, so "Orders" becomes "ORDERS"; a null name throws
        /// when ToUpper is called.
        /// </summary>
        public override string BuildTableName(string tableName)
        {
            return $"{'\"'}{tableName.ToUpper()}{'\"'}";
        }

        /// <summary>
        /// With a schema, the result is "SCHEMA"."TABLE"; without one, only the quoted table. A
        /// null table name yields an empty pair of quotes instead of throwing.
        /// </summary>
        public override string BuildTableName(string schema, string tableName)
        {
            return string.IsNullOrEmpty(schema)
                ? $"{'\"'}{tableName?.ToUpper()}{'\"'}"
                : $"{'\"'}{schema.ToUpper()}{'\"'}.{'\"'}{tableName?.ToUpper()}{'\"'}";
        }

        public override string BuildColumnName(string columnName)
        {
            return $"{'\"'}{columnName.ToUpper()}{'\"'}";
        }

        /// <summary>
        /// When caseSensative is true, the name keeps its casing inside the quotes, so quoted
        /// Oracle names with mixed case can still be addressed.
        /// </summary>
        protected override string BuildColumnName(string columnName, bool caseSensative)
        {
            var colName = caseSensative ? columnName : columnName.ToUpper();
            return $"{'\"'}{colName}{'\"'}";
        }

        /// <summary>
        /// A blank table name yields only the quoted column; otherwise it gives "TABLE"."COLUMN",
        /// both upper-cased.
        /// </summary>
        public override string BuildColumnName(string tableName, string columnName)
        {
            return string.IsNullOrWhiteSpace(tableName)
                ? $"{'\"'}{columnName.ToUpper()}{'\"'}"
                : $"{'\"'}{tableName.ToUpper()}{'\"'}.{'\"'}{columnName.ToUpper()}{'\"'}";
        }

        /// <summary>
        /// Only an empty schema is dropped; a three-part name results otherwise, and tableName and
        /// columnName must not be null.
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            return string.IsNullOrEmpty(schema)
                ? $"{'\"'}{tableName.ToUpper()}{'\"'}.{'\"'}{columnName.ToUpper()}{'\"'}"
                : $"{'\"'}{schema.ToUpper()}{'\"'}.{'\"'}{tableName.ToUpper()}{'\"'}.{'\"'}{columnName.ToUpper()}{'\"'}";
        }

        /// <summary>
        /// Primary key and unique constraints are dropped through ALTER TABLE because their indexes
        /// belong to the constraint; plain indexes use DROP INDEX with the table schema as prefix.
        /// </summary>
        public override string GetDropIndexScript(Index index)
        {
            // Writes an empty name back onto the passed index object, so a null name is replaced
            // for the caller too.
            index.Name ??= string.Empty;

            return index.IsPrimaryKeyConstraint || index.IsUniqueConstraint
                ? "ALTER TABLE " + BuildTableName(index.TableSchema, index.TableName) + " DROP CONSTRAINT " + BuildTableName(index.Name)
                : "DROP INDEX " + BuildTableName(index.TableSchema, index.Name) + " ";
        }

        /// <summary>
        /// Quotes the base name as-is, without upper-casing, unlike the other name builders here.
        /// </summary>
        protected override string BuildPKName(Table table)
        {
            return "\"" + base.BuildPKName(table) + "\"";
        }
        
        /// <summary>
        /// The schema goes in slot 0 and the table name in slot 1; slot 2 stays null.
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
        {
            // Schema choice, in order: the table's own schema, then the connecting user, and when
            // no table is given, the connection's Schema setting.
            string[] restrictions = new string[3];

            if (tableInfo != null)
            {
                if (string.IsNullOrEmpty(tableInfo.Schema))
                {
                    restrictions[0] = string.IsNullOrEmpty(info.User) ? null : info.User.ToUpper();
                }
                else
                {
                    restrictions[0] = tableInfo.Schema.ToUpper();
                }

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    restrictions[1] = tableInfo.Name.ToUpper();
                }
            }
            else if (!string.IsNullOrEmpty(info.Schema))
            {
                restrictions[0] = info.Schema.ToUpper();
            }
            return restrictions;
        }
        
        /// <summary>
        /// Returns CREATE SEQUENCE SQ_&lt;table&gt;_&lt;column&gt; for a table with an identity
        /// column; for example, table ORDERS and column ID give SQ_ORDERS_ID. The names are used as
        /// stored, neither quoted nor upper-cased.
        /// </summary>
        public string CreateSystemGeneratedKey(Table table)
        {
            if (!table.ContainsIdentityColumn)
            {
                return string.Empty;
            }

            var column = string.Empty;
            // The loop does not stop at the first match, so the last system-generated column in
            // column order names the sequence.
            foreach (TableColumn col in table.Columns)
            {
                if (col.IsSystemGenerated)
                {
                    column = col.Name;
                }
            }

            return $"CREATE SEQUENCE SQ_{table.Name}_{column}\n";
        }

        /// <summary>
        /// Transaction script text, each statement padded with newlines so it can be concatenated
        /// between other statements.
        /// </summary>
        public override string ScriptBeginTransaction()
        {
            return "\nSET TRANSACTION READ WRITE\n ";
        }

        public override string ScriptCommitTransaction()
        {
            return "\nCOMMIT\n";
        }

        /// <summary>
        /// Reads every index of one table together with its columns and constraint type, in a
        /// single query, and hands the rows to GetIndexesFromDataReader.
        /// </summary>
        protected override IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
        {
            // A table without a schema is looked up under the default schema, which
            // GetDefaultSchema takes from the connecting user.
            var indexSchema = string.IsNullOrEmpty(tableInfo.Schema) ? GetDefaultSchema(dbInfo) : tableInfo.Schema;
            // The ORDER BY keeps all rows of one index adjacent and in column order;
            // GetIndexesFromDataReader depends on that to group them.
            string tableIndexQuery = $@"SELECT IND.INDEX_NAME,
       IND_COL.COLUMN_NAME,
       IND.INDEX_TYPE,
       IND.UNIQUENESS,
       IND.TABLE_OWNER AS INDEX_SCHEMA,
       IND.TABLE_NAME AS TABLE_NAME,
       IND.TABLE_TYPE AS TABLE_TYPE,
       IND_COL.COLUMN_POSITION AS POS,
       IND_COL.DESCEND AS COLLATION,
       CONST.CONSTRAINT_TYPE AS CONSTRAINT_TYPE
       FROM  ALL_INDEXES IND 
       INNER JOIN ALL_IND_COLUMNS IND_COL 
          ON IND.OWNER = IND_COL.INDEX_OWNER AND IND.INDEX_NAME = IND_COL.INDEX_NAME
       LEFT OUTER JOIN ALL_CONSTRAINTS CONST 
          ON IND.OWNER = CONST.INDEX_OWNER AND IND.INDEX_NAME = CONST.INDEX_NAME                          
        WHERE IND.TABLE_OWNER='{indexSchema?.ToUpper().Replace("'", "''")}'
        AND IND.TABLE_NAME='{tableInfo.Name.ToUpper().Replace("'", "''")}'
        ORDER BY IND.TABLE_OWNER,
                 IND.TABLE_NAME,
                 IND.INDEX_NAME,
                 IND_COL.COLUMN_POSITION";
           
            // Only DbException is wrapped, with its message appended; the command and reader are
            // disposed on every path by the using declarations.
            try
            {
                var provider = dbInfo.GetProvider();
                using IDbCommand command = provider.CreateCommand(tableIndexQuery, connection);
                command.CommandTimeout = dbInfo.CommandTimeOut;
                using var reader = provider.ExecuteReader(command);
                return GetIndexesFromDataReader(tableInfo, reader);
            }
            catch (DbException exc)
            {
                throw new DbProviderException($"Error obtaining index information. {exc.Message}", exc);
            }
        }

        /// <summary>
        /// Walks the ordered rows and starts a new Index whenever the index name or schema differs
        /// from the previous row; each row then adds one column to the current index.
        /// </summary>
        private IndexList GetIndexesFromDataReader(TableInfo tableInfo, IDataReader reader)
        {
            var indexes = new IndexList();

            // The first row always creates an index; after that, an index is only created on a
            // change of name or schema.
            Index currentIndex = null;
            while (reader.Read())
            {
                var name = Convert.ToString(reader["INDEX_NAME"]);
                var schema = Convert.ToString(reader["INDEX_SCHEMA"]);

                if (currentIndex == null)
                {
                    currentIndex = new Index { Name = name };
                    indexes.Add(currentIndex);
                }
                else if (currentIndex.Name != name || schema != currentIndex.Schema)
                {
                    currentIndex = new Index { Name = name };
                    indexes.Add(currentIndex);
                }

                // Table and flag fields are rewritten on every row of the same index, so the last
                // row's UNIQUENESS and CONSTRAINT_TYPE values are the ones that remain.
                currentIndex.TableSchema = tableInfo.Schema;
                currentIndex.TableName = tableInfo.Name;
                currentIndex.Schema = schema;
                currentIndex.IsUnique = Convert.ToString(reader["UNIQUENESS"]) == "UNIQUE";
                currentIndex.IsUniqueConstraint = Convert.ToString(reader["CONSTRAINT_TYPE"]) == "U";
                currentIndex.IsPrimaryKeyConstraint = Convert.ToString(reader["CONSTRAINT_TYPE"]) == "P";

                // Any DESCEND value other than "ASC" marks the column descending.
                var col = new IndexColumn
                {
                    Name = Convert.ToString(reader["COLUMN_NAME"]),
                    IsDescending = Convert.ToString(reader["COLLATION"]) != "ASC"
                };

                currentIndex.Columns.Add(col);
            }
            
            return indexes;
        }

        /// <summary>
        /// Oracle schemas coincide with users here, so the user name is the default schema; a null
        /// dbInfo gives null.
        /// </summary>
        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return dbInfo?.User;
        }

        /// <summary>
        /// Reads the column's DATA_DEFAULT from USER_TAB_COLUMNS and treats that text as a sequence
        /// name whose current value is the key. Table and column are matched as given, not
        /// upper-cased.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table=null, string column=null)
        {
            try
            {
                using var cmd = CreateCommand(string.Format(OracleObtainSystemGeneratedKeyStatement, table?.Replace("'", "''"), column?.Replace("'", "''")), connection, transaction);
                var obj = ExecuteScalar(cmd);

                // A missing row, DBNull or empty default returns 0 rather than null.
                if (string.IsNullOrEmpty(obj?.ToString()))
                {
                    return 0;
                }

                // The default text is passed on unchanged as the sequence name.
                return GetSystemGeneratedKeyFromSequence(connection, transaction, Convert.ToString(obj));
            }
            catch (DbException exc)
            {
                throw new DbProviderException(Messages.ErrorWhileObtainingSystemDefinedKey.Text + exc.Message, exc);
            }
            catch (FormatException exc)
            {
                throw new DbProviderException(Messages.ErrorWhileConvertingKeyToInt64.Text, exc);
            }
        }

        /// <summary>
        /// Runs SELECT &lt;sequence&gt;.CURRVAL FROM DUAL, using SequenceCurrentFunction; the
        /// sequence name is inserted verbatim. Database errors and failed Int64 conversions are
        /// both rethrown as DbProviderException.
        /// </summary>
        public override long? GetSystemGeneratedKeyFromSequence(IDbConnection connection, IDbTransaction transaction, string sequenceObjectName)
        {
            var sql = $"SELECT {sequenceObjectName}.{SequenceCurrentFunction} FROM DUAL";

            long result;
            try
            {
                // Without a transaction, the two-argument overload is used, so the command is
                // created outside any transaction.
                using var cmd = transaction == null
                    ? CreateCommand(sql, connection)
                    : CreateCommand(sql, connection, transaction); 

                result = Convert.ToInt64(ExecuteScalar(cmd));
            }
            catch (DbException exc)
            {
                throw new DbProviderException(Messages.ErrorWhileObtainingSystemDefinedKey.Text + exc.Message, exc);
            }
            catch (FormatException exc)
            {
                throw new DbProviderException(Messages.ErrorWhileConvertingKeyToInt64.Text, exc);
            }

            return result;
        }

        /// <summary>
        /// Listing databases is not supported by this provider; the method always throws.
        /// </summary>
        protected override StringCollection FillDatabaseList(DataTable table)
        {
            throw new Exception(Messages.TheMethodOrOperationIsNotImplemented.Text);
        }

        public override string ParameterPrefix => ":";

        /// <summary>
        /// Runs the base checks first, then adds an error for a decimal column whose length is
        /// above 38.
        /// </summary>
        public override void VerifyDataType(VerificationContext context, IColumn column)
        {
            base.VerifyDataType(context, column);
           
            if (column.CoreDbType == CoreDbType.Decimal && column.Length > 38)
            {
                context.Messages.Add(new VerificationError(string.Format(Messages.ColumnP0LengthShouldBeLessThanP1ForDBTypeP2.Text,
                    column.Name, 39, EnumProcessor.GetName(column.CoreDbType).ToUpper())));
            }
        }

        /// <summary>
        /// Chooses one source for column.Length. NUMBER, INTERVAL and TIMESTAMP types take
        /// precision, then datetime precision, then scale; other types take character length, then
        /// datetime precision, then binary length. Each step skips values that are DBNull or zero.
        /// </summary>
        protected override void FillLength(DataRow row, TableColumn column)
        {
            // The type text is matched case-sensitively; for example "TIMESTAMP(6)" contains
            // "TIMESTAMP" and counts as numeric-like.
            var isData = row["NATIVE_DATA_TYPE"].ToString() == "NUMBER" ||
                         (row["NATIVE_DATA_TYPE"].ToString()?.Contains("INTERVAL") ?? false) ||
                         (row["NATIVE_DATA_TYPE"].ToString()?.Contains("TIMESTAMP") ?? false);

            // For example, NUMBER(10,2) gets Length 10 and VARCHAR2(50) gets 50; a NUMBER with
            // null precision but scale 2 ends in the final branch and gets Length 2.
            if (isData && !IsDBNull(row, NumericPrecisionColumnName) && Convert.ToInt64(row[NumericPrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[NumericPrecisionColumnName]);
            }
            else if (!isData && !IsDBNull(row, MaxCharacterSizeColumnName) && Convert.ToInt64(row[MaxCharacterSizeColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[MaxCharacterSizeColumnName]);
            }
            else if (!IsDBNull(row, DateTimePrecisionColumnName) && Convert.ToInt64(row[DateTimePrecisionColumnName]) != 0)
            {
                // Reached by both kinds of type when their preferred source is empty.
                column.Length = Convert.ToInt64(row[DateTimePrecisionColumnName]);
            }
            else if (!isData && !IsDBNull(row, MaxBinaryDataSizeColumnName) && Convert.ToInt64(row[MaxBinaryDataSizeColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[MaxBinaryDataSizeColumnName]);
            }
            else if (isData && !IsDBNull(row, NumericScaleColumnName) && Convert.ToInt64(row[NumericScaleColumnName]) != 0)
            {
                // If every source is null or zero, Length keeps whatever value it had before.
                column.Length = Convert.ToInt64(row[NumericScaleColumnName]);
            }
        }

        /// <summary>
        /// Only NUMBER is mapped here; every other type goes to the base mapping.
        /// </summary>
        protected override void SetColumnDataType(IColumn column, IDbProviderDataType dbDataType, DatabaseInfo dbInfo)
        {
            if (dbDataType.Name.ToLower() == ("number"))
            {
                // Number without scale is mapped to an integer, otherwise to Decimal
                column.DataType = column.DecimalLength == 0
                    ? DataType.Integer
                    : DataType.Decimal;

                // A length of 38 paired with a scale of 127 is cleared to zero, so the column is
                // written back as plain NUMBER by GetColumnTypeString.
                if (column.Length == 38 && column.DecimalLength == 127)
                {
                    column.Length = 0;
                    column.DecimalLength = 0;
                }

                // The system type is taken from the chosen DataType, after the length reset above.
                column.Type = column.DataType.GetSystemType();
            }
            else
            {
                base.SetColumnDataType(column, dbDataType, dbInfo);
            }
        }

        /// <summary>
        /// Adds a VerificationError tagged with objectType when IsNameValid rejects the name;
        /// nothing is added for a valid name.
        /// </summary>
        protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
        {
            if (!IsNameValid(name))
            {
                var message = $"{objectType} name <{name}> is invalid. Oracle name must be less than 128 characters, begin with a letter and may only contain letter, digits, '#', '$', and underscore characters.";
                context.Messages.Add(new VerificationError(message, objectType));
            }
        }

        /// <summary>
        /// Puts the schema in slot 0 and the table name in slot 1, the positions that GetSchema
        /// reads for COLUMNS; both are upper-cased, falling back to the upper-cased user when there
        /// is no schema.
        /// </summary>
        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            string[] restrictions = new string[3];

            string currUser = info.User?.ToUpper();

            restrictions[0] = string.IsNullOrEmpty(tableInfo.Schema) ? currUser : tableInfo.Schema.ToUpper();
            
            // it seems Oracle converts user defined names to upper case
           
            // TableNames should be case insensitive
            restrictions[1] = tableInfo.Name?.ToUpper() ?? tableInfo.Name; 
            // A null table name stays null in slot 1, and slot 2 is left null.
            return restrictions;
        }

        /// <summary>
        /// Builds the column with the base class first, then corrects FLOAT precision, which the
        /// dictionary reports in binary digits.
        /// </summary>
        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);

            if (!Convert.IsDBNull(row["NATIVE_DATA_TYPE"]) && row["NATIVE_DATA_TYPE"].ToString() == "FLOAT")
            {
                // Converts the binary precision to decimal digits (log10 of 2)
                const double RootOfTwo = 0.30103;
                // For example, FLOAT(126) gives 126 × 0.30103 = 37.93, which is floored to 37
                // decimal digits.
                var decimalPrecision = column.DecimalLength * RootOfTwo;
                column.DecimalLength = (int)Math.Floor(decimalPrecision);
            }
            return column;
        }

        /// <summary>
        /// A name passes when it is non-empty, at most MaxTableNameLength characters long, starts
        /// with a letter, '$' or '#', and contains only letters, digits, spaces, '_', '$' or '#'.
        /// </summary>
        protected override bool IsNameValid(string name)
        {
            const string validFirstChars = "$#";

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.Length > MaxTableNameLength)
            {
                return false;
            }

            // For example, "$ORDERS_1" passes this check, while "1ORDERS" fails because it begins
            // with a digit.
            if (!char.IsLetter(name[0]) && validFirstChars.IndexOf(name[0]) < 0)
            {
                return false;
            }

            // char.IsLetter and char.IsDigit accept Unicode letters and digits, not only ASCII
            // ones.
            return name.All(c => char.IsLetter(c) || char.IsDigit(c) || c is ' ' or '_' || validFirstChars.IndexOf(c) >= 0);
        }
    }
}
