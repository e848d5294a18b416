/*
 * Reads and writes SQL Anywhere databases through the shared provider base by building quoted
 * identifiers, DDL scripts and catalog queries. Schema reading starts in GetTableSchema. It fills
 * columns from the SYSCOLUMNS catalog, corrects their type names from sp_columns, and then, for
 * tables only, adds primary keys, foreign keys and indexes from other catalog views. GetSchema
 * turns a schema-collection name and a restrictions array into one of the private query builders.
 * Those builders read only fixed slots of the array: slot 1 is the schema or database, slot 2 the
 * table name, slot 3 the owner. Script generation works in the other direction:
 * GetCreateTableScript joins column, primary-key and index fragments into one statement string.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Index = Selmerel.Core.Index;

namespace Selmerel.Database2
{
    /// <summary>
    /// Provides SQL Anywhere support for a our datamanager.
    /// </summary>
    public class SqlAnywhereDbProvider : DbProviderBase
    {
        /// <summary>
        /// Asks the server for the last identity value generated on the current connection, so it
        /// must run on the same connection and transaction as the insert.
        /// </summary>
        private const string SqlObtainSystemGeneratedKeyStatement = "select @@identity";

        /// <summary>
        /// Canonical spelling of the restrictions collection name; the single-argument GetSchema
        /// overload maps any casing of it to this value before calling the base.
        /// </summary>
        private const string Restrictions = "Restrictions";

        /// <summary>
        /// Initializes a new instance of the SqlAnywhereDbProvider class.
        /// </summary>
        public SqlAnywhereDbProvider(IDbProviderDriver driver) : base(driver)
        {
            // Capability flags read by the shared data manager to decide which features, such as
            // upsert, merge, bulk insert and temp-table updates, it may use with this provider.
            _ProviderType = DataProviderType.SapSqlAnywhere;
            Name = "SAP SQL Anywhere";

            CanRead = true;
            CanWrite = true;
            SupportsDatabaseList = true;
            CurrentDateSql = "SELECT CURRENT DATE";
            CurrentDateFunction = "CURRENT DATE";
            CurrentUtcDateFunction = "CURRENT UTC TIMESTAMP";
            SupportsSynchronization = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            AllowsSpacesInNames = false;
            AllowsCaseSensitiveFieldNames = true;
            NeedsDatabaseForConnection = true;
            SupportsParallelWrites = true;
            SupportsTableTypes = false;
            SupportsUpsert = true;
            SupportsMergeStatement = true;
            PushdownInfo = new SapHanaPushdownInfo();
            SupportsReverseEngineering = false;
            SupportsUpdateWithTempTable = true;
        }

        #region Overrides of DbProviderBase

        /// <summary>
        /// Gets or sets a value indicating whether default values defined in the database will be ignored when inserting rows using this provider.
        /// </summary>
        /// <value></value>
        public override bool IgnoreDefault { get; set; }

        /// <summary>
        /// Gets the default port for this DB type.
        /// </summary>
        /// <value>The default port.</value>
        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.SapHana);

        /// <summary>
        /// Returns name of the Primary/Unique key column used by the provider in relationship queries.
        /// </summary>
        protected override string PrimaryKeyColName => "REFERENCED_COLUMN_NAME";

        /// <summary>
        /// Column of the sys.SYSFOREIGNKEYS result holding the referencing column; the four table
        /// and creator names below are read from the same result rows in PopulateForeignKeys.
        /// </summary>
        protected override string ForeignKeyColumnName => "COLUMN_NAME";

        protected override string PrimaryKeyTableName => "primary_tname";

        protected override string ForeignKeyTableName => "foreign_tname";

        protected override string PrimaryKeySchemaName => "primary_creator";

        protected override string ForeignKeySchemaName => "foreign_creator";

        /// <summary>
        /// The three length-related names all map to the single "length" column of sys.SYSCOLUMNS,
        /// so CreateColumnFromSchemaRow reads the same value under each name.
        /// </summary>
        protected override string MaxCharacterSizeColumnName => "length";

        protected override string NumericPrecisionColumnName => "length";

        protected override string DateTimePrecisionColumnName => "length";

        /// <summary>
        /// Scale comes from the joined sys.SYSTABCOL table, because the SYSCOLUMNS select takes it
        /// from there.
        /// </summary>
        protected override string NumericScaleColumnName => "scale";

        /// <summary>
        /// Gets the maximum allowed length for SqlAnywhere column names
        /// </summary>
        public override int MaxColumnNameLength => 64;

        /// <summary>
        /// Gets the maximum allowed length for SqlAnywhere Table names
        /// </summary>
        public override int MaxTableNameLength => 64;

        /// <summary>
        /// Adds TableName to the connection properties the base allows to be parameterised; the
        /// base list is kept and TableName goes at the end.
        /// </summary>
        public override ConnectInfoPropertyTypes[] ParameterableProperties =>
            base.ParameterableProperties.Concat(new[] { ConnectInfoPropertyTypes.TableName })
               .ToArray();

        /// <summary>
        /// Specifies whether SqlAnywhere supports system generated keys to be inserted into the table.
        /// </summary>
        public override bool SupportsSystemGeneratedKeys => true;

        public override bool SupportsSequenceObjects => true;

        /// <summary>
        /// Builds the row-limit clause from the base Limit value, for example Limit 10 gives "TOP
        /// 10".
        /// </summary>
        public override string GetTopLimit()
        {
            return $"TOP {Limit}";
        }

        #endregion

        #region Builder Methods

        /// <summary>
        /// Prefers the constraint name over the key's own name and wraps it in double quotes, e.g.
        /// ConstraintName null and Name "fk_order" gives "\"fk_order\"".
        /// </summary>
        public override string BuildForeignKeyName(ForeignKey key)
        {
            return '\"' + (key.ConstraintName ?? key.Name) + '\"';
        }

        /// <summary>
        /// Quotes the name in double quotes whatever the case-sensitivity flag says, so the case of
        /// the name is kept in the SQL text.
        /// </summary>
        protected override string BuildColumnName(string columnName, bool caseSensative)
        {
            return "\"" + columnName + "\"";
        }

        /// <summary>
        /// With a table name the result is a two-part quoted name, e.g. ("orders","id") gives
        /// "\"orders\".\"id\""; with a null or empty table only the column is quoted.
        /// </summary>
        public override string BuildColumnName(string tableName, string columnName)
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                return $"\"{tableName}\".\"{columnName}\"";
            }

            return "\"" + columnName + "\"";
        }

        public override string BuildTableName(string tableName)
        {
            return "\"" + tableName + "\"";
        }

        /// <summary>
        /// Sequence-based id generation for this provider is done by the SQL Anywhere-specific
        /// sequence id provider.
        /// </summary>
        public override IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo)
        {
            return new DbIdProviderSequenceSqlAnywhere(dbInfo, sequenceInfo);
        }

        /// <summary>
        /// Adds the schema qualifier only when a schema is given, e.g. ("dba","t") gives
        /// "\"dba\".\"t\"" and (null,"t") gives "\"t\"".
        /// </summary>
        public override string BuildTableName(string schema, string tableName)
        {
            if (string.IsNullOrEmpty(schema))
            {
                return "\"" + tableName + "\"";
            }
            else
            {
                return $"\"{schema}\".\"{tableName}\"";
            }
        }

        /// <summary>
        /// Server and database parts are dropped; only schema and table go into the name.
        /// </summary>
        public override string BuildTableName(string serverName, string database, string schema, string tableName)
        {
            return BuildTableName(schema, tableName);
        }

        /// <summary>
        /// dbInfo is not used; the name is schema.table.column, or table.column when the schema is
        /// empty.
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            if (string.IsNullOrEmpty(schema))
            {
                return $"\"{tableName}\".\"{columnName}\"";
            }
            else
            {
                return $"\"{schema}\".\"{tableName}\".\"{columnName}\"";
            }
        }

        #endregion

        #region Drop Methods
        /// <summary>
        /// IF EXISTS means that dropping a table that is not there does not raise an error; the
        /// trailing newline separates statements in a script.
        /// </summary>
        public override string GetDropTableScript(TableInfo tableInfo)
        {
            return "DROP TABLE IF EXISTS " + BuildTableName(tableInfo) + "\n";
        }
        /// <summary>
        /// The names are joined with ", " inside one pair of quotes, e.g. a single column "notes"
        /// on table t gives ALTER TABLE "t" DROP ("notes").
        /// </summary>
        public override string GetDropColumnScript(TableInfo info, string[] columnName)
        {
            return $"ALTER TABLE {BuildTableName(info)} DROP (\"{string.Join(", ", columnName)}\")\n";
        }
        #endregion

        #region Rename Methods

        /// <summary>
        /// The old name comes from the possibly schema-qualified TableInfo; the new name is quoted
        /// without a schema.
        /// </summary>
        public override string GetRenameTableScript(TableInfo info, string newName)
        {
            return $"RENAME TABLE {BuildTableName(info)} TO \"{newName}\"";
        }

        /// <summary>
        /// The column is addressed as table.column, with the schema put in front when the TableInfo
        /// has one.
        /// </summary>
        public override string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
        {
            if (string.IsNullOrEmpty(info.Schema))
            {
                return $"RENAME COLUMN \"{info.Name}\".\"{columnName}\" TO \"{newColumnName}\"";
            }
            else
            {
                return $"RENAME COLUMN \"{info.Schema}\".\"{info.Name}\".\"{columnName}\" TO \"{newColumnName}\"";
            }
        }

        #endregion

        #region Key Methods

        /// <summary>
        /// Returns the system generated key for the table. Applicable only when the table has a column marked with the IsSystemGenerated property set to true
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            // The table and column arguments are not used; the key comes from the connection-wide
            // identity value.
            try
            {
                using (var command = CreateCommand(SqlObtainSystemGeneratedKeyStatement, connection, transaction))
                {
                    // ExecuteScalar returns the first column of the first row, which Convert then
                    // turns into a 64-bit integer.
                    return Convert.ToInt64(ExecuteScalar(command));
                }
            }
            catch (DbException ex)
            {
                // The driver's message is added to the localized text so the caller can see the
                // server-side reason.
                throw new DbProviderException(Localizable.Messages.ErrorWhileObtainingSystemDefinedKey.Text + ex.Message, ex);
            }
            catch (FormatException ex)
            {
                // A value that cannot be parsed as a 64-bit integer is reported with its own
                // localized message, separate from database errors.
                throw new DbProviderException(Localizable.Messages.ErrorWhileConvertingKeyToInt64.Text, ex);
            }
        }

        #endregion

        #region SqlGeneration methods

        /// <summary>
        /// Returns an instance of the SQL generator for SqlAnywhere.
        /// </summary>
        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            // Each call returns a new generator bound to this provider, the given SQL model and
            // the optional database info.
            return new SqlCodeGeneratorSqlAnywhere(sql, this, dbInfo);
        }

        #endregion

        #region Transaction methods

        /// <summary>
        /// Rollback, begin and end scripts are padded with newlines so they can be joined directly
        /// with the statements around them.
        /// </summary>
        public override string ScriptRollbackTransaction()
        {
            return "\nROLLBACK\n";
        }
        public override string GetEndTransaction()
        {
            return ScriptCommitTransaction();
        }
        public override string GetBeginTransaction()
        {
            return "\n" + ScriptBeginTransaction() + "\n";
        }
        #endregion

        /// <summary>
        /// Performs post-processing on parameter values, based on the provider's needs.
        /// </summary>
        /// <param name="value">Value to be processed.</param>
        /// <param name="dataType">Explicit parameter data type.</param>
        /// <returns>Processed value or original value if no processing is necessary.</returns>
        public override object ProcessParamValue(object value, DataType dataType = DataType.Unknown)
        {
            // A DateTimeOffset is moved to UTC and then converted to DateTime, so 10:00 +02:00 is
            // passed on as 08:00; all other values pass through unchanged.
            if (value is DateTimeOffset)
            {
                value = ValueConverter.ConvertOrDefault(((DateTimeOffset)value).ToUniversalTime(), typeof(DateTime));
            }
            return value;
        }

        /// <summary>
        /// Gets a script to create a new table.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            // A table without a name gives a one-element array holding an empty script, not an
            // empty array.
            if (table.Name == null)
            {
                return new[] { string.Empty };
            }

            var sb = new StringBuilder();
            // Tracks the first column so that the ",\n" separator goes only between columns, never
            // before the first.
            bool firstTime = true;

            foreach (TableColumn column in table.Columns)
            {
                if (firstTime)
                {
                    firstTime = false;
                }
                else
                {
                    sb.Append(",\n");
                }
                sb.Append(GetCreateColumnScript(column));
            }

            sb.Append("\n");

            var createScript = string.Empty;

            // Temporary tables use only the unqualified name and get no primary key or index
            // clauses; ON COMMIT PRESERVE ROWS keeps their rows after each commit.
            if (isTemp)
            {
                createScript = $@"CREATE GLOBAL TEMPORARY TABLE {BuildTableName(table.Name)} ({sb})
                         ON COMMIT PRESERVE ROWS";
            }
            else
            {
                // The opening parenthesis stays open so the primary-key constraint can be added
                // before it is closed below.
                createScript = $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} ( \n{sb}";

                // The constraint is added only when the table has a key and the caller asked for
                // one, e.g. generatePrimaryKey false leaves out the key even if the table has key
                // columns.
                if (table.ContainsPrimaryKey && generatePrimaryKey)
                {
                    createScript += ", " + GetCreatePrimaryKeyScript(table);
                }

                createScript += ")\n";

                // Index statements follow the closing parenthesis in the same string, so the
                // single array element may hold several statements separated by newlines.
                if (table.ContainsSecondaryIndex)
                {
                    createScript += GetCreateIndexScript(table);
                }
            }

            return new[] { createScript };
        }


        /// <summary>
        /// Builds one tab-indented column definition: quoted name, type from GetColumnTypeString,
        /// then IDENTITY or nullability, then an optional default.
        /// </summary>
        protected override string GetCreateColumnScript(TableColumn column)
        {
            var sb = new StringBuilder();

            //Construct the column.
            sb.Append(string.Format("\t{0} {1}",
                                    BuildColumnName(column.Name),
                                    GetColumnTypeString(column)));

            // Only system-generated Integer columns become IDENTITY, and that branch writes no
            // NULL or NOT NULL; a system-generated column of another type falls through to the
            // nullability checks.
            if (column.IsSystemGenerated && column.DataType == DataType.Integer)

                sb.Append(" IDENTITY ");

            else if (!column.AllowsNull)
                sb.Append(" NOT NULL");
            else
                sb.Append(" NULL");


            // The default clause is added only for a non-empty default value, and its format
            // depends on the column's data type through GetDefaultScript.
            if (!string.IsNullOrEmpty(column.DefaultValue))
                sb.Append(GetDefaultScript(column.DefaultValue, column.DataType));

            return sb.ToString();

        }

        /// <summary>
        /// With no key columns this returns an empty string, and the caller adds only ", " before
        /// it.
        /// </summary>
        public override string GetCreatePrimaryKeyScript(Table table)
        {
            if (table.PrimaryKeyColumns.Length == 0)
            {
                return string.Empty;
            }

            // Obtain CONSTRAINT
            string constraint = "constraint \"" + BuildPKName(table) + "\"";

            // Construct final string
            string retval = string.Format("{0}{1}", constraint, " PRIMARY KEY (");
            // Builds the quoted, comma-separated column list, e.g. columns id and code give
            // PRIMARY KEY ("id", "code") followed by a newline.
            for (int i = 0; i < table.PrimaryKeyColumns.Length; i++)
            {
                IColumn column = table.PrimaryKeyColumns[i];
                if (i > 0)
                {
                    retval += ", ";
                }
                retval += "\"";
                retval += column.Name;
                retval += "\"";
            }
            retval += ")\n";
            return retval;
        }


        /// <summary>
        /// Generates script string required to create secondary indexes for a SqlAnywhere table. 
        /// </summary>
        /// <param name="table">Table object for which indexes will be created.</param>
        /// <returns>SQL script for secondary indexes of the object.</returns>
        private string GetCreateIndexScript(Table table)
        {
            // No indexes at all yields an empty string; indexes that are not secondary are skipped
            // in the loop and add nothing.
            if (table.Indexes.Count == 0)
            {
                return string.Empty;
            }

            var sb = string.Empty;

            for (int i = 0; i < table.Indexes.Count; i++)
            {
                string sqlIndexCol = string.Empty;

                Index index = table.Indexes[i];
                if (index.IsSecondaryIndex)
                {
                    // Each column becomes quoted name plus ASC or DESC, joined by ",\n"; e.g. a,
                    // then b descending gives "\"a\" ASC ,\n\"b\" DESC ".
                    for (int j = 0; j < index.Columns.Count; j++)
                    {
                        sqlIndexCol = sqlIndexCol + '\"' + index.Columns[j].Name + '\"';

                        // Only an explicit true gives DESC; false or no value gives ASC.
                        if (index.Columns[j].IsDescending == true)
                        {
                            sqlIndexCol = sqlIndexCol + " DESC ";
                        }
                        else
                        {
                            sqlIndexCol = sqlIndexCol + " ASC ";
                        }

                        if (j < index.Columns.Count - 1)
                        {
                            sqlIndexCol += ",\n";
                        }
                    }

                    // The target table comes from the index's own Schema and TableName, not from
                    // the table argument.
                    sb += $"CREATE INDEX \"{index.Name}\" ON \"{index.Schema}\".\"{index.TableName}\" ({sqlIndexCol})\n";
                }
            }

            return sb;
        }

        protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo, bool isView)
        {
            try
            {
                // Writes the connection's database name into the caller's TableInfo.
                tableInfo.Database = dbInfo.Database;
                var table = new Table()
                {
                    Name = tableInfo.Name,
                    Schema = tableInfo.Schema,
                    TableType = tableInfo.TableType,
                    ColumnarTableType = tableInfo.ColumnarTableType
                };

                DbConnection conn = connection as DbConnection;

                // Steps run in order: table properties, columns, then keys and indexes, because
                // PopulatePrimaryKeys marks columns that must already be in table.Columns.
                PopulateTableProperties(dbInfo, table);

                PopulateColumnSchema(dbInfo, conn, table);

                // Views get columns only; primary keys, foreign keys and indexes are read only for
                // tables.
                if (!isView)
                {
                    PopulatePrimaryKeys(dbInfo, conn, table);
                    PopulateForeignKeys(dbInfo, conn, table);

                    // Indexes are skipped when the provider from dbInfo is null or reports no
                    // index support.
                    if (dbInfo.GetProvider()?.SupportsIndexes ?? false)
                    {
                        table.Indexes = GetIndexes(table, conn, dbInfo);
                    }
                }

                // Columns are put in catalog order (colno) before descriptor files are applied and
                // the table is returned.
                table.Columns.SortOnSequence();

                DbDescriptorFile.ApplyDescriptors(table, dbInfo.DescriptorFilePath);

                return table;
            }
            catch (Exception ex)
            {
                // Any failure, including the DbProviderExceptions thrown by the populate methods,
                // is wrapped again with the table name and the inner message.
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorReadingDatabaseSchemaForTableP0_P11.Text, tableInfo, ex.Message), ex);
            }
        }


        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                // Slot 2 of the restrictions holds the table name, and it is used both by the
                // COLUMNS catalog query and by the sp_columns call below.
                string[] restrictions = GetColumnListRestrictions(connection, dbInfo, new TableInfo(table.Name, table.Schema));
                DataTable schema = GetSchema(connection, "COLUMNS", restrictions);

                // The table name goes in double quotes with any embedded double quote doubled,
                // e.g. my"t becomes "my""t".
                string statement = "exec sp_columns \"" + restrictions[2]?.Replace("\"", "\"\"") + "\"";
                DataTable columntable = GetDataTable(statement, connection);
                // Every catalog row is compared with every sp_columns row, so the work grows with
                // the product of the two row counts.
                foreach (DataRow row in schema.Rows)
                {
                    foreach (DataRow d in columntable.Rows)
                    {
                        // Matching is by exact column name; the coltype is replaced by sp_columns'
                        // type_name unless the upper-cased catalog type is in the keep list of
                        // CheckDbTypesToChange.
                        if (row["cname"].ToString() == d["column_name"].ToString() && CheckDbTypesToChange(row["coltype"].ToString().ToUpper()))
                        {
                            row["coltype"] = d["type_name"];
                        }
                    }

                    TableColumn column = CreateColumnFromSchemaRow(row, table, dbInfo, connection);
                    // When the same column name appears in more than one catalog row, only the
                    // first one is added.
                    if (!table.Columns.Contains(column.Name))
                    {
                        table.Columns.Add(column);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.FullName, ex.Message), ex);
            }

            // This check is outside the try block, so an empty result raises the "does not exist
            // or has no columns" message without the extra wrapping.
            if (table.Columns.Count == 0)
                throw new DbProviderException(string.Format(Localizable.Messages.TableP0DoesNotExistInP1OrItHasNoColumns.Text,
                                    table.FullName, dbInfo.GetDetail()));
        }



        /// <summary>
        /// Builds a one-line description from server, database and user, e.g. "…: host; DB: sales;
        /// User: dba.".
        /// </summary>
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return $"{Localizable.Strings.SapSqlAnywhere}: {info.Server}; DB: {info.Database}; User: {info.User}.";
        }

        /// <summary>
        /// The input must already be upper case: DATE, TIME, INTEGER, XML, TIMESTAMP WITH TIME ZONE
        /// and DOUBLE keep their catalog name (false); any other type, e.g. VARCHAR, returns true
        /// and is replaced.
        /// </summary>
        private bool CheckDbTypesToChange(string dbType)
        {
            if (dbType == "DATE" || dbType == "TIME" || dbType == "INTEGER" || dbType == "XML" || dbType == "TIMESTAMP WITH TIME ZONE" || dbType == "DOUBLE")
            {
                return false;
            }

            return true;
        }

        public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                // Only slots 1 and 2 are filled; the primary-key query reads the table name from
                // slot 2.
                string[] restrictions = new string[3];
                restrictions[1] = table.Schema;
                restrictions[2] = table.Name;

                DataTable primaryKeySchema = GetSchema(connection, "PRIMARYKEYS", restrictions);

                foreach (DataRow row in primaryKeySchema.Rows)
                {
                    // Lookups by "COLUMNS" and "INDEX TYPE" find the query's "Columns" and "Index
                    // Type" aliases because DataRow column lookup is case-insensitive.
                    var columnName = Convert.ToString(row["COLUMNS"]);
                    var indexName = Convert.ToString(row["INDEX TYPE"]);

                    // A column is flagged only when its name exists in the table and the row's
                    // category text is exactly "primary key".
                    if (table.Columns.IndexOf(columnName) >= 0 && indexName == "primary key")
                    {
                        table.Columns[columnName].IsPrimaryKey = true;
                    }

                    // The constraint name is assigned from every row, so it ends up holding the
                    // INDEX_NAME of the last row returned.
                    table.PrimaryKeyConstraintName = Convert.ToString(row["INDEX_NAME"]);
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingPrimaryKeys_P0.Text, ex.Message));
            }
            catch (InvalidOperationException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingPrimaryKeysForTableP0_P1.Text, table.FullName, ex.Message), ex);
            }
        }

        protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                // As with primary keys, only schema and table name are filled, and the foreign-key
                // query uses just the table name.
                string[] restrictions = new string[3];
                restrictions[1] = table.Schema;
                restrictions[2] = table.Name;

                DataTable schema = GetSchema(connection, "FOREIGNKEYS", restrictions);

                // Keys are added straight to the table's own list, so the method adds to any keys
                // already there.
                ForeignKeyList retval = table.ForeignKeys;
                ForeignKey fk = null;
                // Rows are grouped by role: a new ForeignKey starts each time the role differs
                // from the previous row's role, so the code relies on rows of one role being next
                // to each other.
                string lastFKRole = string.Empty;

                foreach (DataRow fkRow in schema.Rows)
                {
                    string fkRole = Convert.ToString(fkRow["role"]);
                    // The "columns" text is split on spaces; the third token is taken as the
                    // referencing column and the first as the referenced column.
                    var fkColumn = Convert.ToString(fkRow["columns"]).Split(" ").GetAt(2);
                    var pkColumn = Convert.ToString(fkRow["columns"]).Split(" ").GetAt(0);
                    if (fkRole != lastFKRole)
                    {
                        lastFKRole = fkRole;

                        // Referencing table and schema come from the foreign_tname and
                        // foreign_creator fields, the referenced side from primary_tname and
                        // primary_creator; the role becomes the key name.
                        fk = new ForeignKey(
                            new TableInfo(Convert.ToString(fkRow[ForeignKeyTableName]), Convert.ToString(fkRow[ForeignKeySchemaName])),
                            new TableInfo(Convert.ToString(fkRow[PrimaryKeyTableName]), Convert.ToString(fkRow[PrimaryKeySchemaName]))
                        ) { Name = lastFKRole };

                        retval.Add(fk);
                        fk.Columns.Add(new ForeignKeyColumn(fkColumn, pkColumn));

                        // The parent alias is copied only when the result has a column with the
                        // base class's ParentAliasName.
                        if (schema.Columns.Contains(ParentAliasName))
                        {
                            fk.ParentAlias = Convert.ToString(fkRow[ParentAliasName]);
                        }
                    }
                    else if (fk != null && !string.IsNullOrWhiteSpace(fkColumn) && !string.IsNullOrWhiteSpace(pkColumn))
                    {
                        fk.Columns.Add(new ForeignKeyColumn(fkColumn, pkColumn));
                    }
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingForeignKeysForTableP0_P1.Text, table.FullName, ex.Message), ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingForeignKeysForTableP0_P1.Text, table.FullName, ex.Message), ex);
            }
        }

        protected override IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
        {
            // The index query reads slot 1 as the creator (schema) and slot 2 as the table name;
            // slot 0 is not used by it.
            string[] restrictions = (new[] { tableInfo.Database, tableInfo.Schema, tableInfo.Name });



            DataTable indexSchema = null;
            try
            {
                indexSchema = GetSchema(connection, "INDEXES", restrictions);
            }
            catch (DbException ex)
            {
                // Only the catalog read is wrapped here; errors while parsing rows in
                // GetIndexesFromDataTable reach the caller unwrapped.
                throw new DbProviderException(
                    string.Format(Localizable.Messages.ErrorObtainingIndexesForTableP0_P1.Text, tableInfo.FullName, ex.Message), ex);
            }

            return GetIndexesFromDataTable(indexSchema, connection);
        }
        private IndexList GetIndexesFromDataTable(DataTable table, IDbConnection connection)
        {
            var retval = new IndexList();
            Index index = null;

            foreach (DataRow column in table.Rows)
            {
                string indexName = Convert.ToString(column["iname"]);
                string indexCreator = Convert.ToString(column["icreator"]);
                var columns = Convert.ToString(column["colnames"]).Split(",");

                // A new Index starts when the name or creator differs from the previous row's, so
                // only consecutive rows are merged into one index.
                if (index == null || index.Name != indexName || indexCreator != index.Schema)
                {
                    index = new Index { Name = indexName };
                    retval.Add(index);
                }

                // Table name, schema, type flags and uniqueness are assigned again on every row,
                // so the last row of a group decides them.
                index.TableName = (Convert.ToString(column["tname"]));

                if (table.Columns.Contains("creator"))
                {
                    index.TableSchema = Convert.ToString(column["creator"]);
                }

                // "PRIMARY KEY" marks the primary-key index and every other type is treated as
                // secondary; "UNIQUE constraint" also sets the unique-constraint flag.
                var isPrimaryKey = Convert.ToString(column["indextype"]) == "PRIMARY KEY";

                if (Convert.ToString(column["indextype"]) == "UNIQUE constraint")
                {
                    index.IsUniqueConstraint = true;
                }

                if (isPrimaryKey)
                {
                    index.IsPrimaryKeyConstraint = true;
                }

                index.IsSecondaryIndex = !isPrimaryKey;
                index.IndexType = Convert.ToString(column["indextype"]);
                index.Schema = indexCreator;
                // Any type other than exactly "Non-unique" counts as unique, so primary keys and
                // unique constraints are unique.
                index.IsUnique = Convert.ToString(column["indextype"]) != "Non-unique";

                // Each comma-separated entry is split on spaces: the first token is the name, and
                // a last token other than ASC means descending, e.g. "id ASC" is ascending and
                // "name DESC" descending.
                foreach (var item in columns)
                {
                    var indexColumn = new IndexColumn
                    {
                        Name = item.Split(" ").First(),
                        IsDescending = !item.Split(" ").Last().Equals("ASC"),
                    };
                    index.Columns.Add(indexColumn);
                }
            }
            return retval;
        }

        /// <summary>
        /// Opens its own connection, which is disposed afterwards, and lists database names on the
        /// server using db_name() for each entry of sa_db_list().
        /// </summary>
        public override StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            try
            {

                var retval = new StringCollection();

                using (var connection = dbInfo.CreateAndOpenConnection())
                using (var command = CreateCommand("select db_name() from sa_db_list();", connection))
                {
                    // The timeout comes from dbInfo, so long listings follow the same limit as
                    // other commands.
                    command.CommandTimeout = dbInfo.CommandTimeOut;
                    using (var reader = ExecuteReader(command, connection))
                    {
                        while (reader.Read())
                        {
                            retval.Add(reader.GetString(0));
                        }
                        return retval;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including connection errors, is rethrown as DbProviderException
                // with the original message and inner exception.
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs the base checks first, then requires a database name when the caller asks for it.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            base.VerifyDatabaseInfo(info, CheckForDatabase);
            if (CheckForDatabase && string.IsNullOrEmpty(info.Database))
            {
                throw new DbProviderException(Localizable.Messages.DatabaseNameMustBeProvided.Text);
            }
        }



        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
        {
            // Four slots: slot 1 holds the database and slot 3 the upper-cased schema; slots 0 and
            // 2 stay null.
            string[] restrictions = new string[4];

            if (tableInfo != null)
            {
                if (string.IsNullOrEmpty(info.Database))
                {
                    restrictions[1] = null;
                }
                else
                {
                    restrictions[1] = info.Database;
                }

                // The table's schema wins whenever it is non-null; e.g. tableInfo.Schema null and
                // info.Schema "dba" gives "DBA" in slot 3.
                if (!string.IsNullOrEmpty(info.Schema) || !string.IsNullOrEmpty(tableInfo.Schema))
                {
                    restrictions[3] = tableInfo.Schema != null ? tableInfo.Schema.ToUpper() : info.Schema.ToUpper();
                }
                else
                {
                    restrictions[3] = null;
                }
            }
            else if (!string.IsNullOrEmpty(info.Database))
            {
                restrictions[1] = info.Database;
                restrictions[3] = info.Schema?.ToUpper();
            }

            return restrictions;
        }

        /// <summary>
        /// Reads TABLE_NAME, TABLE_TYPE and TABLE_OWNER from an sp_tables row and maps the type to
        /// a table object type.
        /// </summary>
        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var tblName = Convert.ToString(row["TABLE_NAME"]);
            var tblType = Convert.ToString(row["TABLE_TYPE"]);
            var schemaName = Convert.ToString(row["TABLE_OWNER"]);
            var tableInfo = new TableInfo(tblName, schemaName);

            switch (tblType.ToUpper())
            {
                case "TABLE":
                    tableInfo.TableType = TableObjectTypes.Table;
                    break;
                case "VIEW":
                    tableInfo.TableType = TableObjectTypes.View;
                    break;
                case "SYSTEM TABLE":
                    tableInfo.TableType = TableObjectTypes.SystemTable;
                    break;
                // Any type other than TABLE, VIEW or SYSTEM TABLE, compared in upper case, gives
                // null instead of a TableInfo.
                default:
                    return null;
            }
            return tableInfo;
        }

        /// <summary>
        /// Picks a catalog query by collection name and runs it; the names must match the
        /// upper-case spellings exactly, and any other name throws "schema type not supported".
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            string sql;
            switch (schemaName)
            {
                case "TABLES":
                    sql = BuildTablesQuery(restrictions);
                    break;
                case "VIEWS":
                    sql = BuildViewsQuery(restrictions);
                    break;
                case "COLUMNS":
                    sql = BuildColumnsQuery(restrictions);
                    break;
                case "VIEWCOLUMNS":
                    sql = BuildViewColumnsQuery(restrictions);
                    break;
                case "PRIMARYKEYS":
                    sql = BuildPrimaryKeyQuery(restrictions);
                    break;
                case "FOREIGNKEYS":
                    sql = BuildForeignKeyQuery(restrictions);
                    break;
                case "INDEXES":
                    sql = BuildIndexQuery(restrictions);
                    break;
                case "INDEX_COLUMNS":
                    sql = BuildIndexColumnsQuery(restrictions);
                    break;
                default:
                    throw new DbProviderException(string.Format(Localizable.Messages.SchemaTypeP0NotSupported.Text, schemaName));
            }
            return GetDataTable(sql, connection);
        }

        /// <summary>
        /// Any casing of "restrictions" is sent on in the spelling of the Restrictions constant;
        /// other collection names go to the base unchanged.
        /// </summary>
        protected override DataTable GetSchema(IDbConnection connection, string schemaName)
        {
            if (schemaName.ToUpper() == Restrictions.ToUpper())
            {
                schemaName = Restrictions;
            }
            return base.GetSchema(connection, schemaName);
        }

        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            // A null schema becomes an empty string, and this changes the Table passed in.
            if (string.IsNullOrEmpty(table.Schema))
            {
                table.Schema = string.Empty;
            }
            // Name, catalog type, order and primary-key flag come straight from the SYSCOLUMNS
            // fields; in_primary_key "Y" means part of the key.
            var column = new TableColumn()
            {
                Name = Convert.ToString(row["cname"]),
                DbDataTypeName = Convert.ToString(row["coltype"]),
                Sequence = Convert.ToInt32(row["colno"]),
                IsPrimaryKey = Convert.ToString(row["in_primary_key"]) == "Y",
                DbProviderType = DataProviderType.SapSqlAnywhere
            };

            // All three names read the same "length" field, so a non-zero length is used as is,
            // and a zero length is still set through the second branch.
            if (!Convert.IsDBNull(row[NumericPrecisionColumnName]) && Convert.ToInt64(row[NumericPrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[NumericPrecisionColumnName]);
            }
            else if (!Convert.IsDBNull(row[MaxCharacterSizeColumnName]))
            {
                column.Length = Convert.ToInt64(row[MaxCharacterSizeColumnName]);
            }
            else if (!Convert.IsDBNull(row[DateTimePrecisionColumnName]) && Convert.ToInt64(row[DateTimePrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[DateTimePrecisionColumnName]);
            }

            if (!Convert.IsDBNull(row[NumericScaleColumnName]))
            {
                column.DecimalLength = Convert.ToInt32(row[NumericScaleColumnName]);
            }
            // Nullability is set only when the result has a "nulls" column, with "Y" meaning NULL
            // is allowed.
            if (row.Table.Columns.Contains("nulls"))
            {
                column.AllowsNull = Convert.ToString(row["nulls"]) == "Y";
            }
            // SetDataType runs after length and scale are filled in.
            SetDataType(column, dbInfo);
            // Only the default values "autoincrement" and "global autoincrement" mark a column as
            // system generated.
            column.IsSystemGenerated = Convert.ToString(row["default_value"]) == "autoincrement" || Convert.ToString(row["default_value"]) == "global autoincrement" ? true : false;
            // A non-null default_value is also stored, after processing by GetDBDefaultValue, as
            // the column's database default.
            if (row.Table.Columns.Contains("default_value") && !(row["default_value"] is DBNull))
            {
                var defaultValue = Convert.ToString(row["default_value"]);
                column.DBDefaultValue = GetDBDefaultValue(defaultValue);
            }
            return column;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal, e.g. it's becomes
        /// it''s; null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// sp_tables is run with no arguments, so the restrictions do not filter this listing.
        /// </summary>
        private static string BuildTablesQuery(string[] restrictions)
        {
            var query = new StringBuilder("exec sp_tables");
            return query.ToString();
        }

        /// <summary>
        /// Views are filtered only by the schema in slot 3, through AddSchemaTablesConditions.
        /// </summary>
        private static string BuildViewsQuery(string[] restrictions)
        {
            var query = new StringBuilder("select VIEW_NAME, SCHEMA_NAME, VIEW_TYPE from SYS.Views");
            bool needAnd = false;
            needAnd = AddSchemaTablesConditions(query, restrictions, ref needAnd);
            return query.ToString();
        }

        private static string BuildColumnsQuery(string[] restrictions)
        {
            // Filters by the table name in slot 2 only, and joins SYSTABCOL by column name to get
            // the scale; DISTINCT is applied to the whole row.
            var query = new StringBuilder("select DISTINCT(sys.SYSCOLUMNS.cname),sys.SYSCOLUMNS.tname,sys.SYSCOLUMNS.nulls,sys.SYSCOLUMNS.colno,sys.SYSCOLUMNS.coltype,sys.SYSCOLUMNS.in_primary_key,sys.SYSCOLUMNS.length,sys.SYSCOLUMNS.default_value,sys.SYSTABCOL.scale from sys.SYSCOLUMNS inner join sys.SYSTABCOL on sys.SYSCOLUMNS.cname=sys.SYSTABCOL.column_name where sys.SYSCOLUMNS.tname='" + EscapeSqlLiteral(restrictions[2]) + "';");
            return query.ToString();
        }

        private static string BuildViewColumnsQuery(string[] restrictions)
        {
            var query = new StringBuilder("select * from SYS.VIEW_COLUMNS");
            bool needAnd = false;
            needAnd = AddViewConditions(query, restrictions, ref needAnd);
            return query.ToString();
        }

        private static string BuildPrimaryKeyQuery(string[] restrictions)
        {
            // Lists primary-key (category 1) and foreign-key (category 2) indexes of the named
            // table with their columns in index order; the category text must match the "primary
            // key" check in PopulatePrimaryKeys.
            var query = new StringBuilder($@"select t.table_name as ""pTable"", ix.index_name,
                                        (case index_category
                                           when 1 then
                                            'primary key'
                                           when 2 then
                                            'foreign key'
                                         end) as ""Index Type"",
                                        list(c.column_name order by ixc.sequence) as ""Columns"",
                                        dt.table_name as ""Primary Table Name""
                                      from SYSIDX ix
                                      join SYSTABLE t on (ix.table_id = t.table_id)
                                      left outer join
                                      (select table_name, foreign_table_id, foreign_index_id
                                         from SYSFKEY fk
                                         join SYSTAB t1 on(fk.primary_table_id = t1.table_id)
                                         ) as dt on(ix.table_id = dt.foreign_table_id and ix.index_id = dt.foreign_index_id)
                                      join SYSIDXCOL ixc on(t.table_id = ixc.table_id and ix.index_id = ixc.index_id)
                                      join SYSCOLUMN c on(t.table_id = c.table_id and ixc.column_id = c.column_id)
                                       where index_category in(1, 2)
                                        and t.table_name = '" + EscapeSqlLiteral(restrictions[2]) + @"'
                                       group by t.table_name, ix.index_name, index_category, dt.table_name
                                       order by index_category, t.table_name,ix.index_name");
            return query.ToString();
        }

        private static string BuildForeignKeyQuery(string[] restrictions)
        {
            // Returns every foreign-key row whose foreign table name matches slot 2, whatever its
            // creator.
            var query = new StringBuilder("SELECT * FROM sys.SYSFOREIGNKEYS where foreign_tname='" + EscapeSqlLiteral(restrictions[2]) + "'");
            return query.ToString();
        }

        private static string BuildIndexQuery(string[] restrictions)
        {
            // Both creator and table name are required filters, so null slots become empty
            // literals in the query.
            var query = new StringBuilder($"select * from sys.SYSINDEXES where creator='{EscapeSqlLiteral(restrictions[1])}' and tname='{EscapeSqlLiteral(restrictions[2])}'");

            return query.ToString();
        }

        private static string BuildIndexColumnsQuery(string[] restrictions)
        {
            // Index columns can be filtered by slots 0, 1 and 2 through AddIndexColumnConditions.
            var query = new StringBuilder("select * from SYS.INDEX_COLUMNS");
            bool needAnd = false;
            needAnd = AddIndexColumnConditions(query, restrictions, ref needAnd);
            return query.ToString();
        }

        /// <summary>
        /// Skips null or empty values; the first added condition starts with WHERE and later ones
        /// with AND, e.g. schema "dba" then view "v" gives WHERE SCHEMA_NAME = 'dba' AND VIEW_NAME
        /// = 'v'.
        /// </summary>
        private static void AddCondition(StringBuilder query, string columnName, string restrictionValue, ref bool added)
        {
            if (!string.IsNullOrEmpty(restrictionValue))
            {
                query.Append(added ? "\nAND " : "\nWHERE ");
                query.Append($"{columnName} = '{EscapeSqlLiteral(restrictionValue)}'");
                added = true;
            }
        }

        /// <summary>
        /// Filters on TNAME using the table name in slot 2.
        /// </summary>
        private static bool AddTableConditions(StringBuilder query, string[] restrictions, ref bool added)
        {
            AddCondition(query, "TNAME", restrictions[2], ref added);
            return added;
        }

        /// <summary>
        /// Adds schema (slot 1) and view name (slot 2) filters in that order.
        /// </summary>
        private static bool AddViewConditions(StringBuilder query, string[] restrictions, ref bool added)
        {
            AddCondition(query, "SCHEMA_NAME", restrictions[1], ref added);
            AddCondition(query, "VIEW_NAME", restrictions[2], ref added);
            return added;
        }

        /// <summary>
        /// Slot 3 is the upper-cased schema set by GetTableListRestrictions.
        /// </summary>
        private static bool AddSchemaTablesConditions(StringBuilder query, string[] restrictions, ref bool added)
        {
            AddCondition(query, "SCHEMA_NAME", restrictions[3], ref added);
            return added;
        }

        /// <summary>
        /// Slot 0 is used as the index name, slot 1 as the schema and slot 2 as the table name.
        /// </summary>
        private static bool AddIndexColumnConditions(StringBuilder query, string[] restrictions, ref bool added)
        {
            AddCondition(query, "INDEX_NAME", restrictions[0], ref added);
            AddCondition(query, "SCHEMA_NAME", restrictions[1], ref added);
            AddCondition(query, "TABLE_NAME", restrictions[2], ref added);
            return added;
        }

    }
}
