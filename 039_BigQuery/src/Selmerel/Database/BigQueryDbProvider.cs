/*
 * Describes Google BigQuery to the shared provider layer. It sets capability flags and quotes
 * names with backticks, where a dataset and a table share one quoted pair. It builds SELECT,
 * CREATE TABLE, INSERT, TRUNCATE and DROP text and reads table and column schema through a
 * BigQuery ADO.NET connection. Schema reads go GetTableSchema, then base PopulateTableProperties,
 * then PopulateColumnSchema, which queries the "COLUMNS" collection. Validation goes
 * VerifyDatabaseInfo, then TestConnection, which runs VerifyCredentials before opening any
 * connection. The script builders share BuildTableNameWithDatabase and BuildFullColumnName, so a
 * quoting change there affects every generated statement.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using BigQuery.Ado.Net;
using Selmerel.Localization;
using System.Text;

namespace Selmerel.Database
{
    /// <summary>
    /// Adapts DbProviderBase to BigQuery, where the database is a dataset inside the project named
    /// in the authentication settings.
    /// </summary>
    public class BigQueryDbProvider : DbProviderBase
    {
        /// <summary>
        /// Sets every capability flag once per instance. DML, non-query execution, transactions and
        /// parameterized queries are all off, yet MERGE, upsert, bulk insert, truncate and DDL are
        /// on.
        /// </summary>
        public BigQueryDbProvider(IDbProviderDriver driver) : base(driver)
        {
            Name = "BigQuery";
            IsPreview = true;
            SupportsSynchronization = false;

            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            SupportsArrayInsertBatchSize = false;
            _ProviderType = DataProviderType.GoogleBigQuery;
            PushdownInfo = new BigQueryPushdownInfo();
            SupportsDdl = true;
            SupportsDml = false;
            SupportsIndexes = false;
            SupportsNonQuery = false;
            SupportsTransactions = false;
            SupportsParallelWrites = false;
            SupportsParameterizedQuery = false;

            NeedsDatabaseForConnection = false;

            SupportsTruncate = true;
            SupportsFiltering = true;
            SupportsExternalId = true;
            SupportsForeigKey = false;
            SupportsSequence = false;
            SupportsUpdateableField = true;
            SupportsCalculatedField = false;
            SupportsDatabaseList = true;
            SupportsMergeStatement = true;
            SupportsUpsert = true;
            BooleanIsInteger = false;
            SupportsPrimaryKeys = false;
            SupportsHierarchy = true;
            SupportsReverseEngineering = false;
            SupportsForwardEngineering = false;
        }

        public override int MaxTableNameLength => 1024;

        public override int MaxColumnNameLength => 300;

        // Big Query does not have port nor database host
        public override int DefaultPort => 0;

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => false;

        protected override string DatabaseCollectionName => "DATABASES";

        protected override string DatabaseColumnName => "DATABASE_NAME";

        protected override string DataTypeColumnName => "DATA_TYPE";

        /// <summary>
        /// The service account file path is the only connection property listed as parameterable.
        /// </summary>
        public override ConnectInfoPropertyTypes[] ParameterableProperties => new ConnectInfoPropertyTypes[] { ConnectInfoPropertyTypes.ServiceAccountFilePath };

        public string LicenseCode => "GoogleBigQuery";

        /// <summary>
        /// Every marker and parameter name is this same "?", so parameters can only be matched by
        /// position.
        /// </summary>
        public override string ParameterPrefix => "?";

        public override string GetParameterMarker(string name) => ParameterPrefix;

        public override string GetParameterName(string nameSuffix) => ParameterPrefix;

        /// <summary>
        /// Returns 0 rather than null, even though SupportsSystemGeneratedKeys reports false.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null) => 0;

        /// <summary>
        /// Wraps the name in backticks, so order becomes `order` and can be used even though it is
        /// a keyword.
        /// </summary>
        public override string BuildColumnName(string columnName) => $"`{columnName}`";

        /// <summary>
        /// Ignores the schema and returns the table name unquoted.
        /// </summary>
        public override string BuildTableName(string schema, string tableName) => tableName;

        public override bool IsLongDataType(CoreDbType dataType) => false;

        /// <summary>
        /// Puts dataset and table inside one pair of backticks, then the column in its own pair:
        /// database sales, table orders, column id gives `sales.orders`.`id`.
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName) => $"`{dbInfo.Database}.{tableName}`.`{columnName}`";

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null) => new SqlCodeGeneratorBigQuery(sql, this, dbInfo);

        /// <summary>
        /// Returns the bare, unquoted table name when the database is null, empty or whitespace;
        /// otherwise returns `database.table`, so sales and orders give `sales.orders`.
        /// </summary>
        public string BuildTableNameWithDatabase(string database, string table)
        {
            if(string.IsNullOrWhiteSpace(database))
            {
                return table;
            }

            return $"`{database}.{table}`";
        }

        /// <summary>
        /// Unlike BuildTableNameWithDatabase, this overload does not check for an empty database;
        /// it always emits the dataset-qualified quoted form.
        /// </summary>
        public override string BuildTableName(TableInfo info) => $"`{info.Database}.{info.Name}`";

        public override string BuildColumnName(string tableName, string columnName) =>
            $"`{tableName}`.`{columnName}`";

        /// <summary>
        /// Returns the name as passed, with no quoting or dataset prefix.
        /// </summary>
        public override string BuildTableName(string tableName) => tableName;

        /// <summary>
        /// Ignores tableName as well as schema and returns only the backtick-quoted column.
        /// </summary>
        public override string BuildFullColumnName(string schema, string tableName, string columnName) => $"`{columnName}`"; //schema is actually the dataset, which is already on the project level anyways.

        /// <summary>
        /// Copies dbInfo.Database onto the caller's tableInfo, so the object passed in is changed.
        /// It then fills table properties and columns, sorts by sequence and applies the descriptor
        /// file. Columns must be loaded before sorting and descriptors, or both would act on an
        /// empty list.
        /// </summary>
        protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo, bool isView)
        {
            try
            {
                tableInfo.Database = dbInfo.Database;
                var table = new Table
                {
                    Name = tableInfo.Name,
                    Schema = tableInfo.Schema,
                    TableType = tableInfo.TableType,
                    Database = tableInfo.Database
                };

                // The 'as' cast yields null when the connection is not a DbConnection, and that
                // null is passed on to PopulateColumnSchema.
                var dbConnection = connection as DbConnection;

                base.PopulateTableProperties(dbInfo, table);
                PopulateColumnSchema(dbInfo, dbConnection, table);

                table.Columns.SortOnSequence();

                DbDescriptorFile.ApplyDescriptors(table, dbInfo.DescriptorFilePath);

                return table;
            }
            catch (DbException dbException)
            {
                // Database errors get their own localized message. Any other failure is caught
                // below with a second message, and both are wrapped with the original as inner
                // exception.
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorReadingDatabaseSchemaForTableP0_P1.Text, tableInfo, dbException.Message), dbException);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorReadingDatabaseSchemaForTableP0_P11.Text, tableInfo, ex.Message), ex);
            }
        }
        
        /// <summary>
        /// The dataset name is required only when checkForDatabase is true. Every call ends with a
        /// live TestConnection that skips the table check, so verifying needs network access and
        /// valid credentials.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info, bool checkForDatabase)
        {
            base.VerifyDatabaseInfo(info, checkForDatabase);

            if (checkForDatabase)
            {
                if (string.IsNullOrEmpty(info.Database))
                {
                    throw new DbProviderException(Localizable.Messages.DatabaseNameMustBeProvided.Text);
                }
            }

            TestConnection(info, false);
        }

        /// <summary>
        /// Returns false when a field required by the chosen authentication method is null or
        /// empty. JsonWebToken needs ServiceJson. OAuth needs access token, refresh token, token
        /// URL, consumer key and consumer secret. OAuthRefreshToken needs only the two tokens. Any
        /// other method passes.
        /// </summary>
        private bool VerifyCredentials(DatabaseInfo info)
        {
            switch (info.WebAuthentication.AuthenticationMethod)
            {
                case AuthenticationMethod.JsonWebToken:
                    if (string.IsNullOrEmpty(info.ServiceJson))
                        return false;
                    break;

                case AuthenticationMethod.OAuth:
                    if (string.IsNullOrEmpty(info.WebAuthentication.AccessToken)
                        || string.IsNullOrEmpty(info.WebAuthentication.RefreshToken)
                        || string.IsNullOrEmpty(info.WebAuthentication.TokenUrl)
                        || string.IsNullOrEmpty(info.WebAuthentication.ConsumerKey.Value)
                        || string.IsNullOrEmpty(info.WebAuthentication.ConsumerSecret.Value))
                        return false;
                    break;

                case AuthenticationMethod.OAuthRefreshToken:
                    if (string.IsNullOrEmpty(info.WebAuthentication.AccessToken)
                        || string.IsNullOrEmpty(info.WebAuthentication.RefreshToken))
                        return false;
                    break;
            }
            return true;
        }

        public void TestConnection(DatabaseInfo info, bool checkForTables)
        {

            // Credentials are checked before any connection is created, so incomplete settings
            // fail with the localized auth message instead of a driver error.
            if (VerifyCredentials(info) == false)
            {
                throw new DbProviderException(Localizable.Messages.BigQueryInvalidAuthCred.Text);
            }

            using var dbConnection = CreateAndOpenConnection(info);

            // A second BqConnection is opened from the first connection's connection string, and
            // the two GetSchema calls below run against it. Both connections are disposed when
            // this method exits.
            using var connection = new BigQuery.Ado.Net.BqConnection();

            connection.ConnectionString = dbConnection.ConnectionString;

            connection.Open();

            // The returned schema table is discarded. The call only proves the connection can list
            // datasets, and any failure surfaces as an exception.
            connection.GetSchema(@"DATABASES");

            // Lists tables only in info.Database, which checks that the dataset exists and can be
            // read.
            if (checkForTables)
            {
                connection.GetSchema(@"TABLES", new[] { info.Database });
            }
        }

        /// <summary>
        /// Produces "ProviderType: ProjectId; DB: Database; AuthType: method name." When
        /// includeDatabase is false the DB part is left out.
        /// </summary>
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            if (!includeDatabase)
            {
                return $"{ProviderType}: {info.WebAuthentication.ProjectId}; AuthType: {EnumProcessor.GetName(info.WebAuthentication.AuthenticationMethod)}.";
            }

            return $"{ProviderType}: {info.WebAuthentication.ProjectId}; DB: {info.Database}; AuthType: {EnumProcessor.GetName(info.WebAuthentication.AuthenticationMethod)}.";
        }

        /// <summary>
        /// Slot 0 holds the dataset and slot 1 the table name; slot 2 is never set.
        /// tableInfo.Schema overrides info.Database, and info.Schema is used only when no tableInfo
        /// is given. For example, Database sales with a tableInfo of empty Schema and Name orders
        /// gives [sales, orders, null].
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo = null)
        {
            string[] restrictions = new string[3];

            if (!string.IsNullOrEmpty(info.Database))
                restrictions[0] = info.Database;

            if (tableInfo != null)
            {
                if (!string.IsNullOrEmpty(tableInfo.Schema))
                    restrictions[0] = tableInfo.Schema;

                if (!string.IsNullOrEmpty(tableInfo.Name))
                    restrictions[1] = tableInfo.Name;
            }
            else if (info != null && !string.IsNullOrEmpty(info.Schema))
            {
                restrictions[0] = info.Schema;
            }

            return restrictions;
        }

        /// <summary>
        /// Reads only the TABLE_NAME column of the row; the dataset comes from dbInfo rather than
        /// from the row.
        /// </summary>
        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection) =>
            new TableInfo(Convert.ToString(row["TABLE_NAME"])) { Database = dbInfo.Database };

        /// <summary>
        /// With no dataset this defers to the base behavior; otherwise it returns the quoted
        /// `dataset.table` form and adds no lock hint.
        /// </summary>
        public override string BuildTableNameWithNoLock(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            if(string.IsNullOrWhiteSpace(dbInfo.Database))
            {
                return base.BuildTableNameWithNoLock(tableInfo, dbInfo);
            }

            return $"`{dbInfo.Database}.{tableInfo.Name}`";
        }

        /// <summary>
        /// With columns id and name, dataset sales and table orders, this builds "SELECT
        /// `sales.orders`.`id`,\n`sales.orders`.`name`\nFROM `sales.orders`\n". The top-limit text
        /// after SELECT and the limit clause after FROM are added only when viewing data, and only
        /// if the base methods return non-empty text.
        /// </summary>
        public override string GetSelectScript(Table table, DatabaseInfo dbInfo, bool isviewingData = false)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ");

            if (isviewingData)
            {
                string topLimit = GetTopLimit();

                if (!string.IsNullOrEmpty(topLimit))
                    sb.Append($"{topLimit} ");
            }

            for (int i = 0; i < table.Columns.Count; i++)
            {
                var column = table.Columns[i];
                // A column name containing '[' or '.' is treated as a nested path, which this
                // generator cannot express. The throw abandons the partly built script.
                if (column.Name.ContainsAnyChar('[', '.'))
                {
                    throw new DbProviderException(Localizable.Messages.HierarchicalLayoutNotSupported.Text);
                }
                if (i > 0)
                {
                    sb.Append(",\n");
                }

                sb.Append(BuildFullColumnName(dbInfo, table.Schema, table.Name, column.Name));
            }

            sb.Append("\n");
            sb.Append("FROM ");
            sb.Append(BuildTableNameWithDatabase(dbInfo.Database, table.Name));

            sb.Append("\n");
            if (isviewingData)
            {
                string limitChar = LimitRecords();

                if (!string.IsNullOrEmpty(limitChar))
                    sb.Append($"{limitChar} ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a single-element array. A null table name yields one empty string instead of a
        /// statement. The dataset comes from table.Database, not from a DatabaseInfo.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            if (table.Name == null)
            {
                return [string.Empty];
            }

            var sb = new StringBuilder();
            var firstIteration = true;

            // Joins column definitions with ",\n" so no separator comes before the first or after
            // the last.
            foreach (TableColumn column in table.Columns)
            {
                if (firstIteration)
                {
                    firstIteration = false;
                }
                else
                {
                    sb.Append(",\n");
                }

                sb.Append(GetCreateColumnScript(column));
            }

            sb.Append("\n");

            var createTempTableScript = $"CREATE TABLE {BuildTableNameWithDatabase(table.Database, table.Name)} \n( {sb} )\n";

            return [createTempTableScript];
        }

        protected override string GetCreateColumnScript(TableColumn column)
        {
            StringBuilder sb = new StringBuilder();

            // Any type string whose upper-case form contains FLOAT, such as float or FLOAT32, is
            // replaced by FLOAT64; other types are used as returned.
            string colTypeStr = GetColumnTypeString(column).ToUpper().Contains(@"FLOAT") ? @"FLOAT64" : GetColumnTypeString(column);

            sb.Append(string.Format("\t{0} {1}",
                BuildColumnName(column.Name),
                colTypeStr));

            // Only system-generated Integer columns get IDENTITY, and for them NOT NULL is never
            // written. Every other column gets NOT NULL when AllowsNull is false.
            if (column.IsSystemGenerated && (column.DataType == DataType.Integer))
            {
                sb.Append(" IDENTITY ");
            }
            else
            {
                sb.Append(!column.AllowsNull ? " NOT NULL" : "");
            }

            // The default clause comes after the nullability text and is added only when a
            // non-empty database default is set.
            if (!string.IsNullOrEmpty(column.DBDefaultValue))
            {
                sb.Append(GetDefaultScript(column.DBDefaultValue, column.DataType));
            }

            return sb.ToString();

        }

        /// <summary>
        /// Like the DROP script below, this qualifies the name only when tableInfo.Database is set;
        /// otherwise the bare name is used.
        /// </summary>
        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return "TRUNCATE TABLE " + BuildTableNameWithDatabase(tableInfo.Database, tableInfo.Name) + "\n";
        }

        public override string GetDropTableScript(TableInfo tableInfo)
        {
            return "DROP TABLE " + BuildTableNameWithDatabase(tableInfo.Database, tableInfo.Name) + "\n";
        }

        public override string BuildTableName(TableInfo info, DatabaseInfo dbInfo) => $"`{dbInfo.Database}.{info.Name}`";

        /// <summary>
        /// Leaves out system-generated columns, and Timestamp columns when AutoAssignsTimestamp is
        /// set. Column names and values use the same leading-comma "\n," separator so the two lists
        /// stay aligned.
        /// </summary>
        public override string GetInsertScript(Table table, DatabaseInfo dbInfo, object[] dataValues = null)
        {
            var sb = new StringBuilder();
            sb.Append("INSERT INTO ");

            sb.Append(BuildTableNameWithDatabase(dbInfo.Database, table.Name));

            sb.Append("(\n");

            var sbValues = new StringBuilder();
            sbValues.Append("VALUES (");

            bool firstIteration = true;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                var column = table.Columns[i];
                if (column.IsSystemGenerated)
                    continue;

                if (AutoAssignsTimestamp && column.CoreDbType == CoreDbType.Timestamp)
                    continue;

                if (firstIteration)
                {
                    firstIteration = false;
                }
                else
                {
                    sb.Append("\n,");
                    sbValues.Append("\n,");
                }

                sb.Append(BuildColumnName(column.Name));
                
                // Without data this writes a placeholder such as <id INT64>. With data it reads
                // dataValues[i] by position in table.Columns, including skipped columns, so the
                // array must match table.Columns, not the emitted list. A null database string
                // becomes an empty value.
                sbValues.Append(dataValues == null ? $"<{column.Name} {GetColumnTypeString(column)}>"
                    : Core.Common.GetDatabaseString(dataValues[i]) ?? "");
            }

            sb.Append(")\n");
            sbValues.Append(")\n");

            // The VALUES list is appended after the closed column list to form a single statement.
            sb.Append(sbValues);

            return sb.ToString();
        }

        /// <summary>
        /// Reads the "COLUMNS" schema collection using the base restrictions for this table. For
        /// each row it builds a column and then sets Description and HasCollections from the
        /// BigQuery-specific DESCRIPTION and REPEATED fields.
        /// </summary>
        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                var restrictions = GetColumnListRestrictions(connection, dbInfo, new TableInfo(table.Name, table.Schema));
                var results = GetSchema(connection, "COLUMNS", restrictions);

                foreach (DataRow row in results.Rows)
                {
                    var column = CreateColumnFromSchemaRow(row, table, dbInfo, connection);
                    // A DBNull description becomes an empty string through ToString.
                    column.Description = row["DESCRIPTION"]?.ToString();
                    // A REPEATED value that cannot be converted, such as DBNull, throws; the catch
                    // below wraps that with the table name.
                    column.HasCollections = Convert.ToBoolean(row["REPEATED"]);

                    table.Columns.Add(column);
                }
            }
            catch (Exception ex)
            {

                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.FullName, ex.Message), ex);

            }

            // This check sits outside the try, so a missing table or one without columns gets its
            // own message instead of being wrapped as a read error.
            if (table.Columns.Count == 0)
                throw new DbProviderException(string.Format(Localizable.Messages.TableP0DoesNotExistInP1OrItHasNoColumns.Text, table.FullName, dbInfo.GetDetail()));

        }

        /// <summary>
        /// The base comparison must pass first. When either side has no WebAuthentication, that
        /// base result decides. Otherwise both must use the same authentication method.
        /// </summary>
        public override bool AreDbInfoEqual(DatabaseInfo dbInfo1, DatabaseInfo dbInfo2)
        {
            if (!base.AreDbInfoEqual(dbInfo1, dbInfo2))
                return false;

            if (dbInfo1.WebAuthentication is not null && dbInfo2.WebAuthentication is not null)
            {
                if (dbInfo1.WebAuthentication.AuthenticationMethod != dbInfo2.WebAuthentication.AuthenticationMethod)
                    return false;

                switch (dbInfo1.WebAuthentication.AuthenticationMethod)
                {
                    // For refresh-token authentication only project id and file path are compared,
                    // so differing tokens still count as equal.
                    case AuthenticationMethod.OAuthRefreshToken:
                        if (dbInfo1.WebAuthentication.ProjectId != dbInfo2.WebAuthentication.ProjectId)
                        {
                            return false;
                        }
                        if (dbInfo1.WebAuthentication.FilePath != dbInfo2.WebAuthentication.FilePath)
                        {
                            return false;
                        }

                        break;

                    case AuthenticationMethod.OAuth:
                    // OAuth and JsonWebToken compare every credential field plus ServiceJson with
                    // ordinal string equality. Other methods are equal once the methods match.
                    case AuthenticationMethod.JsonWebToken:
                        if (dbInfo1.WebAuthentication.ProjectId != dbInfo2.WebAuthentication.ProjectId ||
                            dbInfo1.WebAuthentication.AccessToken != dbInfo2.WebAuthentication.AccessToken ||
                            dbInfo1.WebAuthentication.RefreshToken != dbInfo2.WebAuthentication.RefreshToken ||
                            dbInfo1.WebAuthentication.FilePath != dbInfo2.WebAuthentication.FilePath ||
                            dbInfo1.WebAuthentication.ConsumerKey.Value != dbInfo2.WebAuthentication.ConsumerKey.Value ||
                            dbInfo1.WebAuthentication.ConsumerSecret.Value != dbInfo2.WebAuthentication.ConsumerSecret.Value ||
                            dbInfo1.WebAuthentication.TokenUrl != dbInfo2.WebAuthentication.TokenUrl ||
                            dbInfo1.ServiceJson != dbInfo2.ServiceJson)
                            return false;

                        break;
                }
            }
            return true;
        }
    }
}
