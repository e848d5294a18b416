using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.DatabaseEvents;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql;
using Newtonsoft.Json;
using Index = Selmerel.Core.Index;
using Table = Selmerel.Core.Table;
using Common = Selmerel.Core.Common;

namespace Selmerel.Database
{
    /// <summary>
    /// Class for basic database access and SQL Code generation.
    /// </summary>
    public abstract class DbProviderBase : Selmerel.Core.IDbProvider, Selmerel.Core.IDbDriverSetting
    {
        private static readonly CoreDbType[] LongTypes =
        {
            CoreDbType.Blob, CoreDbType.VarBinaryMax, CoreDbType.LongBlob, CoreDbType.LongText,
            CoreDbType.Text, CoreDbType.NChar, CoreDbType.NText, CoreDbType.NVarChar,
            CoreDbType.NVarcharMax, CoreDbType.VarCharMax, CoreDbType.Binary
        };

        private static readonly CoreDbType[] BlobTypes =
        {
            CoreDbType.Blob, CoreDbType.VarBinaryMax, CoreDbType.LongBlob, CoreDbType.LongText
        };

        /// <summary>
        /// Double quote delimiter (") used in method implementations in this class and in derived classes.
        /// It is a constant so it can be used in attributes.
        /// </summary>
        protected const char Dq = '"';

        /// <summary>
        /// Single quote delimiter (') used in method implementations in this class and in derived classes.
        /// It is a constant so it can be used in attributes.
        /// </summary>
        protected const char Sq = '\'';


        protected const int Limit = 5000;

        private const string BEGIN_TRANSACTION = "\nBEGIN TRANSACTION\n";

        private const string COMMIT_TRANSACTION = "\nCOMMIT TRANSACTION\n";

        private const string ROLLBACK_TRANSACTION = "\nROLLBACK TRANSACTION\n";

        /// <summary>
        /// Size of the chunks used when reading images.
        /// </summary>
        private const int BufferSize = 65536;

        /// <summary>
        /// Driver used for database access.
        /// </summary>
        private IDbProviderDriver _driver;

        private IDatabaseTypePrcessor _dbTypeProcessor;


        /// <summary>
        /// Temporary schema name used for creating intermediate objects.
        /// </summary>
        protected string _TempSchemaName = string.Empty;


        /// <summary>
        /// Constructor to initialize thae class when a parameter of type IDbProviderDriver is provided.
        /// </summary>
        /// <param name="driver"></param>
        protected DbProviderBase(IDbProviderDriver driver)
        {
            SetDriver(driver);
        }


        protected virtual IDbProviderDriver Driver
        {
            get
            {
                // A null driver means the provider's client library is not available. Every access
                // through Driver fails with that message.
                if (_driver == null)
                    throw new DbProviderException(
                        string.Format(Messages.DatabaseProviderP0IsNotInstalledOnThisMachine.Text, ProviderType));
                return _driver;
            }
        }

        /// <summary>
        /// Gets the value indicating whether DateTime objects are handled as Timestamps or not.
        /// </summary>
        public virtual bool HandleDateTimeAsTimeStamp => false;

        /// <summary>
        /// Gets the active connection object singleton.
        /// </summary>
        public static ActiveConnections ActiveConnections { get; } = new ActiveConnections();

        /// <summary>
        /// Gets or sets whether the provider works on a local copy of the database file.
        /// </summary>
        public bool UseDatabaseCopy { get; set; }

        /// <summary>
        /// Gets whether the provider uses the Rebex components.
        /// </summary>
        public virtual bool HasRebex => false;

        /// <summary>
        /// Connection properties that can be supplied as parameters. Providers add their own.
        /// </summary>
        public virtual ConnectInfoPropertyTypes[] ParameterableProperties =>
            new[] { ConnectInfoPropertyTypes.Server, ConnectInfoPropertyTypes.Port };

        /// <summary>
        /// Type of Driver used for this database connectivity.
        /// </summary>
        protected DataProviderType _ProviderType;

        /// <summary>
        /// Gets or sets value indicating whether the database supports boolean data type.
        /// </summary>
        public bool BooleanIsInteger { get; protected set; }

        /// <summary>
        /// Whether this database supports upsert queries.
        /// </summary>
        public bool SupportsUpsert { get; protected set; }

        public bool SupportsUpdateWithTempTable { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports the path to be defined for logging 
        /// </summary>
        public bool SupportsLogFilePath { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports the predefined values treatment
        /// </summary>
        public bool SupportsPredefinedValues { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports the Column Store Indexes
        /// </summary>
        public bool SupportsColumnStoreIndexes { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports lock while selecting records
        /// </summary>
        public bool UsesSelectForUpdate { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports queries that are hierarchical.
        /// </summary>
        public bool SupportsHierarchicalQuery { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the database supports version history.
        /// </summary>
        public bool SupportsHierarchy { get; protected set; }

        public bool SupportsRepository { get; protected set; }

        public bool SupportsSequence { get; protected set; }

        public bool IsPreview { get; protected set; } = false;

        public bool IsNotReleased { get; protected set; } = false;

        /// <summary>
        /// Returns true if query hints (optimizer hints in Oracle) are supported by a provider.
        /// </summary>
        public virtual bool SupportsHints => false;

        /// <summary>
        /// Maximum length of table names.
        /// </summary>
        public abstract int MaxTableNameLength { get; }

        /// <summary>
        /// Maximum length of column names.
        /// </summary>
        public abstract int MaxColumnNameLength { get; }

        /// <summary>
        /// Gets the default port number for the database provider
        /// </summary>
        public abstract int DefaultPort { get; }

        /// <summary>
        /// Gets the current value of the system generated key.
        /// </summary>
        public abstract long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null);

        protected virtual IDatabaseTypePrcessor CreateDataTypeProcessor(IEnumerable<DbProviderDataType> types) =>
            new DbDataTypeProcessor(types);

        /// <summary>
        /// Sets the data types for the database provider
        /// </summary>
        /// <param name="dataTypes"></param>
        public void SetDataTypes(IEnumerable<DbProviderDataType> dataTypes)
        {
        }

        /// <summary>
        /// Get enabled indexes for a table so they can be re-enabled after table load is complete.
        /// </summary>
        public virtual bool SupportsEnableDisableIndexes => false;

        /// <summary>
        /// Returns the aggregate function for the database provider
        /// </summary>
        /// <param name="function"></param>
        /// <returns></returns>
        public string GetAggregateFunction(AggregateMapFunctionType function)
        {
            return PushdownInfo.GetAggregateFunction(function);
        }

        public OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection)
        {
            return Driver.GetDriverAttributes(dbInfo, connection);
        }

        /// <summary>
        /// Returns the function map for the database provider
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public FunctionMap GetFunctionMap(string functionName, Type[] parameters)
        {
            return PushdownInfo.GetFunctionMap(functionName, parameters);
        }

        /// <summary>
        /// Inserts a given sequence of objects in bulk into a database table
        /// </summary>
        /// <param name="records">Records to insert</param>
        /// <param name="options">Bulk insert options</param>
        /// <param name="connection">Existing database connection</param>
        /// <returns>An array of RowStatus. Each row status contains the record number and status.</returns>
        public virtual RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records, BulkInsertOptions options,
            IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the script that begins a transaction.
        /// </summary>
        public virtual string ScriptBeginTransaction()
        {
            return BEGIN_TRANSACTION;
        }

        /// <summary>
        /// Returns the script that commits a transaction.
        /// </summary>
        public virtual string ScriptCommitTransaction()
        {
            return COMMIT_TRANSACTION;
        }

        /// <summary>
        /// Returns the script that rolls back a transaction.
        /// </summary>
        public virtual string ScriptRollbackTransaction()
        {
            return ROLLBACK_TRANSACTION;
        }

        /// <summary>
        /// Returns the script that sets the transaction isolation level.
        /// </summary>
        /// <param name="level">Isolation level to set.</param>
        public virtual string SetTransactionIsolationLevel(IsolationLevel level)
        {
            string levelName = level.ToString();
            switch (level)
            {
                // Unspecified gives BEGIN TRANSACTION instead of an isolation statement.
                // Serializable and other levels use their enum names without changes.
                case IsolationLevel.Unspecified:
                    return BEGIN_TRANSACTION;
                case IsolationLevel.ReadUncommitted:
                    levelName = "Read Uncommitted";
                    break;
                case IsolationLevel.ReadCommitted:
                    levelName = "Read Committed";
                    break;
                case IsolationLevel.RepeatableRead:
                    levelName = "Repeatable Read";
                    break;
            }

            return "\nSET TRANSACTION ISOLATION LEVEL " + levelName + "\n";
        }

        public virtual string GetBeginTransaction()
        {
            return BEGIN_TRANSACTION;
        }

        public virtual string GetEndTransaction()
        {
            return "\n\nCOMMIT TRANSACTION\n\n";
        }

        /// <summary>
        /// Gets the dbInfo for pushdown info from the provider.
        /// </summary>
        public DbProviderPushdownInfo PushdownInfo { get; protected set; } = DbProviderPushdownInfo.Null;

        /// <summary>
        /// Gets the value indicating whether the database supports include columns in indexes.
        /// </summary>
        public bool SupportsIndexIncludeColumns { get; protected set; } = true;

        /// <summary>
        /// Gets the value indicating whether the database supports naming for primary constraint.
        /// </summary>
        public bool SupportsCustomPrimaryConstraintNames { get; protected set; } = true;

        /// <summary>
        /// Gets the value indicating whether the database supports destination objects (Output Tables).
        /// </summary>
        public bool SupportsDestination { get; protected set; } = true;

        /// <summary>
        /// Gets the value indicating whether the database supports primary keys.
        /// </summary>
        public bool SupportsPrimaryKeys { get; protected set; } = true;

        /// <summary>
        /// Gets the value indicating whether the database supports non-query statements.
        /// </summary>
        public bool SupportsNonQuery { get; protected set; } = true;

        /// <summary>
        /// Gets or sets the value indicating whether the database supports truncate table process (i.e. completely remove all rows from the table)
        /// </summary>
        public bool SupportsTruncate { get; set; } = true;

        /// <summary>
        /// Gets or sets the value indicating whether the database supports indexes.
        /// </summary>
        public bool SupportsIndexes { get; protected set; } = true;

        /// <summary>
        /// Gets or sets the value indicating whether the database supports DML (INSERT, UPDATE, DELETE)
        /// </summary>
        public bool SupportsDml { get; protected set; } = true;

        /// <summary>
        /// Indicates whether the provider supports table name change.
        /// </summary>
        public bool SupportsTableRename { get; protected set; } = true;

        /// <summary>
        /// Statement command terminator.
        /// </summary>
        public string CommandTerminator { get; protected set; } = ";";

        /// <summary>
        /// Tells if connecting to this database requires a valid database name.
        /// </summary>
        public bool NeedsDatabaseForConnection { get; protected set; } = true;


        /// <summary>
        /// Gets the flag indicating whether the database objects (table names, column names and so forth) can contain spaces.
        /// </summary>
        public bool AllowsSpacesInNames { get; protected set; } = true;


        /// <summary>
        /// Gets the flag indicating whether the database objects (table names, column names and so forth) are case sensitive.
        /// </summary>
        public bool AllowsCaseSensitiveFieldNames { get; protected set; } = true;


        /// <summary>
        /// Indicates whether the Provider supports DDL
        /// </summary>
        public bool SupportsDdl { get; protected set; } = true;


        /// <summary>
        /// Indicates whether the Provider supports multiple(CLOB,BLOB) long Fields
        /// </summary>
        public bool SupportMultipleLongTypes { get; protected set; } = true;

        /// <summary>
        /// Indicates whether the Provider supports parameterized query/batch query
        /// </summary>
        public bool SupportsParameterizedQuery { get; protected set; } = true;

        /// <summary>
        /// Indicates whether the Provider supports Array insert operation
        /// </summary>
        public bool SupportsArrayInsertBatchSize { get; protected set; } = true;

        /// <summary>
        /// Indicates whether the Provider supports transactions
        /// </summary>
        public bool SupportsTransactions { get; protected set; } = true;


        /// <summary>
        /// Indicates whether the Provider can rollback DDL transactions
        /// E.g. CREATE, DROP
        /// </summary>
        public bool SupportsDDLTransactions { get; protected set; } = true;

        /// <summary>
        /// Returns wheter the database automatically updates the DateTime/Timestamp field at each write.
        /// </summary>
        public bool AutoAssignsTimestamp { get; protected set; } = true;

        /// <summary>
        /// Gets or sets whether the provider should ignore default values.
        /// </summary>
        public virtual bool IgnoreDefault { get; set; } = true;

        /// <summary>
        /// Gets the database type processor for this database provider.
        /// </summary>
        public IDatabaseTypePrcessor DbTypeProcessor
        {
            get
            {
                // The type processor is created on first use and then kept. It needs a driver, so
                // a provider without one throws here.
                if (_dbTypeProcessor == null)
                {
                    _dbTypeProcessor = CreateDataTypeProcessor(Driver.DataTypePrcessor.GetProviderDataTypes());

                    // The processor is linked back to this provider so it can use the provider's
                    // settings.
                    _dbTypeProcessor.Provider = this;
                }

                return _dbTypeProcessor;
            }
        }

        public virtual string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info,
            TableInfo tableInfo)
        {
            var restrictions = new string[3];

            if (info != null)
                restrictions[0] = info.Database;

            restrictions[1] = tableInfo.Schema;
            restrictions[2] = tableInfo.Name;
            return restrictions;
        }

        private void SetDriver(IDbProviderDriver driver)
        {
            _driver = driver;
            // The driver is linked back to this provider so it can use the provider's settings.
            if (_driver != null) _driver.Provider = this;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Generates the name of an index in create scripts
        /// </summary>
        /// <param name="index">Index to generate name for.</param>
        /// <returns>The generated index name.</returns>
        /// <remarks>
        /// Generated name: Index names are prefixed with PK_
        /// or UC_ if it is a primary key or unique index respectively.
        /// </remarks>
        private string GenerateIndexName(Index index)
        {
            var prefix = string.Empty;
            if (index.IsPrimaryKeyConstraint)
                prefix = "PK_";
            else if (index.IsUniqueConstraint)
                prefix = "UC_";
            var maxName = prefix + index.TableName;
            if (maxName.Length > MaxTableNameLength)
                maxName = maxName.Substring(0, MaxTableNameLength);
            return maxName;
        }

        /// <summary>
        /// Returns the script for the sequence object which is used to generate the SystemGenerated Key.
        /// </summary>
        protected virtual string GetSequenceObjectScript(Table table)
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds the column name
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="caseSensative">A flag indicating whether the column name is case sensative or not</param>
        protected virtual string BuildColumnName(string columnName, bool caseSensative)
        {
            return "[" + columnName + "]";
        }

        /// <summary>
        /// Returns the full (schema-qualified) name of a given table.
        /// </summary>
        /// <param name="table">Table to return the full name for.</param>
        /// <returns>The full name of the table.</returns>
        protected string FullTableName(Table table)
        {
            if (string.IsNullOrEmpty(table.Schema))
                return "[" + table.Name + "]";

            return $"[{table.Schema}].[{table.Name}]";
        }

        /// <summary>
        /// Returns whether passed DB info contains identical connections or not.
        /// </summary>
        public static bool IsIdenticalConnections(DatabaseInfo conn1, DatabaseInfo conn2)
        {
            // Two null infos count as identical, and exactly one null does not. Server and
            // database names are compared without regard to case. User and port are not compared.
            if (conn1 == null && conn2 != null)
                return false;
            if (conn1 != null && conn2 == null)
                return false;
            if (conn1 == null)
                return true;

            if (conn1.GetProvider().ProviderType != conn2.GetProvider().ProviderType)
                return false;
            if (string.Compare(conn1.Server, conn2.Server, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) !=
                0)
                return false;
            if (string.Compare(conn1.Database, conn2.Database,
                JaldaLinContext.Comparers.CaseInsensitiveStringComparison) != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Executes a given sql statement and retrieves the output in a DataTable.
        /// </summary>
        /// <param name="connection">Db connection to use.</param>
        /// <param name="sql">SQL statement to execute.</param>
        /// <returns>DataTable containing the query results.</returns>
        protected DataTable BuildDataTable(IDbConnection connection, string sql)
        {
            try
            {
                DataSet ds = new DataSet();

                // {0} in the SQL is replaced with the connection's database name before the query
                // runs, so literal braces in the SQL must be doubled.
                using (DbDataAdapter adapter = (DbDataAdapter)CreateDataAdapter(string.Format(sql, connection.Database), connection))
                {
                    adapter.Fill(ds);

                    // Only the first result set is returned.
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public void MarkPrimaryKeysFromIndexSchema(Table table, DataTable indexSchemaTable)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets or sets a flag indicating if the provider is a run OQL directly provider.
        /// </summary>
        public bool RunsOqlDirectly { get; protected set; }

        /// <summary>
        /// Returns a schema token of meta information enclosed in a DataTable.
        /// </summary>
        /// <param name="dbInfo">Token with the database to retrieve schema from.</param>
        /// <returns>DataTable with meta information.</returns>
        public virtual DataTable GetSchema(DatabaseInfo dbInfo)
        {
            using var connection = CreateAndOpenConnection(dbInfo);
            return GetSchema(connection);
        }


        /// <summary>
        /// Returns a schema token of meta information enclosed in a DataTable.
        /// </summary>
        /// <param name="connection">Connection to access  database to retrieve schema from.</param>
        /// <returns>DataTable with meta information.</returns>
        protected virtual DataTable GetSchema(IDbConnection connection)
        {
            try
            {
                return ((DbConnection)connection).GetSchema();
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }


        /// <summary>
        /// Returns a schema token of meta information enclosed in a DataTable for the given collection inside database passed in token.
        /// </summary>
        /// <param name="dbInfo">The database to obtain the schema information from. Database must be open.</param>
        /// <param name="schemaName">Name of the schema collection of interest in given database.</param>
        /// <returns>A DataTable of schema information.</returns>
        public virtual DataTable GetSchema(DatabaseInfo dbInfo, string schemaName)
        {
            using var connection = CreateAndOpenConnection(dbInfo);
            return GetSchema(connection, schemaName);
        }

        /// <summary>
        /// Returns a schema token of meta information enclosed in a DataTable for the given collection inside database passed in token.
        /// </summary>
        /// <param name="connection">Open connection that has access to the database to obtain the schema information from. Database must be open.</param>
        /// <param name="schemaName">Name of the schema collection of interest in given database.</param>
        /// <returns>A DataTable of schema information.</returns>
        protected virtual DataTable GetSchema(IDbConnection connection, string schemaName)
        {
            try
            {
                return ((DbConnection)connection).GetSchema(schemaName);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }


        /// <summary>
        /// Returns a schema of meta information enclosed a DataTable for the given collection inside database passed in token.
        /// </summary>
        /// <param name="dbInfo">The database to obtain the schema information from. Database must be open.</param>
        /// <param name="schemaName">Name of the schema collection of interest in given database.</param>
        /// <param name="restrictions">Array of string restrictions for returned collection.</param>
        /// <returns>DataTable of schema information.</returns>
        public virtual DataTable GetSchema(DatabaseInfo dbInfo, string schemaName, string[] restrictions)
        {
            using (IDbConnection connection = CreateAndOpenConnection(dbInfo))
            {
                return GetSchema(connection, schemaName, restrictions);
            }
        }

        /// <summary>
        /// Returns a schema of meta information enclosed a DataTable for the given collection inside database passed in token.
        /// </summary>
        /// <param name="connection">Open connection that has access to the database to obtain the schema information from. Database must be open.</param>
        /// <param name="schemaName">Name of the schema collection of interest in given database.</param>
        /// <param name="restrictions">Array of string restrictions for returned collection.</param>
        /// <returns>DataTable of schema information.</returns>
        protected virtual DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            try
            {
                return ((DbConnection)connection).GetSchema(schemaName, restrictions);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// (OT) Indicates whether the provider supports reading from Table-Valued (or user-defined) tables.
        /// </summary>
        public bool SupportsTableTypes { get; protected set; }


        public bool SupportsBulkInsertUsingAmzazonS3 { get; protected set; }

        /// <summary>
        /// Returns the class for database connections for this provider (SqlConnection, OleDbConnection etc...).
        /// </summary>
        [JsonIgnore]
        public Type ConnectionClass => Driver.ConnectionClass;


        /// <summary>
        /// The character or characters that indicates end of statement for this provider.
        /// </summary>
        private string StatementTerminator => ";";

        /// <summary>
        /// Gets/sets the value indicating whether the field  names should be converted to uppercase.
        /// </summary>
        public bool UseUpperCaseFieldNames { get; protected set; }

        /// <summary>
        /// Gets/sets value indicating whether the connection string should be mapped and has fields.
        /// </summary>
        public bool SupportsMappableConnectionString { get; protected set; }

        public virtual bool CanAddDbDefaultValueInSchema => true;

        /// <summary>
        /// Indicates whether a given database data type is a long data type.
        /// </summary>
        public virtual bool IsLongDataType(CoreDbType dataType)
        {
            return LongTypes.Any(type => type == dataType);
        }

        /// <summary>
        /// Indicates whether a given database data type is a BLOB data type.
        /// </summary>
        public bool IsBlobDataType(CoreDbType dataType)
        {
            return BlobTypes.Any(type => type == dataType);
        }

        /// <summary>
        /// Returns the connection string for this Database Connection.
        /// </summary>
        /// <param name="dbInfo">Database information containing server and authentication information.</param>
        /// <returns>Connection string if database information was provided; empty string if database information is null.</returns>
        public string GetConnectionString(DatabaseInfo dbInfo)
        {
            if (dbInfo != null)
            {
                return Driver.CreateConnectionString(dbInfo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds connection information from connection string
        /// </summary>
        /// <param name="dbInfo"></param>
        public void BuildDataBaseInfoWithConnectionString(DatabaseInfo dbInfo)
        {
            if (dbInfo != null)
            {
                Driver.BuildDatabaseInfoWithConnectionString(dbInfo);
            }
        }


        /// <summary>
        /// (OT) Indicates whether the Provider supports temp file based Bulk Load
        /// </summary>
        public bool SupportsTempFileBasedBulkLoad { get; set; }

        /// <summary>
        /// (OT) Indicates whether the Provider supports Forward Engineering(Create table, ALTER table etc)
        /// </summary>
        public bool SupportsForwardEngineering { get; set; }

        /// <summary>
        /// (OT) Indicates whether the Provider supports Reverse Engineering (Reading table metadata)
        /// </summary>
        public bool SupportsReverseEngineering { get; set; }

        /// <summary>
        /// (OT) Indicates whether the Provider supports profiling (Profiling over the table).
        /// </summary>
        public bool SupportsProfiling { get; set; }

        /// <summary>
        /// Returns the value indicating whether on some occasions the database requires that the empty string be passed instead of null.
        /// </summary>
        public virtual bool RequiresEmptyString => false;

        /// <summary>
        /// (OT) Returns the Type of inner Provider
        /// </summary>
        public DataProviderType ProviderType => _ProviderType;

        /// <summary>
        /// Provider to use when generating SQL code.
        /// </summary>
        public virtual DataProviderType SqlProvider => ProviderType;

        /// <summary>
        /// Gets the name of the temporary schema to use. 
        /// </summary>
        public virtual string TempSchemaName => _TempSchemaName;

        /// <summary>
        /// Gets the maximum length a table can have. Returns 0 if no column limit.
        /// </summary>
        protected virtual int ColumnLimit => 0;

        /// <summary>
        /// Get the server date from the database.
        /// </summary>
        /// <param name="dbInfo">Database server to get date from.</param>
        /// <returns>Date from the database server.</returns>
        public DateTime? GetServerDate(DatabaseInfo dbInfo)
        {
            try
            {
                var date = default(DateTime?);
                using (var connection = CreateAndOpenConnection(dbInfo))
                    date = GetServerDate(connection);
                return date;
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Get the server date from the database.
        /// </summary>
        /// <param name="connection">Connection to get the data from.</param>
        /// <returns>The server date.</returns>
        public DateTime? GetServerDate(IDbConnection connection)
        {
            try
            {
                var date = default(DateTime?);
                // Without CurrentDateSql the result is null. Otherwise the value is cast to
                // DateTime, which fails if the query returns a null.
                if (!string.IsNullOrWhiteSpace(CurrentDateSql))
                    date = (DateTime)ExecuteScalar(CurrentDateSql, connection);
                return date;
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public virtual IVectorDbProvider2 CreateVectorDbProvider(DatabaseInfo dbInfo, string tableName)
        {
            throw new NotImplementedException();
        }


        public object ApplyCommandBuilder(IDataAdapter DataAdapter)
        {
            return null;
        }

        /// <summary>
        /// Gets the next value in the system generated column sequence.
        /// </summary>
        /// <param name="connection">The connection to retrieve the current system generated value for.</param>
        /// <param name="transaction">The transaction to associate with this action.</param>
        /// <param name="sequenceObjectName">The SequenceObject to retrieve the next system generated column sequence value from.</param>
        /// <returns>The next value in the system generated column sequence.</returns>
        public virtual long? GetSystemGeneratedKeyFromSequence(IDbConnection connection, IDbTransaction transaction,
            string sequenceObjectName)
        {
            return string.IsNullOrWhiteSpace(sequenceObjectName)
                ? GetSystemGeneratedKey(connection, transaction)
                : 0;
        }

        /// <summary>
        /// Gets or Sets the name of the database.
        /// </summary>
        public string Name { get; set; }

        public bool CanRead { get; set; }

        public bool CanWrite { get; set; }

        /// <summary>
        /// Gets or Sets sql used by the applications to retrieve the current date from database.
        /// </summary>
        public string CurrentDateSql { get; set; }

        /// <summary>
        /// Gets or Sets the function that returns the current date.
        /// </summary>
        public string CurrentDateFunction { get; set; }

        public string CurrentUtcDateFunction { get; set; }

        /// <summary>
        /// Gets or Sets the function name that returns the next value  in the sequence object.
        /// </summary>
        public string SequenceNextFunction { get; set; }

        /// <summary>
        /// Gets or Sets the function name that returns the current value in the sequence object
        /// </summary>
        public string SequenceCurrentFunction { get; set; }

        /// <summary>
        /// Indicates whether the database supports sequences.
        /// </summary>
        public abstract bool SupportsSequenceObjects { get; }

        /// <summary>
        /// Indicates whether the database supports system generated keys.
        /// We check on this flag before we call getsystemgenerated key.
        /// </summary>
        public abstract bool SupportsSystemGeneratedKeys { get; }



        /// <summary>
        /// Indicates whether the database supports bulk insert.
        /// </summary>
        public bool SupportsBulkInsert { get; protected set; } = false;

        /// <summary>
        /// Indicates whether the database supports array inserts
        /// </summary>
        public bool SupportsArrayInsert { get; protected set; } = false;

        /// <summary>
        /// Indicates whether the database supports sql loader
        /// </summary>
        public bool SupportsSQlLoader { get; protected set; } = false;

        /// <summary>
        /// Indicates whether the database supports databasenames for connections
        /// </summary>
        public bool SupportsDatabaseList { get; protected set; }

        /// <summary>
        /// Indicates whether the database supports windows authentication
        /// </summary>
        public bool SupportsWinAuthentication { get; protected set; } = false;

        /// <summary>
        /// Indicates whether the database supports parallel bulk insert
        /// </summary>
        public bool SupportsParallelWrites { get; protected set; } = false;

        /// <summary>
        /// Gets/sets the value indicating whether this provider supports change tracking/task execution.
        /// </summary>
        public bool SupportsSynchronization { get; protected set; } = false;

        /// <summary>
        /// Formats the timestamp value
        /// </summary>
        /// <param name="dateTime"> Date and time value</param>
        /// <returns>It returns the formatted value</returns>
        public virtual string GetTimestampString(DateTime dateTime)
        {
            return GetDateTimeString(dateTime, null);
        }

        /// <summary>
        /// Returns the database type name for a given document column model.
        /// </summary>
        /// <param name="column">DocumentColumnModel to return the database type name for.</param>
        /// <returns>The database type name for the given document column model.</returns>
        public string GetDatabaseTypeName(IColumn column)
        {
            var dbType = DbTypeProcessor.GetDefaultDbTypeSpec(column);

            return dbType.DatabaseTypeName;
        }

        /// <summary>
        /// Returns the script used to create the given table or temporary table in the database.
        /// </summary>
        /// <param name="table"> Table or temporary table object to be created in the database.</param>
        /// <param name="isTemp">Boolean value to indicate whether the script is to be generated for temporary tables.</param>
        /// <param name="generatePrimaryKey">Indicates whether the generated script should also include the creation of a primary key.</param>
        public virtual string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var columns = new StringBuilder();
            var first = true;
            foreach (TableColumn column in table.Columns)
            {
                if (first)
                    first = false;
                else
                    columns.Append(",\n");
                columns.Append(GetCreateColumnScript(column));
            }

            columns.Append("\n");
            if (!isTemp)
            {
                var tableScript =
                    $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} \n( {columns} )\n";
                // The primary key is a separate script, which is applied after the table exists.
                if (!generatePrimaryKey)
                    return new[] { tableScript };

                var pkScript = GetCreatePrimaryKeyScript(table);
                return new[] { tableScript, pkScript };
            }
            else
            {
                // Temporary tables always use a name that starts with '#', and they never get a
                // schema or a primary key script. The name must not be empty, because its first
                // character is read.
                var tableName = table.Name[0] == '#' ? table.Name : "#" + table.Name;
                var tableScript = $"CREATE TABLE {tableName} \n( {columns} )\n";
                return new[] { tableScript };
            }
        }

        /// <summary>
        /// Gets the script to create a column. Used in table creation.
        /// </summary>
        /// <param name="column">Column to generate script for.</param>
        /// <returns>Column creation script security.</returns>
        protected virtual string GetCreateColumnScript(TableColumn column)
        {
            StringBuilder columnSql = new StringBuilder();

            columnSql.Append(string.Format("\t{0} {1}", BuildColumnName(column.Name), GetColumnTypeString(column)));

            // Identity columns are always non-null.
            if (column != null && column.IsSystemGenerated && column.DataType == DataType.Integer)
            {
                columnSql.Append(" IDENTITY ");
            }
            else
            {
                columnSql.Append(column.AllowsNull ? " NULL" : " NOT NULL");
            }


            if (!string.IsNullOrEmpty(column.DBDefaultValue))
            {
                columnSql.Append(GetDefaultScript(column.DBDefaultValue, column.DataType));
            }

            return columnSql.ToString();
        }

        /// <summary>
        /// Return a list of DateTime and day keywords. Will be used in Parser for data Conversion on data expressions while loading query.
        /// </summary>
        protected virtual List<string> DateTimeExprKeywords()
        {
            return new List<string>();
        }

        public SqlCommandWithDescription[] GetEnableIndexesScript(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            if (!SupportsEnableDisableIndexes) return Array.Empty<SqlCommandWithDescription>();

            return GetChangeIndexesStateScript(dbInfo, tableInfo, true);
        }

        private SqlCommandWithDescription[] GetChangeIndexesStateScript(DatabaseInfo dbInfo, TableInfo tableInfo, bool isEnabled)
        {
            List<SqlCommandWithDescription> commands = new List<SqlCommandWithDescription>();
            foreach (Index index in GetIndexes(tableInfo, dbInfo))
            {
                string indexScript = GetChangeIndexStateScript(index, tableInfo, isEnabled);
                string description = $"{(isEnabled ? "Enable" : "Disable")} index {index.Name} on table {tableInfo.FullName}";
                // Providers that return no script for an index leave that index out, so no command
                // without text is added.
                if (!string.IsNullOrWhiteSpace(indexScript))
                {
                    commands.Add(new SqlCommandWithDescription { CommandText = indexScript, Description = description });
                }
            }

            return commands.ToArray();
        }

        protected virtual string GetChangeIndexStateScript(Index index, TableInfo tableInfo, bool isEnabled)
        {
            return null;
        }
        public SqlCommandWithDescription[] GetDisableIndexesScript(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            if (!SupportsEnableDisableIndexes) return Array.Empty<SqlCommandWithDescription>();

            return GetChangeIndexesStateScript(dbInfo, tableInfo, false);
        }

        public virtual string GetTruncateTableScript(TableInfo tableInfo)
        {
            return "TRUNCATE TABLE " + BuildTableName(tableInfo) + "\n";
        }

        public virtual string GetUtcNowMinusIntervalScript(int seconds)
        {
            return string.Empty;
        }
        public virtual string BuildGetNextReadyToStartQuery(int batchSize = 1, string schema = null)
        {
            return string.Empty;
        }

        public virtual string GetPurgeQuery()
        {
            return string.Empty;
        }

        public virtual string GetDropViewScript(TableInfo tableInfo)
        {
            return "DROP VIEW " + BuildTableName(tableInfo) + "\n";
        }

        public virtual string GetDropTableScript(TableInfo tableInfo)
        {
            return "DROP TABLE " + BuildTableName(tableInfo) + "\n";
        }

        public virtual string GetCreateSchemaScript(string schemaName)
        {
            return string.Empty;
        }

        public virtual string GetEnableIdentityGenerationScript(TableInfo tableInfo)
        {
            return string.Empty;
        }

        public virtual string GetCreateDatabaseScript(string databaseName, DatabaseInfo databaseInfo)
        {
            return "CREATE DATABASE " + databaseName;
        }

        public virtual string GetDisableIdentityGenerationScript(TableInfo tableInfo)
        {
            return string.Empty;
        }


        /// <summary>
        /// This method creates the SQL query to get the current identity value of a column marked as identity in the db.
        /// </summary>
        /// <param name="tableInfo"> the table containing the column marked as identity</param>
        /// <returns></returns>
        public virtual string GetCurrentIdentityValueScript(TableInfo tableInfo)
        {
            return string.Empty;
        }

        /// <summary>
        /// This method creates the SQL query to change the current identity value of a column marked as identity in the db.
        /// </summary>
        /// <param name="tableInfo"> the table containing the column marked as identity</param>
        /// <param name="value"> The new value to be used as the next identity value of this column</param>
        /// <returns></returns>
        public virtual string GetChangeCurrentIdentityValueScript(TableInfo tableInfo, long value)
        {
            return string.Empty;
        }

        /// <summary>
        /// this method returns the query limit for the top sql statement
        /// </summary>
        /// <returns></returns>
        public virtual string GetTopLimit()
        {
            return string.Empty;
        }

        /// <summary>
        /// this method returns the query limit for the Limit sql statement
        /// </summary>
        /// <returns></returns>
        public virtual string LimitRecords()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the fields in the format that is needed for Select statement ie. fieldname1, fieldname2, fieldname3
        /// </summary>
        /// <returns>Comma Seperated Field list</returns>
        public virtual string GetSelectScript(Table table, DatabaseInfo dbInfo, bool isviewingData = false)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");

            // If select query to view the table data, add 'TOP # OF ROWS TO BE RETURUNED' to SELECT clause
            if (isviewingData)
            {
                string topLimit = GetTopLimit();
                if(!string.IsNullOrEmpty(topLimit))
                    sb.Append($"{topLimit} ");
            }

            // Construct column clause
            for (int index = 0; index < table.Columns.Count; index++)
            {
                TableColumn column = table.Columns[index];
                if (index > 0)
                    sb.Append(",\n");

                sb.Append(BuildFullColumnName(dbInfo, table.Schema, table.Name, column.Name));
            }

            sb.Append("\n");
            sb.Append("FROM ");
            sb.Append(BuildTableName(table));
            sb.Append("\n");

            // Append the provider's row limit clause when viewing data
            if (isviewingData)
            {
                string limitRecords = LimitRecords();
                if(!string.IsNullOrEmpty(limitRecords))
                    sb.Append($"{limitRecords} ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Script for the INSERT statement for a given table.
        /// </summary>
        /// <param name="table">To table to create statement for.</param>
        /// <param name="dbInfo"></param>
        /// <param name="dataValues"></param>
        public virtual string GetInsertScript(Table table, DatabaseInfo dbInfo, object[] dataValues = null)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("INSERT INTO ");
            sql.Append(BuildTableName(
                new TableInfo(table.Name, table.Schema),
                dbInfo));
            sql.Append("(\n");

            StringBuilder vals = new StringBuilder();
            vals.Append("VALUES (");

            bool first = true;
            for (int index = 0; index < table.Columns.Count; index++)
            {
                TableColumn column = table.Columns[index];
                if (!column.IsSystemGenerated)
                {
                    // Timestamp columns are left out when the database fills them itself.
                    // System-generated columns are always left out.
                    if (AutoAssignsTimestamp && column.CoreDbType == CoreDbType.Timestamp)
                    {
                        continue;
                    }

                    if (first)
                        first = false;
                    else
                    {
                        sql.Append("\n,");
                        vals.Append("\n,");
                    }

                    sql.Append(BuildColumnName(column.Name));
                    // Values are taken by column index, so dataValues must cover all columns,
                    // including skipped ones. A null value becomes an empty value.
                    vals.Append(dataValues == null
                        ? $"<{column.Name} {GetColumnTypeString(column)}>"
                        : GetDatabaseString(dataValues[index]) ?? "");
                }
            }

            sql.Append(")\n");
            vals.Append(")\n");

            sql.Append(vals);

            return sql.ToString();
        }

        /// <summary>
        /// Creates a skeletal delete statement for a table
        /// </summary>
        /// <param name="table">Table to create statement for.</param>
        public virtual string GetDeleteScript(Table table, DatabaseInfo dbInfo)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("DELETE FROM ");
            sql.Append(BuildTableName(
                new TableInfo(table.Name, table.Schema, table.Database),
                dbInfo));
            sql.Append("\nWHERE <Search Condition>\n");

            return sql.ToString();
        }

        /// <summary>
        /// Build an UPDATE statement that can be used to make changes.
        /// </summary>
        /// <param name="table">To table to create statement for.</param>
        public virtual string GetUpdateScript(Table table, DatabaseInfo dbInfo)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE ");
            sql.Append(BuildTableName(
                new TableInfo(table.Name, table.Schema),
                dbInfo));

            sql.Append("SET ");
            var first = true;
            for (int index = 0; index < table.Columns.Count; index++)
            {
                TableColumn column = table.Columns[index];
                // Timestamp columns are never set by hand in the update template.
                if (column.CoreDbType != CoreDbType.Timestamp)
                {
                    if (first)
                        first = false;
                    else
                        sql.Append("\n,");
                    sql.Append(
                        BuildFullColumnName(dbInfo, table.Schema, table.Name, column.Name));
                    sql.Append($" = <{GetColumnTypeString(column)}>");
                }
            }

            sql.Append(")\n");

            sql.Append("WHERE ");
            // With a primary key, the WHERE clause matches every key column. Otherwise a
            // placeholder is written.
            if (table.PrimaryKeyCount > 0)
            {
                for (int index = 0; index < table.PrimaryKeyColumns.Length; index++)
                {
                    TableColumn col = table.PrimaryKeyColumns[index];
                    if (index > 0)
                    {
                        sql.Append("\nAND ");
                    }

                    sql.Append($"{BuildColumnName(col.Name)} = <{GetColumnTypeString(col)}> ");
                }
            }
            else
            {
                sql.Append("<Search Conditions...>");
            }

            sql.Append("\n");
            return sql.ToString();
        }


        /// <summary>
        /// Produces SQL statements that insert records from a table into another.
        /// </summary>
        /// <param name="dbInfo">Database information of the server to retrieve data from. Used to create connection for the operation.</param>
        /// <param name="table">Table to read records from.</param>
        /// <param name="whereClause">Whether clause for conditional selection of records from the query.</param>
        /// <param name="recordCount">Maximum number of records to create insert statements for.</param>
        public string GetRecordInsertScript(DatabaseInfo dbInfo, Table table, string whereClause, int recordCount)
        {
            try
            {
                using (var connection = CreateAndOpenConnection(dbInfo))
                    return GetRecordInsertScript(connection, table, whereClause, recordCount);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Produces SQL statements that insert records from a table into another.
        /// </summary>
        /// <param name="connection">Connection to retrieve data from database out of.</param>
        /// <param name="table">Table to read records from.</param>
        /// <param name="whereClause">Whether clause for conditional selection of records from the query.</param>
        /// <param name="recordCount">Maximum number of records to create insert statements for.</param>
        public virtual string GetRecordInsertScript(IDbConnection connection, Table table, string whereClause,
            int recordCount)
        {
            string script = "SELECT ";

            // i % 4 != 0 puts a line break before every column except each fourth one, starting
            // with the first.
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                if (i != 0)
                    script += ",";
                if (i % 4 != 0)
                    script += "\n";
                script += BuildColumnName(table.Columns[i].Name);
            }


            script += "\nFROM " + BuildTableName(table.Schema, table.Name);

            if (!string.IsNullOrEmpty(whereClause))
                script += "\n" + whereClause + "\n";

            using (IDbCommand command = CreateCommand(script, connection))
            {
                string insertScript = string.Empty;
                bool containsIdentityColumn = table.ContainsIdentityColumn;

                // The generated script is wrapped in the provider's transaction text. When the
                // table has an identity column, the identity script goes inside that transaction,
                // so explicit key values can be inserted. The disable script is added before the
                // commit.
                insertScript += ScriptBeginTransaction();

                if (containsIdentityColumn)
                    insertScript += GetEnableIdentityGenerationScript(table);

                using (IDataReader reader = ExecuteReader(command))
                {
                    var i = 0;
                    while (reader.Read())
                    {
                        if ((recordCount != 0))
                        {
                            // A recordCount of 0 means no limit. Otherwise i counts rows that are
                            // already emitted, so exactly recordCount INSERT statements are
                            // written.
                            if (i++ >= recordCount)
                                break;
                        }

                        string values = string.Empty;

                        insertScript += "INSERT INTO " + BuildTableName(table.Schema, table.Name) + " (";

                        for (int col = 0; col < table.Columns.Count; col++)
                        {
                            if (col != 0)
                            {
                                insertScript += ",";
                                values += ",";
                            }

                            // The column list and the values list break after the same columns, so
                            // both lists line up column by column.
                            if (col % 4 == 0)
                            {
                                insertScript += "\n\t";
                                values += "\n\t";
                            }

                            insertScript += BuildColumnName(table.Columns[col].Name);

                            // Each value is converted to the column's declared system type before
                            // it is formatted, so the literal matches the column and not the type
                            // the reader returned.
                            if (reader[col] is DBNull)
                                values += "null";
                            else
                                values += GetDatabaseString(
                                    Convert.ChangeType(reader[col], table.Columns[col].Type));
                        }

                        insertScript += ")\nVALUES (";
                        insertScript += values;
                        insertScript += "\n);\n\n";
                    }
                }

                if (containsIdentityColumn)
                    insertScript += GetDisableIdentityGenerationScript(table);
                insertScript += ScriptCommitTransaction();
                return insertScript;
            }
        }


        /// <summary>
        /// Returns the script necessary to create the specified foreign key in the database.
        /// </summary>
        /// <param name="key">Foreign key object.</param>
        public virtual string GetCreateForeignKeyScript(ForeignKey key)
        {
            string script = string.Empty;

            script +=
                $"ALTER TABLE {BuildTableName(key.Table.Schema, key.Table.Name)} ADD CONSTRAINT {BuildForeignKeyName(key)} FOREIGN KEY (";
            for (int i = 0; i < key.Columns.Count; i++)
            {
                if (i != 0)
                    script += ", ";

                script += BuildColumnName(key.Columns[i].ForeignColumn);
            }

            script += ")\n";

            script += "REFERENCES " + BuildTableName(key.ReferencedTable.Schema, key.ReferencedTable.Name) + " (";
            for (int i = 0; i < key.Columns.Count; i++)
            {
                if (i != 0)
                    script += ", ";

                script += BuildColumnName(key.Columns[i].PrimaryColumn);
            }

            script += ")\n";

            return script;
        }

        /// <summary>
        /// Drops the specified foreign key from the database.
        /// </summary>
        /// <param name="foreignKey">Foreign key object to drop.</param>
        /// <returns>SQL statement to execute for the drop operation.</returns>
        public virtual string GetDropForeignKeyScript(ForeignKey foreignKey)
        {
            string script =
                $"IF EXISTS (SELECT * FROM sys.foreign_keys WHERE [name] = N'{foreignKey.ConstraintName ?? foreignKey.Name}') \nBEGIN " +
                $"\n ALTER TABLE {BuildTableName(foreignKey.Table)} " +
                $"DROP CONSTRAINT {BuildForeignKeyName(foreignKey)}\nEND";

            return script;
        }

        /// <summary>
        /// Returns the script necessary to create the specified index in the database.
        /// </summary>
        /// <param name="index">Index object</param>
        public virtual string GetCreateIndexScript(Index index)
        {
            string unique = index.IsUnique ? "UNIQUE " : string.Empty;
            string columns = string.Empty;
            // A '#' name marks a temporary table. It is used as is, because a schema-qualified
            // name would not find it.
            var tableName = index.TableName[0] == '#' ? index.TableName : BuildTableName(index.TableSchema, index.TableName);
            string clustered = index.IsClustered ? GetClusteredKeyword() + " " : string.Empty;

            // A missing index name is generated and written back onto the index, so later scripts
            // reuse the same name.
            if(string.IsNullOrEmpty(index.Name))
                index.Name = GenerateIndexName(index);           

            for (int i = 0; i < index.Columns.Count; ++i)
            {
                if (i > 0)
                    columns += ",\n";
                else
                    columns += "\n";

                columns += "   " + BuildColumnName(index.Columns[i].Name);

                // DESC is written only for plain indexes. Primary key and unique constraints
                // always list their columns in ascending order.
                if (index.Columns[i].IsDescending && (index is { IsPrimaryKeyConstraint: false, IsUniqueConstraint: false }))
                    columns += " DESC";
            }

            columns += "\n";

            string name = BuildTableName(index.Name);

            // Primary keys and non-clustered unique indexes are created as table constraints.
            // Every other index, including clustered unique ones, becomes CREATE INDEX.
            if (index.IsPrimaryKeyConstraint)
                return $"ALTER TABLE {tableName} ADD CONSTRAINT {name} PRIMARY KEY\n ( {columns} )";

            if (index is { IsUnique: true, IsClustered: false })
                return $"ALTER TABLE {tableName} ADD CONSTRAINT {name} UNIQUE\n ( {columns} )";

            return $"CREATE {unique} {clustered} INDEX {name} ON {tableName}\n ( {columns} )";
        }

        /// <summary>
        /// Returns the script necessary to drop the specified index from the database.
        /// </summary>
        /// <param name="index">Index object.</param>
        public virtual string GetDropIndexScript(Index index)
        {
            // Constraint-backed indexes must be dropped with ALTER TABLE. Dropping them as an
            // index would fail while the constraint exists.
            if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
                return "ALTER TABLE " + BuildTableName(index.TableSchema, index.TableName) + " DROP CONSTRAINT " +
                       BuildTableName(index.Name);
            else
                return
                    $"DROP INDEX {BuildTableName(index.TableSchema, index.TableName)}.{BuildTableName(index.Name)} ";
        }


        /// <summary>
        /// Returns the script necessary to drop a column from a table inside the database.
        /// </summary>
        /// <param name="info">Information on the table in consideration.</param>
        /// <param name="columnName">name of column to drop.</param>
        public virtual string GetDropColumnScript(TableInfo info, string[] columnName)
        {
            return $"ALTER TABLE {BuildTableName(info)} DROP COLUMN {string.Join(", ", columnName)}\n";
        }


        /// <summary>
        /// Creates a script to rename an existing table with a new name.
        /// </summary>
        /// <param name="info">The table to rename.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetRenameTableScript(TableInfo info, string newName)
        {
            return "ALTER TABLE " + BuildTableName(info) + " RENAME TO " + newName;
        }

        /// <summary>
        /// Creates a script to rename an existing column with a new name.
        /// </summary>
        /// <param name="info">The table to rename.</param>
        /// <param name="columnName">The name of the existing column.</param>
        /// <param name="newColumnName">The new name.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
        {
            return $"ALTER TABLE {BuildTableName(info)} RENAME COLUMN {columnName} TO {newColumnName}\n";
        }

        /// <summary>
        /// Creates a script to rename an existing index with a new name.
        /// </summary>
        /// <param name="schema">The schema in which the index exists.</param>
        /// <param name="IndexName">The index name to rename.</param>
        /// <param name="newName">The new name to be given to the index.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetRenameIndexScript(string schema, string IndexName, string newName)
        {
            return $"ALTER INDEX {BuildTableName(schema, IndexName)} RENAME TO {newName}\n";
        }


        /// <summary>
        /// Creates a script to rename an existing view with a new name.
        /// </summary>
        /// <param name="schema">The schema in which the view exists.</param>
        /// <param name="name">The view name to rename.</param>
        /// <param name="newName">The new name to be given to the view.</param>
        /// <returns>The SQL query.</returns>

        public virtual string GetRenameViewScript(string schema, string name, string newName)
        {
            return $"ALTER VIEW {BuildTableName(schema, name)} RENAME TO {newName}\n";
        }

        /// <summary>
        /// Creates a script to rename an existing primary key constraint
        /// </summary>
        /// <param name="schema">The schema in which the primary key exists.</param>
        /// <param name="name">The primary key name to rename.</param>
        /// <param name="newName">The new name to be given to the primary key.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetRenamePrimaryKeyScript(string schema, string name, string newName)
        {
            return string.Empty;
        }


        /// <summary>
        /// Creates a script to rename an existing constraint
        /// </summary>
        /// <param name="schema">The schema in which the constraint exists.</param>
        /// <param name="name">The constraint name to rename.</param>
        /// <param name="newName">The new name to be given to the constraint.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetRenameConstraintScript(string schema, string name, string newName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Generates the script necessary to create the table's primary key.
        /// </summary>
        /// <param name="table">Table object.</param>
        public virtual string GetCreatePrimaryKeyScript(Table table)
        {
            if (!table.ContainsPrimaryKey)
                return string.Empty;

            bool isClustered = IsClusteredPk(table);
            string clusteredString = string.Empty;
            if (isClustered)
                clusteredString = GetClusteredKeyword() + " ";

            string script =
                $"ALTER TABLE {BuildTableName(table.Schema, table.Name)} ADD CONSTRAINT {BuildPKName(table)} PRIMARY KEY {clusteredString}(";

            int i = 0;
            foreach (var col in table.PrimaryKeyColumns)
            {
                if (i != 0)
                    script += ",";
                script += BuildColumnName(col.Name);
                i++;
            }

            script += ");\n";

            return script;
        }

        protected bool IsClusteredPk(Table table)
        {
            // The first primary-key index decides clustering. If a table has no such index, its
            // primary key is not clustered.
            var primaryKeyIndex = table.Indexes.FirstOrDefault(o => o.IsPrimaryKeyConstraint);
            return primaryKeyIndex is { IsClustered: true };
        }

        /// <summary>
        /// Builds a database friendly primary key name.
        /// </summary>
        /// <param name="table">Table the key belongs to.</param>
        /// <returns>Name of the primary key.</returns>
        protected virtual string BuildPKName(Table table)
        {
            var pkName = string.IsNullOrEmpty(table.PrimaryKeyConstraintName)
                ? "PK_" + table.Name
                : table.PrimaryKeyConstraintName;
            // The generated PK_ name is cut to MaxColumnNameLength. For example, with a limit of
            // 8, PK_Customers becomes PK_Custo.
            if (pkName.Length > MaxColumnNameLength)
                pkName = pkName.Substring(0, MaxColumnNameLength);
            return pkName;
        }

        /// <summary>
        /// Returns the script necessary to drop the table's primary key.
        /// </summary>
        /// <param name="table">Table object.</param>
        public virtual string GetDropPrimaryKeyScript(Table table)
        {
            var script = "IF EXISTS (SELECT * FROM sys.key_constraints WHERE type = 'PK' AND [name] = '" +
                         table.PrimaryKeyConstraintName + "') \nBEGIN \n  ALTER TABLE " + BuildTableName(table) +
                         " DROP CONSTRAINT " +
                         BuildTableName(table.PrimaryKeyConstraintName) + "\nEND ";

            return script;
        }


        /// <summary>
        /// Builds a database friendly column name.
        /// </summary>
        /// <param name="columnName"></param>
        public virtual string BuildColumnName(string columnName)
        {
            return BuildColumnName(columnName, false);
        }

        /// <summary>
        /// Builds a database friendly column name appended with database friendly table name
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="columnName">column name</param>
        public virtual string BuildColumnName(string tableName, string columnName)
        {
            if (!string.IsNullOrEmpty(tableName))
                return $"[{tableName}].[{columnName}]";
            return "[" + columnName + "]";
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions.
        /// </summary>
        /// <param name="tableName">Table name to use.</param>
        public virtual string BuildTableName(string tableName)
        {
            return "[" + tableName + "]";
        }

        public virtual string BuildTableNameWithoutDoubleQoutes(string tableName)
        {
            return tableName ?? "";
        }




        /// <summary>
        /// Builds a database friendly FK name.
        /// </summary>
        /// <param name="key"> A Foreign Key Object</param>
        public virtual string BuildForeignKeyName(ForeignKey key)
        {
            return "[" + key.ConstraintName + "]";
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions.
        /// </summary>
        /// <param name="schema">Schema name to use.</param>
        /// <param name="tableName">Table name to use.</param>
        public virtual string BuildTableName(string schema, string tableName)
        {
            if (string.IsNullOrEmpty(schema))
                return "[" + tableName + "]";
            else
                return $"[{schema}].[{tableName}]";
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions.
        /// </summary>
        /// <param name="info">Table information to use.</param>
        public virtual string BuildTableName(TableInfo info)
        {
            return BuildTableName(info.Server, info.Database, info.Schema, info.Name);
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions.
        /// </summary>
        /// <param name="serverName">Server name to use.</param>
        /// <param name="database">Database name to use.</param>
        /// <param name="schema">Schema name to use.</param>
        /// <param name="tableName">Table name to use.</param>
        public virtual string BuildTableName(string serverName, string database, string schema, string tableName)
        {
            // A database part is only added when both database and schema are present and the
            // provider supports cross-database joins. Otherwise the name has two parts at most.
            if (string.IsNullOrWhiteSpace(database) || string.IsNullOrWhiteSpace(schema))
            {
                return BuildTableName(schema, tableName);
            }

            if (!SupportsCrossDatabaseJoins)
                return BuildTableName(schema, tableName);

            // A server part is added only on top of a full database.schema.table name.
            if (!string.IsNullOrWhiteSpace(serverName))
                return $"[{serverName}].[{database}].[{schema}].[{tableName}]";

            return $"[{database}].[{schema}].[{tableName}]";
        }

        public virtual string BuildTableName(TableInfo info, DatabaseInfo dbInfo)
        {
            return BuildTableName(info.Server, info.Database, info.Schema, info.Name);
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions for a SELECT FROM CLAUSE.
        /// Some database platforms require a nolock keyword after selects that operate on tables. This can be used to build the needed SQL syntax.
        /// </summary>
        /// <param name="tableName">Table name to use.</param>
        public virtual string BuildTableNameWithNoLock(string tableName)
        {
            return BuildTableName(tableName);
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions for a SELECT FROM CLAUSE.
        /// Some database platforms require a nolock keyword after selects that operate on tables. This can be used to build the needed SQL syntax.
        /// </summary>
        /// <param name="schema">Schema name to use.</param>
        /// <param name="tableName">Table name to use.</param>
        public virtual string BuildTableNameWithNoLock(string schema, string tableName)
        {
            return BuildTableName(schema, tableName);
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions for a SELECT FROM CLAUSE.
        /// Some database platforms require a nolock keyword after selects that operate on tables. This can be used to build the needed SQL syntax.
        /// </summary>
        /// <param name="info">Table information to use.</param>
        public virtual string BuildTableNameWithNoLock(TableInfo info)
        {
            return BuildTableName(info);
        }

        /// <summary>
        /// Builds a table name compatible with database naming conventions for a SELECT FROM CLAUSE.
        /// Some database platforms require a nolock keyword after selects that operate on tables. This can be used to build the needed SQL syntax.
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="dbInfo"></param>
        public virtual string BuildTableNameWithNoLock(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            return BuildTableName(tableInfo);
        }

        /// <summary>
        /// Builds a column name compatible with database naming conventions.
        /// </summary>
        /// <param name="schema">Schema name to use.</param>
        /// <param name="tableName">Table name to use.</param>
        /// <param name="columnName">Column name to use.</param>
        public virtual string BuildFullColumnName(string schema, string tableName, string columnName)
        {
            return BuildFullColumnName(null, schema, tableName, columnName);
        }
        /// <summary>
        /// Builds a column name compatible with database naming conventions.
        /// </summary>
        /// <param name="dbInfo">Database to look in.</param>
        /// <param name="schema">Schema name to use.</param>
        /// <param name="tableName">Table name to use.</param>
        /// <param name="columnName">Column name to use.</param>
        public virtual string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            if (string.IsNullOrEmpty(schema))
                return $"[{tableName}].[{columnName}]";
            else
                return $"[{schema}].[{tableName}].[{columnName}]";
        }


        /// <summary>
        /// Gets the prefix used for temporary tables.
        /// </summary>
        public virtual string TempTablePrefix => string.Empty;

        /// <summary>
        /// Gets the schema used for temporary tables.
        /// </summary>
        public virtual string TempTableSchema => string.Empty;

        /// <summary>
        /// Gets the prefix used for parameter values.
        /// </summary>
        public virtual string ParameterPrefix => "@";

        
        /// <summary>
        /// Generates a parameter in a format supported by the provider.
        /// </summary>
        /// <param name="name">Name of the parameter without the required prefix.</param>
        public virtual string GetParameterMarker(string name) => "?";

        /// <summary>
        /// Gets the Database-specific keyword for indicating creation of a Clustered index.
        /// </summary>
        protected virtual string GetClusteredKeyword()
        {
            return "CLUSTERED";
        }

        /// <summary>
        /// Generates a parameter in a format supported by the provider.
        /// </summary>
        /// <param name="nameSuffix">Suffix for the name of the parameter without the required prefix.</param>
        public virtual string GetParameterName(string nameSuffix)
        {
            return ParameterPrefix + nameSuffix;
        }

        /// <summary>
        /// Verifies database dbInfo that are specific to this database platform.
        /// </summary>
        /// <param name="info">Database dbInfo to verify.</param>
        public virtual void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.Server))
                throw new CPException(Messages.ServerNameurlIsNotProvided.Text);

        }

        /// <summary>
        /// Verifies database dbInfo that are specific to this database platform.
        /// </summary>
        /// <param name="info">Database dbInfo to verify.</param>
        public virtual void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
        }

        /// <summary>
        /// Provides the System Type for a given Type name in text format i.e. Int, Char, Money etc.
        /// </summary>
        /// <param name="sqlDbTypeName">Type name in text format.</param>
        public Type GetSystemType(string sqlDbTypeName)
        {
            // Unknown type names are read as string instead of failing.
            if (!DbTypeProcessor.Contains(sqlDbTypeName))
                return typeof(string);

            return DbTypeProcessor[sqlDbTypeName].SystemType;
        }

        /// <summary>
        /// Returns a string representing the database connection based on the connection properties.
        /// </summary>
        /// <param name="info">The connection info for the referenced database.</param>
        /// <param name="includeDatabase">Flag indicating whether to include the database name in the result.</param>
        public virtual string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            if (!includeDatabase)
                return $"{ProviderType}: {info.Server}; User: {info.User}.";

            return $"{ProviderType}: {info.Server}; DB: {info.Database}; User: {info.User}.";
        }

        public virtual string GetDatabaseString(object val, DatabaseInfo dbInfo = null)
        {
            return GetDatabaseString(val, dbInfo, false);
        }

        public virtual object GetDatabaseNull(object val)
        {
            if (val == null)
            {
                return "null";
            }

            return val;
        }
        /// <summary>
        /// Gets the database string for val.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="dbInfo">Database to connect to.</param>
        /// <param name="stringHasSingleQuotes"></param>
        public virtual string GetDatabaseString(object val, DatabaseInfo dbInfo, bool stringHasSingleQuotes)
        {
            // Turns a value into a SQL literal. null gives the keyword null. Strings have their
            // single quotes doubled, and bools become 1 and 0.
            switch (val)
            {
                case null:
                    return "null";

                case string text:
                    // Quotes are doubled and the text is then wrapped in quotes. So a text that
                    // already starts with a quote, like 'x', becomes '''x'''.
                    var txt = text.Replace("'", "''");
                    if (!stringHasSingleQuotes)
                    {
                        // An empty string becomes the literal '' and not null.
                        txt = "'" + txt + "'";
                    }

                    return txt;

                case DateTime dateTime:
                    return GetDateTimeString(dateTime);

                case bool b:
                    return b ? "1" : "0";

                case byte[] arr:
                    // Bytes are written as a hex literal, two lower-case digits per byte. For
                    // example, {0x0A, 0xFF} gives 0x0aff.
                    var bts = arr.Aggregate("0x", (current, t) => current + t.ToString("x2"));
                    return bts;

                default:
                    return val.ToString();
            }
        }

        /// <summary>
        /// gets/sets a value indicating whether the connection is for internal use only.
        /// </summary>
        public bool ForInternalUseOnly { get; set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports filtering or not.
        /// </summary>
        public bool SupportsFiltering { get; protected set; }

        /// <summary>
        /// Gets or sets flag indicating whether the provider supports FK or not.
        /// </summary>
        public bool SupportsForeigKey { get; protected set; }

        /// <summary>
        /// Gets or sets flag indicating whether the provider supports ExternalId or not.
        /// </summary>
        public bool SupportsExternalId { get; protected set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports Calculated Field or not.
        /// </summary>
        public bool SupportsCalculatedField { get; protected set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports Update-able Field or not.
        /// </summary>
        public bool SupportsUpdateableField { get; protected set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports Cross Database Joins or not.
        /// </summary>
        public bool SupportsCrossDatabaseJoins { get; set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports Cross Server Joins or not.
        /// </summary>
        public bool SupportsCrossServerJoins { get; set; }

        /// <summary>
        /// get/sets a boolean value whether the provider supports Merge Statement or not.
        /// </summary>
        public bool SupportsMergeStatement { get; set; }

        /// <summary>
        /// Returns a new database provider-specific command instance.
        /// </summary>
        public virtual IDbCommand CreateCommand()
        {
            return Driver.CreateCommand();
        }

        /// <summary>
        /// Returns a new database provider-specific command instance for a given query text.
        /// </summary>
        public virtual IDbCommand CreateCommand(string commandText)
        {
            IDbCommand command = CreateCommand();
            command.CommandText = commandText;
            return command;
        }

        /// <summary>
        /// Returns a new database provider-specific command instance for a given query text and Connection.
        /// </summary>
        /// <param name="commandText">Command text to execute.</param>
        /// <param name="connection">Connection object for database connectivity.</param>
        /// <param name="dbInfo">The database to use for the command.</param>
        public virtual IDbCommand CreateCommand(string commandText, IDbConnection connection, DatabaseInfo dbInfo)
        {
            IDbCommand command = CreateCommand(commandText, connection);
            // The timeout comes from the connection info, so dbInfo must not be null.
            command.CommandTimeout = dbInfo.CommandTimeOut;
            return command;
        }

        /// <summary>
        /// Returns a new database provider-specific command instance for a given query text and Connection.
        /// </summary>
        public virtual IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null)
        {
            IDbCommand command = CreateCommand(commandText);
            command.Connection = connection;
            // A null transaction keeps any transaction already on the command.
            if (transaction != null)
                command.Transaction = transaction;
            return command;
        }

        /// <summary>
        /// Returns a new database provider-specific command instance for a given query text and Connection.
        /// </summary>
        /// <param name="commandText">Command text to execute.</param>
        /// <param name="connection">Connection object for database connectivity.</param>
        /// <param name="transaction">Transaction to run command within.</param>
        /// <param name="dbInfo">The database to use for the command.</param>
        public virtual IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction, DatabaseInfo dbInfo)
        {
            IDbCommand command = CreateCommand(commandText, connection, transaction);
            command.CommandTimeout = dbInfo.CommandTimeOut;
            return command;
        }


        /// <summary>
        /// Returns a connection object for the given connection string.
        /// </summary>
        /// <param name="connectionString">Connection string for the database.</param>
        public virtual IDbConnection CreateConnection(string connectionString)
        {
            try
            {
                var connection = Driver.CreateConnection();
                connection.ConnectionString = connectionString;

                return connection;
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns a new Data Adapter Object.
        /// </summary>
        public virtual IDataAdapter CreateDataAdapter()
        {
            return Driver.CreateDataAdapter();
        }

        /// <summary>
        /// Returns a new Data Parameter Object.
        /// </summary>
        public virtual IDataParameter CreateParameter()
        {
            return Driver.CreateParameter();
        }

        public IDataParameter CreateParameter(string parameterName, object obvalue)
        {
            return Driver.CreateParameter(parameterName, obvalue);
        }

        public IDataParameter CreateImageParameter(string parameterName, int size)
        {
            return Driver.CreateImageParameter(parameterName, size);
        }

        /// <summary>
        /// Processes a parameter value before it is assigned to a parameter.
        /// </summary>
        public virtual object ProcessParamValue(object value, DataType dataType = DataType.Unknown)
        {
            return value;
        }

        public IDataParameter CreateParameter(string parameterName, CoreDbType type)
        {
            return Driver.CreateParameter(parameterName, type);
        }

        /// <summary>
        /// Returns a new connection to a database based on a given database connection information.
        /// </summary>
        public virtual IDbConnection CreateConnection(DatabaseInfo dbinfo)
        {
            try
            {
                if (dbinfo == null)
                {
                    throw new DbProviderException(
                        Messages
                            .DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer
                            .Text);
                }

                // Only repository connections go through the retry path. Other connections fail on
                // the first error.
                var connection = dbinfo.IsRepository
                    ? CreateConnectionWithRetry(dbinfo)
                    : CreateConnection(GetConnectionString(dbinfo));

                // The connection keeps its DatabaseInfo when the driver returns a
                // DbConnectionClient.
                if (connection is DbConnectionClient xconnection)
                {
                    xconnection.DbInfo = dbinfo;
                }

                return connection;
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates a connection with retry.
        /// </summary>
        /// <param name="dbInfo"> Information needed to connects to a data provider (database server, database name,user, password etc...)</param>        
        private IDbConnection CreateConnectionWithRetry(DatabaseInfo dbInfo)
        {
            int retryCount = 0;
            IDbConnection connection = null;

            // Try connecting with exponential back-off on transient exceptions.
            while (true)
            {
                try
                {
                    connection = CreateConnection(GetConnectionString(dbInfo));
                    return connection;
                }
                catch (DbProviderException dbex) when (dbInfo != null && dbex.IsTransient && DatabaseInfo.ConnectionFailuresPerMinute.Value < 3)
                {
                    DatabaseInfo.ConnectionFailuresPerMinute.Increment();
                    retryCount++;

                    // Back off exponentially because it's a transient exception.
                    var backOffInterval = TimeSpan.FromSeconds(Math.Pow(2, retryCount));
                    Thread.Sleep(backOffInterval);

                    connection?.Close();
                    connection?.Dispose();
                }
                catch (DbProviderException)
                {
                    DatabaseInfo.ConnectionFailuresPerMinute.Increment();
                    throw;
                }
            }


        }


        /// <summary>
        /// Creates a connection and opens it immediately.
        /// </summary>
        /// <param name="dbInfo"> Information needed to connects to a data provider (database server, database name,user, password etc...)</param>
        /// <param name="host"></param>
        /// <param name="hostUsage"></param>
        public virtual IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo, IServerComponentHost host = null,
            HostConnectionUsage hostUsage = HostConnectionUsage.Other)
        {
            WaitWhileConnectionsSuspended(hostUsage);

            var connection = CreateConnection(dbInfo);
            OpenConnection(connection, dbInfo, host ?? dbInfo.Host, hostUsage);
            return connection;
        }

        private static void WaitWhileConnectionsSuspended(HostConnectionUsage hostUsage)
        {
            // The stored value is the managed id of the thread that suspended connections, so that
            // thread is never blocked by its own suspension. It is read once, before the loop
            // starts.
            long suspendingThread = Interlocked.Read(
                ref JaldaLinContext.RepositoryConnectionsSuspended);

            // The loop polls every 500 ms. System and Other usages never wait, so internal and
            // non-repository work continues during a suspension.
            while (Interlocked.Read(
                ref JaldaLinContext.RepositoryConnectionsSuspended) != 0 &&
                   Thread.CurrentThread.ManagedThreadId != suspendingThread &&
                   hostUsage is not HostConnectionUsage.System and not HostConnectionUsage.Other)
            {
                Task.Delay(TimeSpan.FromMilliseconds(500)).Wait();
            }
        }

        /// <summary>
        /// Opens a given connection.
        /// </summary>
        public void OpenConnection(IDbConnection connection)
        {
            // Connections opened without a DatabaseInfo are never registered, so the repository
            // retry logic never applies to them.
            OpenConnection(connection, null, null, HostConnectionUsage.Other);
        }

        /// <summary>
        /// Opens a given connection
        /// </summary>
        /// <param name="connection">Connection to open.</param>
        private void OpenConnection(IDbConnection connection, DatabaseInfo dbInfo, IServerComponentHost host, HostConnectionUsage hostUsage = HostConnectionUsage.Other)
        {
            try
            {
                // Ensure that the connection has an attribute to indicate its use of repository.
                if (dbInfo != null)
                    ActiveConnections.Register((DbConnection)connection, dbInfo, host, hostUsage);

                connection.Open();
            }
            catch (Exception ex)
            {
                if (dbInfo != null)
                    ActiveConnections.Unregister((DbConnection)connection);

                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Closes a given connection.
        /// </summary>
        /// <param name="connection">Connection to close.</param>
        public virtual void CloseConnection(IDbConnection connection)
        {
            try
            {
                // Errors while closing are ignored on purpose. This method is called on
                // connections that have already failed, and the caller's error must not be
                // replaced by a close error.
                if (connection.State != ConnectionState.Closed)
                    connection.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Changes the database for a given connection
        /// </summary>
        /// <param name="connection">Connection to change database for.</param>
        /// <param name="newDatabaseName">Database to change to.</param>
        public virtual void ChangeDatabase(IDbConnection connection, string newDatabaseName)
        {
            try
            {
                connection.ChangeDatabase(newDatabaseName);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
            catch (InvalidOperationException oex)
            {
                throw new DbProviderException(oex.Message, oex);
            }
        }

        /// <summary>
        /// Returns the server version.
        /// </summary>
        /// <param name="dbInfo"></param>
        public virtual string GetServerVersion(DatabaseInfo dbInfo)
        {
            using var connection = (DbConnection)CreateAndOpenConnection(dbInfo);
            return connection.ServerVersion;
        }

        /// <summary>
        /// Start a new transaction for a given table.
        /// </summary>
        public IDbTransaction BeginTransaction(IDbConnection connection, string trxName,
            IsolationLevel isolationLevel = IsolationLevel.Unspecified)
        {

            try
            {
                return connection.BeginTransaction(isolationLevel);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Messages.CannotStartTransaction_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Rolls back a given transaction.
        /// </summary>
        public void RollBackTransaction(IDbTransaction transaction, string trxName)
        {
            try
            {
                transaction.Rollback();
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorInRollbackTransaction_P0.Text, ex.Message),
                    ex);
            }
        }

        /// <summary>
        /// Commits a given transaction.
        /// </summary>
        public void CommitTransaction(IDbTransaction transaction, string trxName)
        {
            try
            {
                transaction.Commit();
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorInTransactionCommit_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns a DataAdatper object initialized with a SQL Statement and Connection object.
        /// </summary>
        /// <param name="statement">SQL Statement.</param>
        /// <param name="connection">Connection object.</param>
        public virtual IDataAdapter CreateDataAdapter(string statement, IDbConnection connection)
        {
            DbDataAdapter dbDataAdapter = (DbDataAdapter)CreateDataAdapter();
            dbDataAdapter.SelectCommand = (DbCommand)CreateCommand(statement);
            dbDataAdapter.SelectCommand.Connection = (DbConnection)connection;
            return dbDataAdapter;
        }

        public virtual IDataAdapter CreateDataAdapter(IDbCommand selecCommandType)
        {
            DbDataAdapter dbDataAdapter = (DbDataAdapter)CreateDataAdapter();
            dbDataAdapter.SelectCommand = (DbCommand)selecCommandType;
            return dbDataAdapter;
        }


        /// <summary>
        /// Fills a dataset with a given range of records.
        /// </summary>
        /// <param name="dbadapter">Driver-specific dataadapter instance.</param>
        /// <param name="ds">Dataset to fill.</param>
        /// <param name="startRow">Starting position of the range to retrieve records from.</param>
        /// <param name="totalRow">Number of records to retrieve.</param>
        /// <param name="tableName">Name of the intermediate table to use.</param>
        public int FillDataSet(IDataAdapter dbadapter, DataSet ds, int startRow, int totalRow, string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills a given dataset with data.
        /// </summary>
        /// <param name="dbadapter">Driver-specific dataadapter instance.</param>
        /// <param name="cmd">Command instance to use.</param>
        /// <param name="ds">Dataset to fill.</param>
        /// <param name="srcTable">Name of the intermediate table to use.</param>
        public int FillDataSet(IDataAdapter dbadapter, IDbCommand cmd, DataSet ds, string srcTable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills a given dataset with populated records into the given source table.
        /// </summary>
        /// <param name="dbadapter">Driver-specific dataadapter instance.</param>
        /// <param name="ds">Dataset to fill.</param>
        /// <param name="srcTable">Name of the source table to use for table mapping.</param>
        public int FillDataSet(IDataAdapter dbadapter, DataSet ds, string srcTable)
        {
            try
            {
                return dbadapter is DbDataAdapter adapter ? adapter.Fill(ds, srcTable) : dbadapter.Fill(ds);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorFillingDataSset_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Fills a given datatable with data.
        /// </summary>
        /// <param name="dbadapter">Driver-specific dataadapter instance.</param>
        /// <param name="cmd">Command instance to use.</param>
        /// <param name="dt">Datatable to fill.</param>
        public int FillDataTable(IDataAdapter dbadapter, IDbCommand cmd, DataTable dt)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Fills a given dataset with populated records.
        /// </summary>
        /// <param name="dbAdapter">Driver-specific dataadapter instance.</param>
        /// <param name="ds">Dataset to fill.</param>
        public int FillDataSet(IDataAdapter dbAdapter, DataSet ds)
        {
            try
            {
                return dbAdapter.Fill(ds);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorFillingDataSset_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Writes all the changes made in the in-memory DataSet back to the database.
        /// </summary>
        /// <param name="dbadapter">Driver-specific dataadapter instance.</param>
        /// <param name="ds">Dataset with changes to write.</param>
        /// <param name="TableName">Name of the table to alter.</param>
        public virtual void UpdateDataAdapter(IDataAdapter dbadapter, DataSet ds, string TableName)
        {
            throw new NotImplementedException();
        }

        protected virtual string DatabaseColumnName => "CATALOG_NAME";
        protected virtual string DatabaseCollectionName => "CATALOGS";

        /// <summary>
        /// Returns a string collection containing list of databases in a given database connection.
        /// </summary>
        /// <param name="dbInfo">Information about the database.</param>
        public virtual StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            // The database name is cleared, so the catalog list can be read without opening one
            // database. It is always restored in finally, even on error.
            string db = dbInfo.Database;
            dbInfo.Database = string.Empty;

            try
            {
                using (CreateAndOpenConnection(dbInfo))
                using (DataTable table = GetSchema(dbInfo, DatabaseCollectionName))
                {
                    return FillDatabaseList(table);
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorReadingDatabaseList_P0.Text, ex.Message),
                    ex);
            }
            finally
            {
                dbInfo.Database = db;
            }
        }

        /// <summary>
        /// Indicates whether a table exists or not. 
        /// </summary>
        public bool DoesTableExist(DatabaseInfo info, TableInfo tableInfo)
        {
            return GetTableObjects(info, tableInfo, TableObjectTypes.Table | TableObjectTypes.View).Count != 0;
        }

        /// <summary>
        /// Returns a token of database tables and views in the provided database.
        /// </summary>
        /// <param name="dbInfo">Struct for database server.</param>
        /// <param name="objectTypes">Types of items to return: tables, views, or both.</param>
        public virtual TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableObjectTypes objectTypes)
        {
            return GetTableObjects(dbInfo, null, objectTypes);
        }


        /// <summary>
        /// Returns an intermediate schema token of the connection to retrieve information out of by avoiding overhead of reading actual provider connection objects.
        /// </summary>
        /// <param name="dbInfo">Struct for database server.</param>
        /// <param name="collectionName">To provide for overloading</param>
        /// <param name="restrictions">To provide for overloading</param>
        public DataTable GetSchemaFromAgent(DatabaseInfo dbInfo, string collectionName = null, string[] restrictions = null)
        {
            try
            {
                // Only the distributed product asks the agent server. Other products get null.
                if (JaldaLinContext.ProductType == ProductType.Distributed)
                {
                    // While updating cloud statistics, other servers need to get data from the agent server.
                    return JaldaLinContext.Client.Servers?.CurrentDb?.GetSchema(new DbSchemaRequest
                    {
                        DbInfo = dbInfo,
                        SchemaName = collectionName,
                        Restrictions = restrictions
                    });
                }
            }

            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Returns a token of database tables and views in the provided database.
        /// </summary>
        /// <param name="dbInfo">Struct for database server.</param>
        /// <param name="tableObjectType">type of object.</param>
        public TableInfoList GetTables(DatabaseInfo dbInfo, TableObjectTypes tableObjectType = TableObjectTypes.None)
        {
            return GetTableObjects(dbInfo, null,
                tableObjectType == TableObjectTypes.None ? TableObjectTypes.Table | TableObjectTypes.View : tableObjectType);
        }

        /// <summary>
        /// Returns a token of database table or view matching a given table token.
        /// </summary>
        /// <param name="dbInfo">Information for database server.</param>
        /// <param name="tableInfo">Token of information for object to retrieve.</param>
        /// <param name="objectTypes">Types of items to return: tables, views, or both.</param>
        public virtual TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo,
            TableObjectTypes objectTypes)
        {
            return GetTableObjects(dbInfo, tableInfo, objectTypes, "TABLES");
        }

        protected List<string> GetCollections(DbConnection connection)
        {
            try
            {
                var collections = GetSchema(connection);

                if (collections == null)
                    return new List<string>();

                // The first column of each row in the metadata collection is the collection name.
                return collections.Rows.Cast<DataRow>().Select(row => (string)row[0]).ToList();
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns a token of database table or view matching a given table token.
        /// </summary> 
        /// <param name="dbInfo">Information for database server.</param>
        /// <param name="tableInfo">Token of information for object to retrieve.</param>
        /// <param name="objectTypes">Types of items to return: tables, views, or both.</param>
        /// <param name="schemaName">Type of the collection to query i.e. TABLES or VIEWS.</param>
        protected virtual TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo,
            TableObjectTypes objectTypes,
            string schemaName)
        {
            // The connection is opened through dbInfo and not through this provider.
            try
            {
                using (var connection = dbInfo.CreateAndOpenConnection())
                {
                    TableInfo targetInfo = new TableInfo(tableInfo);
                    DataTable table = GetSchema(connection, schemaName,
                        GetTableListRestrictions(dbInfo, tableInfo));
                    TableInfoList infoList = new TableInfoList();

                    foreach (DataRow row in table.Rows)
                    {
                        var info = CreateTableInfoFromSchemaRow(row, dbInfo, connection);
                        // Rows without their own database take the connection's database, but only
                        // when a target with a database was given.
                        if (info != null && !string.IsNullOrWhiteSpace(targetInfo.Database))
                        {
                            info.Database ??= dbInfo.Database;
                        }

                        // Rows of an unknown table type come back as null and are dropped. Objects
                        // that are not queryable are skipped too.
                        if (info != null &&
                            (info.TableType & objectTypes) != 0 &&
                            info.IsQueryable)
                        {
                            // With a target table, only rows equal to it by CompareTo are kept.
                            // Descriptor files are applied only to the rows that are kept.
                            if (tableInfo == null ||
                                info.CompareTo(targetInfo) == 0)
                            {
                                DbDescriptorFile.ApplyDescriptors(info, dbInfo.DescriptorFilePath);
                                infoList.Add(info);
                            }
                        }
                    }

                    return infoList;
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    tableInfo != null
                        ? string.Format(Messages.ErrorReadingInformationForTableP0_P1.Text, tableInfo.FullName,
                            ex.Message)
                        : string.Format(Messages.ErrorObtainingTableListFromDatabase_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns an array of restrictions to be used for GetTableObjects or GetSchema calls.
        /// </summary>
        /// <param name="info">Database that the Restrictions are for.</param>
        /// <param name="tableInfo">Table information to build restrictions for.</param>
        public virtual string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo = null)
        {
            // The array holds schema and name only. A table token takes priority over the
            // connection's schema.
            var restrictions = new string[3];

            if (tableInfo != null)
            {
                if (string.IsNullOrEmpty(tableInfo.Schema))
                    restrictions[0] = null;
                else
                    restrictions[0] = tableInfo.Schema;

                if (!string.IsNullOrEmpty(tableInfo.Name))
                    restrictions[1] = tableInfo.Name;
            }
            else if (!string.IsNullOrEmpty(info.Schema))
            {
                restrictions[0] = info.Schema;
            }

            return restrictions;
        }

        /// <summary>
        /// Returns a token of information for a given database object.
        /// </summary>
        /// <param name="dbInfo">Information for database server.</param>
        /// <param name="tableInfo">Token of information for object to retrieve.</param>
        public TableInfoList GetTables(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            return GetTableObjects(dbInfo, tableInfo, TableObjectTypes.Table | TableObjectTypes.View);
        }

        /// <summary>
        /// Parses the database-specific information from a DataRow into a TableInfo object and returns it.
        /// </summary>
        /// <param name="row">DataRow token of information to parse.</param>
        /// <param name="dbInfo"></param>
        /// <param name="connection"></param>
        protected virtual TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
        {
            string name = Convert.ToString(row["TABLE_NAME"]);
            string schema = Convert.ToString(row["TABLE_SCHEMA"]);
            string type = Convert.ToString(row["TABLE_TYPE"]);
            TableInfo info = new TableInfo(name, schema);

            // Table types are matched without regard to case. Any other type makes the row be
            // skipped by returning null.
            switch (type.ToUpper())
            {
                case "TABLE":
                    info.TableType = TableObjectTypes.Table;
                    break;
                case "VIEW":
                    info.TableType = TableObjectTypes.View;
                    break;
                case "SYSTEM TABLE":
                    info.TableType = TableObjectTypes.SystemTable;
                    break;
                case "SYSTEM VIEW":
                    info.TableType = TableObjectTypes.SystemView;
                    break;
                default:
                    return null;
            }

            return info;
        }

        /// <summary>
        /// Returns a token of indexes associated with a given database object.
        /// </summary>
        /// <param name="tableInfo">Information for table to return indexes for.</param>
        /// <param name="dbInfo">Database for current connection.</param>
        /// <returns>IndexList or indexes in the table.</returns>
        public virtual IndexList GetIndexes(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            try
            {
                using (IDbConnection connection = CreateAndOpenConnection(dbInfo))
                {
                    IndexList result = GetIndexes(tableInfo, connection, dbInfo);

                    foreach (Index index in result)
                    {
                        // The schema of the table, or else the connection's default schema,
                        // overrides the schema read from the rows. An index without its own schema
                        // takes the table schema.
                        index.TableSchema = tableInfo.Schema ?? dbInfo.Schema;
                        index.Schema ??= index.TableSchema;
                    }

                    return result;
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorConnectingToDatabase_P0.Text, ex.Message),
                    ex);
            }
        }


        /// <summary>
        /// Returns a token of indexes associated with a given database object.
        /// </summary>
        /// <param name="tableInfo">Information for table to return indexes for.</param>
        /// <param name="connection">Connection to use to obtain data.</param>
        /// <param name="dbInfo">Database for current connection.</param>
        /// <returns>IndexList or indexes in the table.</returns>
        protected virtual IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
        {
            string[] restrictions = new string[3];
            restrictions[0] = tableInfo.Schema;
            restrictions[2] = tableInfo.Name;

            try
            {
                DataTable table = GetSchema(connection, "INDEXES", restrictions);

                return GetIndexesFromDataTable(table);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorObtainingIndexesForTableP0_P1.Text, tableInfo.FullName, ex.Message),
                    ex);
            }
        }

        protected virtual IndexList GetIndexesFromDataTable(DataTable table)
        {
            IndexList result = new IndexList();

            Index index = null;

            foreach (DataRow row in table.Rows)
            {
                var name = Convert.ToString(row["INDEX_NAME"]);
                var schema = Convert.ToString(row["INDEX_SCHEMA"]);

                // Rows for one index must come next to each other. A new Index starts whenever the
                // name or schema changes. Rows that belong together but are split apart produce
                // two entries with the same name.
                if (index == null)
                {
                    index = new Index
                    {
                        Name = name
                    };

                    result.Add(index);
                }
                else if (index.Name != name || schema != index.Schema)
                {
                    index = new Index { Name = name };

                    result.Add(index);
                }

                if (table.Columns.Contains("TABLE_NAME"))
                    index.TableName = Convert.ToString(row["TABLE_NAME"]);

                if (table.Columns.Contains("TABLE_SCHEMA"))
                    index.TableSchema = Convert.ToString(row["TABLE_SCHEMA"]);

                bool primaryKey = false;
                bool unique = false;
                bool isClustered = false;
                bool isColumnStore = false;

                if (table.Columns.Contains("TYPE_DESC"))
                {
                    // Columnstore indexes ignore the primary key and unique flags. Their columns
                    // are not added for a clustered columnstore index, because that index covers
                    // the whole table.
                    isColumnStore = Convert.ToString(row["TYPE_DESC"])?.Contains("COLUMNSTORE") ?? false;
                    isClustered = Convert.ToString(row["TYPE_DESC"]) is "CLUSTERED" or "CLUSTERED COLUMNSTORE";
                }

                if (table.Columns.Contains("PRIMARY_KEY") && !isColumnStore)
                    primaryKey = Convert.ToBoolean(row["PRIMARY_KEY"]);

                if (table.Columns.Contains("ISUNIQUECONSTRAINT") && !isColumnStore)
                    unique = Convert.ToBoolean(row["ISUNIQUECONSTRAINT"]);

                if (table.Columns.Contains("PRIMARY_KEY") && primaryKey)
                    index.IsPrimaryKeyConstraint = true;

                if (unique)
                    index.IsUniqueConstraint = true;

                index.IsClustered = isClustered;
                index.IsColumnStore = isColumnStore;

                index.Schema = schema;
                // The UNIQUE column is read without checking that it exists, so every indexes
                // schema must provide it, as well as COLUMN_NAME and COLLATION.
                index.IsUnique = Convert.ToInt32(row["UNIQUE"]) != 0;

                var indexColumn = new IndexColumn
                {
                    Name = Convert.ToString(row["COLUMN_NAME"]),
                    IsDescending = string.Compare("ASC",
                        Convert.ToString(row["COLLATION"]),
                        JaldaLinContext.Comparers.CaseInsensitiveStringComparison) != 0
                };

                if(!(isColumnStore && isClustered))
                {
                    // Included columns go to IncludeColumns and not to the key columns.
                    // Columnstore indexes never have included columns.
                    if (table.Columns.Contains("ISINCLUDED") && Convert.ToBoolean(row["ISINCLUDED"]) && !isColumnStore)
                        index.IncludeColumns.Add(indexColumn.Name);
                    else
                        index.Columns.Add(indexColumn);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a token of schema information about a given table.
        /// </summary>
        /// <param name="tableInfo">Token of information with database object to describe.</param>
        /// <param name="dbInfo"></param>
        public Table GetTableSchema(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            using var connection = CreateAndOpenConnection(dbInfo);
            return GetTableSchema(tableInfo, connection, dbInfo, tableInfo.TableType == TableObjectTypes.View);
        }

        /// <summary>
        /// Returns a token of schema information about a given table.
        /// </summary>
        /// <param name="tableInfo">Token of information with database object to describe.</param>
        /// <param name="connection">Database connection to use.</param>
        /// <param name="dbInfo">Database for current connection.</param>
        /// <param name="isView">Whether the given table information object is a view or not.</param>
        protected virtual Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo, bool isView)
        {
            try
            {
                // The database on the passed tableInfo is overwritten with the connection's
                // database.
                tableInfo.Database = dbInfo.Database;

                Table table = new Table
                {
                    Name = tableInfo.Name,
                    Schema = tableInfo.Schema,
                    TableType = tableInfo.TableType
                };
                DbConnection dbConnection = (DbConnection)connection;

                // Columns must be read before primary keys, because PopulatePrimaryKeys marks
                // columns already in table.Columns.
                PopulateTableProperties(dbInfo, table);
                PopulateColumnSchema(dbInfo, dbConnection, table);
                // Views get no keys or indexes. Only their columns are read.
                if (!isView)
                {
                    PopulatePrimaryKeys(dbInfo, dbConnection, table);
                    PopulateForeignKeys(dbInfo, dbConnection, table);

                    // read all the indexes in resultset
                    if (dbInfo.GetProvider().SupportsIndexes)
                        table.Indexes = GetIndexes(table, connection, dbInfo);
                }

                // Columns are sorted by ORDINAL_POSITION, so the column order does not depend on
                // the order of the schema rows.
                table.Columns.SortOnSequence();
                DbDescriptorFile.ApplyDescriptors(table, dbInfo.DescriptorFilePath);
                return table;
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorReadingDatabaseSchemaForTableP0_P1.Text, tableInfo, ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorReadingDatabaseSchemaForTableP0_P11.Text, tableInfo, ex.Message), ex);
            }
        }

        protected virtual void PopulateTableProperties(DatabaseInfo dbInfo, Table table)
        {
            if (dbInfo != null && string.IsNullOrEmpty(table.Schema))
            {
                table.Schema = dbInfo.Schema;
            }
        }

        protected virtual void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                string[] restrictions =
                    GetColumnListRestrictions(connection, dbInfo, new TableInfo(table.Name, table.Schema));

                var columnSchemaTable = GetSchema(connection, "COLUMNS", restrictions);

                foreach (DataRow row in columnSchemaTable.Rows)
                {
                    TableColumn column = CreateColumnFromSchemaRow(row, table, dbInfo, connection);

                    table.Columns.Add(column);
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.FullName, ex.Message), ex);
            }


            // A table with no columns is reported as missing. The schema query gives no other way
            // to tell them apart.
            if (table.Columns.Count == 0)
                throw new DbProviderException(
                    string.Format(Messages.TableP0DoesNotExistInP1OrItHasNoColumns.Text, table.FullName,
                        dbInfo.GetDetail()));
        }

        protected virtual void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                var restrictions = new string[4];
                restrictions[2] = table.Schema;
                restrictions[3] = table.Name;

                var schema = GetSchema(connection, "FOREIGNKEYS", restrictions);

                ForeignKeyList foreignKeys = table.ForeignKeys;

                ForeignKey foreignKey = null;
                var fkName = string.Empty;

                foreach (DataRow row in schema.Rows)
                {
                    var refname = Convert.ToString(row[FkName]);
                    var pkColName = Convert.ToString(row[PrimaryKeyColName]);
                    var fkColName = Convert.ToString(row[ForeignKeyColumnName]);

                    // Foreign key rows are grouped by constraint name, in the order they are read.
                    // A new key starts when the name changes, and later rows add further column
                    // pairs to it.
                    if (refname != fkName)
                    {
                        fkName = refname;
                        foreignKey = new ForeignKey(
                            new TableInfo(Convert.ToString(row[ForeignKeyTableName]),
                                Convert.ToString(row[ForeignKeySchemaName])),
                            new TableInfo(Convert.ToString(row[PrimaryKeyTableName]),
                                Convert.ToString(row[PrimaryKeySchemaName]))
                        );

                        foreignKey.Name = fkName;

                        foreignKeys.Add(foreignKey);
                        // The first row's column pair is always added. Rows after it are added
                        // only when both column names are non-blank.
                        foreignKey.Columns.Add(new ForeignKeyColumn(pkColName, fkColName));

                        // Populate the foreign key's parent alias if the schema has it.
                        if (schema.Columns.Contains(ParentAliasName))
                        {
                            foreignKey.ParentAlias = Convert.ToString(row[ParentAliasName]);
                        }
                    }
                    else if (foreignKey != null && !string.IsNullOrWhiteSpace(pkColName) &&
                             !string.IsNullOrWhiteSpace(fkColName))
                    {
                        foreignKey.Columns.Add(new ForeignKeyColumn(pkColName, fkColName));
                    }
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorObtainingForeignKeysForTableP0_P1.Text, table.FullName, ex.Message),
                    ex);
            }
            catch (InvalidOperationException oex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorObtainingForeignKeysForTableP0_P1.Text, table.FullName, oex.Message),
                    oex);
            }
        }

        protected virtual void PopulateReferencingForeignKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
        }

        protected virtual string OrdinalName => "ORDINAL";

        protected virtual string PrimaryKeyColName => "PK_COLUMN_NAME";
        protected virtual string FkName => "FK_NAME";

        protected virtual string ForeignKeyColumnName => "FK_COLUMN_NAME";

        protected virtual string PrimaryKeyTableName => "PK_TABLE_NAME";

        protected virtual string ForeignKeyTableName => "FK_TABLE_NAME";

        protected virtual string PrimaryKeySchemaName => "PK_TABLE_SCHEMA";

        protected virtual string ForeignKeySchemaName => "FK_TABLE_SCHEMA";

        //this is used to add FK's parent alias 
        protected virtual string ParentAliasName => "PARENT_ALIAS";

        public virtual void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                var restrictions = new string[2];
                restrictions[0] = table.Schema;
                restrictions[1] = table.Name;
                var schema = GetSchema(connection, "PRIMARYKEYS", restrictions);

                foreach (DataRow row in schema.Rows)
                {
                    var columnName = Convert.ToString(row["COLUMN_NAME"]);

                    // Primary key columns that are not in the table's column list are skipped. The
                    // constraint name is still taken from every row, so the last row decides it.
                    if (table.Columns.IndexOf(columnName) >= 0)
                    {
                        table.Columns[columnName].IsPrimaryKey = true;
                        table.Columns[columnName].PrimaryKeySequence = Convert.ToInt32(row[OrdinalName]);
                    }

                    table.PrimaryKeyConstraintName = Convert.ToString(row["PK_NAME"]);
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorObtainingPrimaryKeys_P0.Text, ex.Message));
            }
            catch (InvalidOperationException oex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorObtainingPrimaryKeysForTableP0_P1.Text, table.FullName, oex.Message),
                    oex);
            }
        }

        /// <summary>
        /// Returns a StringCollection containing all the database names in the provided database connection.
        /// </summary>
        /// <param name="table">A datatable containing schema information from the database server.</param>
        protected virtual StringCollection FillDatabaseList(DataTable table)
        {
            try
            {
                StringCollection database = new StringCollection();
                if (table == null)
                {
                    return database;
                }

                foreach (DataRow row in table.Rows)
                {
                    var item = Convert.ToString(row[DatabaseColumnName]);
                    database.Add(item);
                }

                return database;
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Executes a command that does not return any row.
        /// </summary>
        /// <param name="command">A drive-specific command instance.</param>
        public virtual int ExecuteNonQuery(IDbCommand command)
        {
            if (command.Connection == null)
            {
                throw new DbProviderException(
                    $"Connection is not set for the command {command.CommandText}");
            }

            try
            {
                var now = DateTime.Now;

                var noOfRows = command.ExecuteNonQuery();

                RaiseAfterWriteEvent(command, noOfRows, now);
                return noOfRows;
            }
            catch (ObjectDisposedException)
            {
                return -1;
            }
            catch (Exception ex)
            {
                RaiseBeforeEvent(ex, command);

                // Only connections registered with Repository usage and running outside a
                // transaction are retried. Inside a transaction a new connection could not
                // continue the same unit of work, so the failure is wrapped and thrown at once.
                if (ActiveConnections.GetRepositoryUsage(command.Connection) !=
                    HostConnectionUsage.Repository ||
                    command.Transaction is not null)
                {
                    throw new DbProviderException(ex.Message, ex, command.CommandText,
                        IsRepositoryConnection(command.Connection));
                }

                // The host must be read before the connection is closed, while the connection can
                // still be found in ActiveConnections.
                var host = ActiveConnections.GetHost(command.Connection);
                CloseConnection(command.Connection);

                // If no host was registered for the connection, the original exception is rethrown
                // unchanged, with its stack trace kept by the bare throw.
                if (host != null)
                    return RetryExecuteNonQuery(command, host, ex);

                throw;
            }
        }

        private int RetryExecuteNonQuery(IDbCommand command, IServerComponentHost host, Exception ex)
        {
            if (command.Connection == null)
            {
                throw new DbProviderException(
                    $"Connection is not set for the command {command.CommandText}");
            }

            try
            {
                // The replacement connection is bound to the command and disposed at the end of
                // this method. After a retry, the command's Connection property refers to a
                // disposed connection.
                using var connection = ObtainNewConnectionForRepository(host, ex);

                // A null connection means the host stopped waiting for the repository. -1 is
                // returned instead of a row count.
                if (connection == null)
                    return -1;

                command.Connection = connection;
                var now = DateTime.Now;
                var noOfRows = command.ExecuteNonQuery();

                RaiseAfterWriteEvent(command, noOfRows, now);
                return noOfRows;
            }
            catch (Exception subEx)
            {
                RaiseBeforeEvent(ex, command);
                throw new DbProviderException(subEx.Message, subEx, command.CommandText,
                    IsRepositoryConnection(command.Connection));
            }
        }

        private IDbConnection ObtainNewConnectionForRepository(IServerComponentHost host, Exception prevEx)
        {
            // Without a host that knows its repository, or when the host reports the repository as
            // working, a fresh connection would not help. The original exception is rethrown as
            // is, so the caller sees the first failure, not a retry error.
            if (host?.DbInfo == null || host.IsRepositoryWorking)
            {
                throw prevEx;
            }

            // The first failure is logged once through the host's event log before any waiting
            // starts, so it is recorded even if the retry loop later gives up.
            var error = new ErrorInfo(prevEx)
            {
                Message = string.Format(Messages.RepositoryReadOrWriteFailed_P0.Text, prevEx.Message)
            };

            host.EventLogWriter.Write(error);
            int retry = 0;
            IDbConnection connection;

            while (true)
            {
                retry++;
                if (host.WaitForRepository() < 0)
                    return null;

                try
                {
                    // A repository connection is held back here while another thread has suspended
                    // repository connections. Repository usage is one of the usages that waits.
                    WaitWhileConnectionsSuspended(HostConnectionUsage.Repository);

                    connection = host.CreateAndOpenConnection(HostConnectionUsage.Repository);
                    break;
                }
                catch (Exception ex)
                {
                    if (retry <= 3)
                        continue;

                    throw new DbProviderException(ex.Message, ex);
                }
            }

            return connection;
        }

        /// <summary>
        /// Determines whether the specified connection is a repository connection.
        /// </summary>
        /// <param name="connection">The connection to check.</param>
        /// <returns>true if the specified connection is a repository connection; otherwise false.</returns>
        public bool IsRepositoryConnection(IDbConnection connection)
        {
            // Any registered usage other than Other counts as repository. This includes
            // connections that are not registered at all, if the lookup returns a default other
            // than Other.
            var usage = ActiveConnections.GetRepositoryUsage(connection);

            return usage != HostConnectionUsage.Other;
        }

        public int ExecuteNonQuery(string commandText, DatabaseInfo dbInfo)
        {
            using IDbConnection connection = CreateAndOpenConnection(dbInfo);
            using IDbCommand command = CreateCommand(commandText, connection, dbInfo);

            return ExecuteNonQuery(command);
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection, DatabaseInfo dbInfo)
        {
            using IDbCommand command = CreateCommand(commandText, connection, dbInfo);
            return ExecuteNonQuery(command);
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection)
        {
            using IDbCommand command = CreateCommand(commandText, connection);
            return ExecuteNonQuery(command);
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            using IDbCommand command = CreateCommand(commandText, connection, transaction);
            return ExecuteNonQuery(command);
        }

        public void ExecuteBatch(List<string> commandText, IDbConnection connection, IDbTransaction transaction)
        {
            // Statements are sent in groups of at most 1000, joined by the terminator. For
            // example, 2500 statements make three round trips: 1000, 1000 and 500.
            const int statementLimit = 1000;
            foreach (IEnumerable<string> sp in commandText.Batch(statementLimit))
            {
                // The join places the terminator only between statements. The last one in each
                // group gets none.
                ExecuteNonQuery(string.Join(StatementTerminator + " ", sp), connection, transaction);
            }
        }

        /// <summary>
        /// Executes a command that returns a data reader.
        /// </summary>
        /// <param name="command">A drive-specific command instance.</param>
        public IDataReader ExecuteReader(IDbCommand command)
        {
            return ExecuteReader(command, CommandBehavior.Default);
        }

        /// <summary>
        /// Executes a single valued command.
        /// </summary>
        /// <param name="command">A drive-specific command instance.</param>
        public object ExecuteScalar(IDbCommand command)
        {
            if (command.Connection == null)
            {
                throw new DbProviderException(
                    $"Connection is not set for the command {command.CommandText}");
            }

            try
            {
                var now = DateTime.Now;

                object result = command.ExecuteScalar();

                RaiseAfterReadEvent(command, now);
                // DBNull is mapped to null so callers need only one null check. Note that a query
                // returning no rows also gives null from ExecuteScalar.
                return result is DBNull ? null : result;
            }
            catch (Exception ex)
            {
                RaiseBeforeEvent(ex, command);

                // Scalar reads retry only on connections registered with RepositoryRead usage,
                // which is a different usage than the one ExecuteNonQuery checks. A
                // Repository-usage connection therefore fails at once here.
                if (ActiveConnections.GetRepositoryUsage(command.Connection) !=
                    HostConnectionUsage.RepositoryRead || command.Transaction is not null)
                {
                    throw new DbProviderException(ex.Message, ex, command.CommandText,
                        IsRepositoryConnection(command.Connection));
                }

                var host = ActiveConnections.GetHost(command.Connection);
                CloseConnection(command.Connection);

                if (host != null)
                    return RetryExecuteScalar(command, host, ex);

                throw;
            }
        }

        /// <summary>
        /// Executes a single valued command.
        /// </summary>
        private object RetryExecuteScalar(IDbCommand command, IServerComponentHost host, Exception prevEx)
        {
            try
            {
                using var connection = ObtainNewConnectionForRepository(host, prevEx);

                // Same give-up signal as the non-query path, returned as a null scalar.
                if (connection == null)
                    return null;

                command.Connection = connection;
                var now = DateTime.Now;
                object result = command.ExecuteScalar();

                RaiseAfterReadEvent(command, now);
                return result is DBNull ? null : result;
            }
            catch (Exception subEx)
            {
                RaiseBeforeEvent(subEx, command);
                throw new DbProviderException(subEx.Message, subEx);
            }
        }

        /// <summary>
        /// Executes a statement that returns a type-specific scalar result.
        /// </summary>
        /// <param name="sqlStatement">SQL statmement to execute.</param>
        /// <param name="connection">Connection object for database.</param>
        public object ExecuteScalar(string sqlStatement, IDbConnection connection)
        {
            using IDbCommand command = CreateCommand(sqlStatement, connection);
            return ExecuteScalar(command);
        }

        public object ExecuteScalar(string sqlStatement, IDbConnection connection, IDbTransaction transaction)
        {
            using (IDbCommand command = CreateCommand(sqlStatement, connection, transaction))
            {
                return ExecuteScalar(command);
            }
        }

        /// <summary>
        /// Executes a statement that returns a type-specific scalar result.
        /// </summary>
        /// <param name="sqlStatement">SQL statement to execute.</param>
        /// <param name="dbInfo">Struct for database server to look into.</param>
        public object ExecuteScalar(string sqlStatement, DatabaseInfo dbInfo)
        {
            try
            {
                using var connection = CreateAndOpenConnection(dbInfo);
                return ExecuteScalar(sqlStatement, connection);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns a datatable for the given query.
        /// </summary>
        /// <param name="queryText">SQL to return the datatable for.</param>
        /// <param name="dbInfo">Struct for database server to look into.</param>
        /// <returns>The resulting datatable.</returns>
        protected DataTable GetDataTable(string queryText, DatabaseInfo dbInfo)
        {
            using var connection = CreateAndOpenConnection(dbInfo);
            return GetDataTable(queryText, connection);
        }

        /// <summary>
        /// Returns a datatable for the given query.
        /// </summary>
        /// <param name="queryText">SQL to return the datatable for.</param>
        /// <param name="connection">Connection object for database</param>
        /// <returns>The resulting datatable.</returns>
        protected virtual DataTable GetDataTable(string queryText, IDbConnection connection)
        {
            try
            {
                using IDbCommand command = CreateCommand(queryText, connection);
                using var adapter = (DbDataAdapter)CreateDataAdapter();
                DataSet dataSet = new DataSet();
                adapter.SelectCommand = (DbCommand)command;
                adapter.Fill(dataSet);
                return dataSet.Tables[0];
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex, queryText, IsRepositoryConnection(connection));
            }
        }

        /// <summary>
        /// Returns data reader for a given command with provided connection and transaction.
        /// </summary>
        /// <param name="command">The command object to hydrate.</param>
        /// <param name="connection">The connection object to inject into the command.</param>
        /// <param name="transaction">Transaction within which to execute the command.</param>
        public IDataReader ExecuteReader(IDbCommand command, IDbConnection connection, IDbTransaction transaction = null)
        {
            command.Connection = connection;
            // Here the transaction is always replaced, even with null.
            command.Transaction = transaction;

            return ExecuteReader(command);
        }

        /// <summary>
        /// Returns data reader for a given command with provided connection and transaction.
        /// </summary>
        /// <param name="command">The command to operate on.</param>
        /// <param name="behavior">Command behavior to to set prior to executing.</param>
        public IDataReader ExecuteReader(IDbCommand command, CommandBehavior behavior)
        {
            if (command.Connection == null)
            {
                throw new DbProviderException(
                    $"Connection is not set for the command {command.CommandText}");
            }

            try
            {
                var now = DateTime.Now;

                var reader = command.ExecuteReader();

                RaiseAfterReadEvent(command, now);

                return reader;
            }
            catch (Exception ex)
            {
                RaiseBeforeEvent(ex, command);

                // Same retry rule as ExecuteScalar: only RepositoryRead connections outside a
                // transaction get a second attempt on a new connection.
                if (ActiveConnections.GetRepositoryUsage(command.Connection) !=
                    HostConnectionUsage.RepositoryRead || command.Transaction is not null)
                {
                    throw new DbProviderException(ex.Message, ex, command.CommandText,
                        IsRepositoryConnection(command.Connection));
                }

                var host = ActiveConnections.GetHost(command.Connection);
                CloseConnection(command.Connection);

                if (host != null)
                    return RetryExecuteReader(command, host, ex);

                throw;
            }
        }

        private IDataReader RetryExecuteReader(IDbCommand command, IServerComponentHost host, Exception prevEx)
        {
            if (command.Connection == null)
            {
                throw new DbProviderException(
                    $"Connection is not set for the command {command.CommandText}");
            }

            try
            {
                // The new connection stays open for the returned reader and is closed when the
                // reader is closed.
                var connection = ObtainNewConnectionForRepository(host, prevEx);

                // Unlike the scalar and non-query paths, a null connection here becomes an
                // exception, because there is no neutral reader to return.
                if (connection == null)
                {
                    throw new DbProviderException(
                        $"Connection is not set for the command {command.CommandText}");
                }

                command.Connection = connection;
                var now = DateTime.Now;

                var reader = command.ExecuteReader(CommandBehavior.CloseConnection);

                RaiseAfterReadEvent(command, now);

                return reader;
            }
            catch (Exception ex)
            {
                CloseConnection(command.Connection);
                RaiseBeforeEvent(ex, command);
                throw new DbProviderException(ex.Message, ex, command.CommandText,
                    IsRepositoryConnection(command.Connection));
            }
        }

        /// <summary>
        /// Creates a DbProviderException with additional information including provider name, server and database.
        /// </summary>
        /// <param name="ex">The original exception that occured.</param>
        /// <param name="connection">The connection object.</param>
        /// <param name="command">The command object.</param>
        /// <param name="message">The error message to include in the exception instead of the original exception message.</param>
        protected DbProviderException BuildException(Exception ex, IDbConnection connection, IDbCommand command = null,
            string message = null)
        {
            DbProviderErrorContext context = new DbProviderErrorContext(ex, connection, command, IsRepositoryConnection(connection));

            if (message != null)
                context.Message = message;

            return new DbProviderException(context.Message, ex) { ErrorContext = context };
        }

        /// <summary>
        /// Sets given set of parameters with their respective values to a given command instance.
        /// </summary>
        /// <param name="command">The command object to set parameters for.</param>
        /// <param name="names">Array of parameter names.</param>
        /// <param name="values">Array of values.</param>
        /// <remarks>Used along with a CreateParameter method that returns null to build positional parameters.</remarks>
        public void SetParameterValues(IDbCommand command, string[] names, object[] values)
        {
            DbCommand dbCommand = (DbCommand)command;
            for (int i = 0; i < names.Length; i++)
            {
                // The parameter prefix is added to each name. names and values must have the same
                // length, or at least values must be as long.
                SetParameterValue(dbCommand, GetParameterName(names[i]), values[i]);
            }
        }

        /// <summary>
        /// Sets the value for a given positional parameter.
        /// </summary>
        /// <param name="command">Command object to set parameter for.</param>
        /// <param name="paramIndex">Parameter index.</param>
        /// <param name="value">Value to set the parameter to.</param>
        /// <param name="type">Data type as described in the schema of the database for the destringation of the value.</param>
        public virtual void SetParameterValue(IDbCommand command, int paramIndex, object value,DataType type = DataType.Unknown)
        {
            ((DbParameter)command.Parameters[paramIndex]).Value = ProcessParamValue(value, type) ?? DBNull.Value;
        }

        /// <summary>
        /// Sets the Parameter Value based on the Parameter Name.
        /// </summary>
        /// <param name="command">The Command on which to set value to.</param>
        /// <param name="paramName">The Name of the Parameter to set the value to.</param>
        /// <param name="value">the value to set.</param>
        public virtual void SetParameterValue(IDbCommand command, string paramName, object value)
        {
            ((DbCommand)command).Parameters[paramName].Value =
                ProcessParamValue(value, DataType.Unknown) ?? DBNull.Value;
        }

        /// <summary>
        /// Adds a new parameter to a given command and sets its type.
        /// </summary>
        /// <param name="command">Command object to add parameter to.</param>
        /// <param name="ParamName">Name of the parameter.</param>
        /// <param name="type">Type of the parameter.</param>
        public virtual void AddParameterType(IDbCommand command, string ParamName, CoreDbType type)
        {
            ((DbCommand)command).Parameters.Add(CreateParameter(ParamName, type));
        }

        public void AddParameterType(IDbCommand command, string ParamName, DataType type)
        {
            DbCommand dbCommand = (DbCommand)command;

            // The DataType is turned into its default native type first, and that type gives the
            // parameter's CoreDbType.
            IDbProviderDataType providerDataType =
                DbTypeProcessor[DbTypeProcessor.GetDefaultDbTypeSpec(type).DatabaseTypeName];

            dbCommand.Parameters.Add(CreateParameter(ParamName, providerDataType.CoreDbType));
        }

        protected virtual string DataTypeColumnName { get; } = "NATIVE_DATA_TYPE";

        protected virtual string NumericPrecisionColumnName { get; } = "NUMERIC_PRECISION";

        protected virtual string DateTimePrecisionColumnName { get; } = "DATETIME_PRECISION";

        protected virtual string NumericScaleColumnName { get; } = "NUMERIC_SCALE";

        protected virtual string MaxCharacterSizeColumnName { get; } = "CHARACTER_MAXIMUM_LENGTH";

        protected virtual string MaxBinaryDataSizeColumnName { get; } = "BINARY_MAXIMUM_LENGTH";

        /// <summary>
        /// Indicates whether names in queries of such platforms need to be surrounded by quotation marks in cases of special characters embedded.
        /// </summary>
        public bool ColumnNeedQuotes { get; set; }

        /// <summary>
        /// Indicates whether the provider supports database change data capture.
        /// </summary>
        public bool SupportsDatabaseCdc { get; set; }


        protected virtual TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo,
            IDbConnection connection)
        {
            if (string.IsNullOrEmpty(table.Schema))
            {
                table.Schema = Convert.ToString(row["TABLE_SCHEMA"]);
            }

            TableColumn column = new TableColumn();
            FillColumnName(column);
            FillProvider(column, dbInfo);
            column.DbDataTypeName = GetDbDataType(row);

            // Identity must be read before the type is resolved, because it changes
            // DbDataTypeName. Scale and length must be set before SetDataType, which uses them.
            FillIdentity(column);
            FillSequence(column);
            FillNumericScale(column);
            FillLength(row, column);
            SetDataType(column, dbInfo);
            FillNullable(column);
            FillDefault(column);
            return column;

            void FillProvider(TableColumn column, DatabaseInfo dbInfo)
            {
                column.DbProviderType = dbInfo.DataProvider;
            }

            void FillNumericScale(TableColumn column)
            {
                if (!IsDBNull(row, NumericScaleColumnName))
                    column.DecimalLength = Convert.ToInt32(row[NumericScaleColumnName]);
            }

            void FillIdentity(TableColumn column)
            {
                // Type names that include IDENTITY mark the column as system generated. The word
                // and the character before it are cut off. For example, "int identity" becomes
                // "int". This needs at least one character before the word.
                if (column.DbDataTypeName.ToUpper().Contains("IDENTITY"))
                {
                    column.IsSystemGenerated = true;
                    int ind = column.DbDataTypeName.ToLower()
                        .IndexOf("identity", JaldaLinContext.Comparers.CaseSensitiveStringComparison);
                    column.DbDataTypeName = column.DbDataTypeName.Substring(0, ind - 1).Trim();
                }
                else if (row.Table.Columns.Contains("is_identity"))
                {
                    // When the type name does not show it, an is_identity column set to "YES"
                    // marks identity.
                    column.IsSystemGenerated = Convert.ToString(row["is_identity"]) == "YES";
                }
            }

            void FillSequence(TableColumn column)
            {
                column.Sequence = Convert.ToInt32(row["ORDINAL_POSITION"]);
            }

            void FillColumnName(TableColumn column)
            {
                column.Name = Convert.ToString(row["COLUMN_NAME"]);
            }

            void FillDefault(TableColumn column)
            {
                if (row.Table.Columns.Contains("COLUMN_DEFAULT") && row["COLUMN_DEFAULT"] is not DBNull)
                {
                    var defValue = Convert.ToString(row["COLUMN_DEFAULT"]);

                    column.DBDefaultValue = GetDBDefaultValue(defValue);
                }
            }

            void FillNullable(TableColumn column)
            {
                if (row["IS_NULLABLE"] is string allowsNull)
                {
                    // IS_NULLABLE may be text ("YES" or "Y", in any case) or a boolean. Any other
                    // text counts as not nullable.
                    column.AllowsNull = allowsNull.ToUpper() is "YES" or "Y";
                }
                else
                {
                    column.AllowsNull = Convert.ToBoolean(row["IS_NULLABLE"]);
                }
            }
        }

        protected bool IsDBNull(DataRow row, string column)
        {
            // A missing schema column is treated like DBNull, so optional columns can be read
            // safely.
            return !row.Table.Columns.Contains(column) || Convert.IsDBNull(row[column]);
        }

        protected virtual void FillLength(DataRow row, TableColumn column)
        {
            // The first usable size wins: a non-zero numeric precision, then the maximum character
            // length (even 0), then a non-zero datetime precision. Otherwise Length is left
            // unchanged.
            if (!IsDBNull(row, NumericPrecisionColumnName) && Convert.ToInt64(row[NumericPrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[NumericPrecisionColumnName]);
                return;
            }

            if (!IsDBNull(row, MaxCharacterSizeColumnName))
            {
                column.Length = Convert.ToInt64(row[MaxCharacterSizeColumnName]);
                return;
            }

            if (!IsDBNull(row, DateTimePrecisionColumnName) && Convert.ToInt64(row[DateTimePrecisionColumnName]) != 0)
            {
                column.Length = Convert.ToInt64(row[DateTimePrecisionColumnName]);
            }
        }

        public virtual string GetDBDefaultValue(string defaultValue)
        {
            return defaultValue;
        }

        /// <summary>
        /// Converts a DocumentColumnModel's type to a database specific type definition
        /// </summary>
        public virtual string GetColumnTypeString(IColumn column)
        {
            return DbTypeProcessor.GetColumnTypeString(column);
        }

        /// <summary>
        /// Formats a DateTime value in a database-specific format.
        /// </summary>
        public virtual string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // DateTime.MinValue stands for "no value" and is written as null. Other values use
            // millisecond precision, for example '2001-02-03 04:05:06.789'.
            return dateTime == DateTime.MinValue
                ? "null"
                : $"'{dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)}'";
        }

        /// <summary>
        /// Formats a DateTime value in a database-specific format removing time portion.
        /// </summary>
        public virtual string GetDateString(DateTime dateTime)
        {
            return GetDateTimeString(dateTime);
        }

        public virtual IEnumerable<DataType> GetSupportedDataTypes()
        {
            return DataType.Any.GetDbDataTypes();
        }

        public RowStatus[] ExecuteBulkCommand(IDbCommand command, int rowCount)
        {
            try { return ExecuteArrayBindCommand(command, rowCount); }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorInBulkCommand_P0.Text, ex.Message), ex);
            }
            finally
            {
                // Parameter values are always cleared, even on failure, so bound arrays are not
                // kept for the next batch.
                foreach (IDataParameter item in command.Parameters)
                {
                    item.Value = null;
                }
            }
        }

        public virtual void ExecuteBulkCommandInsert(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {

            try
            {
                ExecuteBulkCopyCommand(connection, transaction, options);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Messages.ErrorInBulkInsertCommand_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// This method changes the PROVIDERTYPE, and NATIVETYPE of the  column.
        /// </summary>
        /// <param name="column">The column who's data type needs to change based on the change in provider.</param>
        /// <param name="tableInfo"></param>
        public virtual void ChangeProvider(IColumn column, TableInfo tableInfo)
        {

            DbTypeProcessor.ChangeProvider(column, tableInfo, ProviderType);

        }


        /// <summary>
        /// This method Set the PROVIDER Specific datatype, and NATIVETYPE of the  column based on .net type
        /// </summary>
        /// <param name="column">The column.</param>
        public virtual void SetDefaultDbType(IColumn column)
        {
            DbTypeProcessor.SetDataTypeFromDbSchemaType(column, null);
        }

        public void ChangeProvider(IList columnList, TableInfo tableInfo)
        {
            EnsureUniqueColumnNames(columnList);

            foreach (IColumn column in columnList)
            {
                ChangeProvider(column, tableInfo);
            }
        }

        private void EnsureUniqueColumnNames(IList columnList)
        {

            for (int i = 0; i < columnList.Count; i++)
            {
                IColumn column = (IColumn)columnList[i];
                var currentColumnName = column.Name;

                // Invalid names are made valid first, and only then checked for duplicates. This
                // way two names that differ only in invalid characters still end up distinct.
                var proposedColumnName = IsColumnNameValid(currentColumnName)
                    ? currentColumnName
                    : Common.MakeValidName(currentColumnName, MaxColumnNameLength);

                // Columns are renamed in order, so a later column is compared with the names
                // already given to earlier ones.
                column.Name = IsColumnDuplicated(columnList, proposedColumnName, i)
                    ? AssignUniqueName(columnList, proposedColumnName, i)
                    : proposedColumnName;
            }
        }

        private bool IsColumnDuplicated(IList columnList, string proposedName, int columnIndex)
        {
            for (int i = 0; i < columnList.Count; i++)
            {
                IColumn column = (IColumn)columnList[i];
                if (i != columnIndex && column.Name == proposedName)
                    return true;
            }

            return false;
        }

        private string AssignUniqueName(IList columnList, string proposedName, int columnIndex)
        {
            // Shorten the proposed name if adding 3 extra digits would exceed maximum.
            string newColumnName = proposedName;
            // Room is kept for a suffix of "_" and digits. A limit of 0 or less means no limit, so
            // the name is not cut. For example, with a limit of 10, a proposed name of
            // "CustomerId" becomes "Custome", then "Custome_0".
            if (newColumnName.Length + 3 > MaxColumnNameLength && MaxColumnNameLength > 0)
            {
                newColumnName = newColumnName.Substring(0, MaxColumnNameLength - 3);
            }

            string columnName;
            var index = 0;
            // The counter starts at 0 and goes up until the name matches no other column. The
            // column itself, at columnIndex, is not compared with itself.
            do
            {
                columnName = newColumnName + "_" + index;
                index++;
            } while (IsColumnDuplicated(columnList, columnName, columnIndex));

            return columnName;
        }


        public string[] GetForeignKeyRestrictions(DatabaseInfo info, string tableName)
        {
            throw new NotImplementedException();
        }

        protected virtual string GetDbDataType(DataRow row)
        {
            var dataType = Convert.ToString(row[DataTypeColumnName]);
            // Everything in parentheses is removed from the native type name. For example,
            // "varchar(50)" becomes "varchar".
            string regexPattern = "\\([^)]+\\)";
            return Regex.Replace(dataType, regexPattern, "");
        }

        protected void SetDataType(IColumn column, DatabaseInfo dbInfo)
        {
            DbTypeProcessor.SetDataTypeFromDbSchemaType(column, dbInfo);
        }

        protected virtual void SetColumnDataType(IColumn column, IDbProviderDataType dbDataType, DatabaseInfo dbInfo)
        {
            DbTypeProcessor.SetDataType(column, dbDataType, dbInfo);
        }

        public void ExecuteBulkCommandInsert(IDbConnection connection, BulkInsertOptions options)
        {
            ExecuteBulkCommandInsert(connection, null, options);
        }



        /// <summary>
        /// Executes commands using array binding
        /// </summary>
        /// <param name="command"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        private RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
        {
            return Driver.ExecuteArrayBindCommand(command, rowCount);
        }

        /// <summary>
        /// Executes data insert using ADO.NET bulk insert functionality
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        /// <param name="options"></param>
        private void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {
            Driver.ExecuteBulkCopyCommand(connection, transaction, options);
        }

        public virtual void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo,
            IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties)
        {
            Driver.BulkLoadUsingCloudStorage(connection, dbInfo, transaction, storageProperties);
        }

        public virtual string GetDropDatabaseScript(string database)
        {
            return "DROP DATABASE " + database + "\n";
        }

        public virtual void VerifyTable(VerificationContext context, Table table)
        {
            if (string.IsNullOrEmpty(table.Name))
            {
                context.Messages.Add(new VerificationError(Messages.DestinationTableNameMustBeSpecified.Text,
                    Strings.Table));
            }
            else
            {
                VerifyObjectName(context, table.Name, Strings.Table);
            }

            foreach (TableColumn column in table.Columns)
                VerifyColumn(context, column);
        }

        public virtual void VerifyColumn(VerificationContext context, IColumn column)
        {
            VerifyObjectName(context, column.Name, Strings.Column);
            VerifyDataType(context, column);
        }

        public bool IsTableNameValid(string name)
        {
            VerificationContext context = new VerificationContext();
            VerifyObjectName(context, name, Strings.Table);
            return context.Messages.Count == 0;
        }

        public bool IsColumnNameValid(string name)
        {
            VerificationContext context = new VerificationContext();
            VerifyObjectName(context, name, Strings.Column);
            return context.Messages.Count == 0;
        }

        public virtual void VerifyDataType(VerificationContext context, IColumn column)
        {
            DbTypeProcessor.VerifyDataType(context, column);
        }

        /// <summary>
        /// Verifies a database object's name.
        /// </summary>
        protected virtual void VerifyObjectName(VerificationContext context, string name, string objectType)
        {
            if (!IsNameValid(name))
            {
                string msg = $"{objectType} name <{name}> is invalid.";
                context.Messages.Add(new VerificationError(msg, objectType));
            }
        }

        /// <summary>
        /// Indicates whether a given database object name is valid.
        /// </summary>
        protected virtual bool IsNameValid(string name)
        {
            return !string.IsNullOrEmpty(name);
        }


        /// <summary>
        /// SAVES an image to the database. Might need alot of memory on some platforms depending on how they handle certain DML statements.
        /// </summary>
        /// <param name="whereClause"> kind of where clause the recordset/image will use</param>
        /// <param name="tableName">table to be used( must have an image data type)</param>
        /// <param name="reader"> Binaryreader -- no encoding</param>
        /// <param name="columnName">the column to be used in the table--must be an image</param>
        /// <param name="connection">connection to be used</param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public void WriteImage(string whereClause, string tableName, BinaryReader reader, string columnName,
            IDbConnection connection, IDbTransaction transaction)
        {
            try
            {
                string cmdText = $"UPDATE [{tableName}] SET [{columnName}] = ? WHERE {whereClause}";
                IDbCommand cmd =
                    transaction == null ? CreateCommand(cmdText, connection) : CreateCommand(cmdText, connection,
                        transaction);

                using (cmd)
                {
                    DbParameter prm = (DbParameter)CreateParameter("Image", CoreDbType.Blob);
                    prm.Size = 16;
                    cmd.Parameters.Add(prm);
                    // The BinaryReader itself is given as the parameter value, so the driver reads
                    // the stream.
                    prm.Value = reader;
                    ExecuteNonQuery(cmd);
                    // Parameters are cleared so the reader is not kept by the command after it has
                    // run.
                    cmd.Parameters.Clear();
                }
            }
            catch (DbException ex)
            {
                throw new DbProviderException(Messages.ErrorWritingImageToDatabase.Text + " " + ex.Message, ex);
            }
            catch (DbProviderException ex)
            {
                throw new DbProviderException(Messages.ErrorWritingImageToDatabase.Text + " " + ex.Message, ex);
            }
            catch (IOException ioex)
            {
                throw new DbProviderException(Messages.ErrorReadingImageFile.Text + ioex.Message, ioex);
            }
        }

        public virtual ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorGeneral(sql, this, dbInfo);
        }

        public virtual ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads image to the database. Might need alot of memory on some platforms depending on how they handle certain DML statements.
        /// </summary>
        /// <param name="whereclause"> kind of where clause the recordset/image will use</param>
        /// <param name="tableName">table to be used( must have an image data type)</param>
        /// <param name="writer"> Binarywriter -- no encoding</param>
        /// <param name="columnName">the column to be used in the table--must be an image</param>
        /// <param name="connection">connection to be used</param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public void ReadImage(string whereclause, string tableName, BinaryWriter writer, string columnName,
            IDbConnection connection, IDbTransaction transaction)
        {
            try
            {
                string cmdText = $"select {columnName} from {tableName} {whereclause} ";
                using (IDbCommand cmd = CreateCommand(cmdText, connection, transaction))
                {
                    using (IDataReader reader = ExecuteReader(cmd, CommandBehavior.SequentialAccess))
                    {
                        byte[] buffer = new byte[BufferSize]; // Instructs ADO.NET read the bytes in 64k chunks.
                        long startIndex = 0;
                        if (reader.Read())
                        {
                            // A null image writes nothing, and only the first row is read.
                            if (reader.IsDBNull(0))
                                return;

                            long len;
                            do
                            {
                                // GetBytes returns up to 64 KiB per call. Reading stops when a
                                // call returns 0 or less than a full buffer. For example, a
                                // 150,000-byte value is read as 65536, 65536 and 18928 bytes.
                                len = reader.GetBytes(0, startIndex, buffer, 0, BufferSize);
                                if (len == 0)
                                    break;
                                startIndex += len;
                                writer.Write(buffer, 0, (int)len);
                                writer.Flush();
                            } while (len == BufferSize);
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorWritingToImageFile_P0.Text, ex.Message), ex);
            }
            catch (DbProviderException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorReadingImageFromDatabase_P0.Text, ex.Message), ex);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(
                    string.Format(Messages.ErrorReadingImageFromDatabase_P0.Text, ex.Message), ex);
            }
        }

        public string ConvertNaturalLanguageToSql(DatabaseInfo dbInfo, string naturalLanguage)
        {
            // Only input that starts with '=' after trimming is sent for conversion. Everything
            // else is returned unchanged.
            if (string.IsNullOrWhiteSpace(naturalLanguage) || !naturalLanguage.Trim().StartsWith('='))
                return naturalLanguage;

            return JaldaLinContext.GetDbProviderManager().ConvertFromNaturalLanguageToSql(dbInfo, naturalLanguage);
        }

        public virtual string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return null;
        }

        public virtual IDbIdProvider CreateIdProviderAutoIncrement(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public virtual IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo)
        {
            throw new NotImplementedException();
        }

        public virtual string GetDefaultScript(string value, DataType type)
        {
            // While IgnoreDefault is true, which is its initial value, no DEFAULT clause is ever
            // added to generated columns.
            if (this.IgnoreDefault)
                return string.Empty;

            // Only a value that neither starts nor ends with a quote is treated as unquoted.
            // String defaults are then quoted with inner quotes doubled. Other values go in as
            // given, for example DEFAULT 0 or DEFAULT getdate().
            bool sqoute = !value.StartsWith("'") && !value.EndsWith("'");
            if (type is DataType.String && sqoute)
                return " DEFAULT '" + value.Replace("'", "''") + "'";
            else
                return " DEFAULT " + value;
        }

        protected void HandleNumberDbType(IColumn column)
        {
            // A column with scale 0 becomes Int32, and any other scale becomes Decimal. The system
            // type follows from that.
            column.DataType = column.DecimalLength == 0 ? DataType.Integer : DataType.Decimal;
            column.Type = column.DataType.GetSystemType();
        }

        public virtual string GetIsNullExpression(string name)
        {
            return $"{name} IS NULL and Name not LIKE 'PublishingDashboardGraphs'";
        }

        public virtual string GetSecondsDiffExpression(string startTime, string endTime)
        {
            return $"DATEDIFF(SECOND,{startTime},{endTime})";
        }

        public virtual bool AreDbInfoEqual(DatabaseInfo dbInfo1, DatabaseInfo dbInfo2)
        {
            return true;
        }

        public virtual string CastAsFloat(string value)
        {
            return $"CAST({value} as float)";
        }

        /// <summary>
        /// Generates an expression to replace 0s with null.
        /// </summary>
        /// <param name="toBeReplaced">Expression pertaining to the column of interest.</param>
        /// <param name="value">Literal to substitute in.</param>
        /// <returns></returns>
        public virtual string ReplaceNullWithValue(string toBeReplaced, string value)
        {
            return $"ISNULL(NULLIF({toBeReplaced}, 0), {value})";
        }

        /// <summary>
        /// Get the value from Reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="index"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public virtual object GetValueFromReader(IDataReader reader, int index, DataType dataType)
        {
            var value = reader.GetValue(index);

            if (value is DBNull)
            {
                return null;
            }

            // Arrays other than byte[] are returned as text separated by commas. byte[] stays
            // binary.
            if (value is Array arrayVal && value is not byte[])
            {
                return arrayVal.ToDelimitedString(",");
            }

            // Return the default case
            return value;
        }

        public virtual int GetDbTableCount(DatabaseInfo dbInfo)
        {
            SqlQuery query = new SqlQuery();

            query.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression("*")));
            query.From.Table = new SqlTable("tables", "sys");

            // Square brackets are removed from the generated SQL before it runs.
            var command = dbInfo.GetProvider().ExecuteScalar(dbInfo.GenerateSql(query).Replace("[", "").Replace("]", ""),
                dbInfo);

            return Convert.ToInt32(command);
        }

        /// <summary>
        /// Platform specific approximate equality operator for vector columns.
        /// </summary>
        /// <param name="vectorColumnName">Name of the column to compare against with our target vector provided as parameter.</param>
        /// <param name="oper">Operator to use for proximity comparison.</param>
        /// <returns></returns>
        public virtual SqlExpression BuildVectorValueExpression(string vectorColumnName,
            VectorComparisonOperatorType oper)
        {
            // The vector operator is cast straight to the binary operator type, so both enums must
            // keep the same values.
            var newOper = (SqlBinaryOperatorType) oper;
            SqlExpression expr = new SqlBinaryOperator(new SqlColumn(vectorColumnName),
                new SqlSnippetExpression(GetParameterMarker(vectorColumnName)), newOper);

            // The comparison is wrapped as 1 = (column op marker), so it can be used where a
            // predicate is needed.
            expr = new SqlParantheses(expr);
            expr =
                new SqlBinaryOperator(new SqlConstant(1), expr, SqlBinaryOperatorType.Equal);
            return expr;
        }

        public virtual void SetValue<T>(SqlColumn column, object obj, IDataReader reader, PropertyInfo info,
            DatabaseInfo dbInfo)
        {
            object value;
            // Npgsql returns timestamp-with-time-zone columns as DateTime through the indexer, so
            // DateTimeOffset is read with a typed call. Null stays null.
            if (info.PropertyType == typeof(DateTimeOffset))
            {
                if (reader is Npgsql.NpgsqlDataReader npgsqlReader)
                {
                    var ordinal = reader.GetOrdinal(column.Name);
                    value = npgsqlReader.IsDBNull(ordinal) ? null : npgsqlReader.GetFieldValue<DateTimeOffset>(ordinal);
                }
                else
                {
                    value = reader[column.Name];
                }
            }
            else if (info.PropertyType == typeof(float[]) && reader is Npgsql.NpgsqlDataReader)
            {
                // For Npgsql vectors, reader[column.Name] throws due to unsupported type OID.
                // Return an empty array as placeholder.
                value = Array.Empty<float>();
            }
            else
            {
                value = reader[column.Name];
            }

            // Null and DBNull leave the property unchanged and do not reset it.
            if(value is null || value is DBNull)
            {
                return;
            }

            // The property's marker decides how the value is read: XML, then JSON, then ToString,
            // then the property type. The order matters when several apply.
            object final;
            if (PersisterSqlCodeDomBuilder.IsXml(info))
            {
                final = GetXmlValue(value as string, info);
            }
            else if (PersisterSqlCodeDomBuilder.IsJson(info))
            {
                final = GetJsonValue(value as string, info);
            }
            else if (PersisterSqlCodeDomBuilder.IsToString(info))
            {
                final = value.ToString();
            }
            else if (info.PropertyType.IsEnum)
            {
                final = GetEnumValue<T>(value, info, dbInfo);
            }
            else if(info.PropertyType == typeof(EncryptedString))
            {
                final = new EncryptedString { E = value.ToString() };
            }
            else if (info.PropertyType == typeof(Guid))
            {
                final = Guid.Parse(value.ToString());
            }
            else if (info.PropertyType == typeof(float[]))
            {
                if (value is float[] floatArray)
                {
                    final = floatArray;
                }
                // Handle Pgvector.Vector type via reflection, as it doesn't implement IEnumerable<float>.
                else if (value?.GetType().FullName == "Pgvector.Vector")
                {
                    var toArrayMethod = value.GetType().GetMethod("ToArray");
                    if (toArrayMethod != null)
                    {
                        final = toArrayMethod.Invoke(value, null);
                    }
                    else
                    {
                        throw new InvalidOperationException("ToArray method not found on Pgvector.Vector type");
                    }
                }
                // Handle raw byte[] data
                else if (value is byte[] byteArray)
                {
                    float[] floats = new float[byteArray.Length / sizeof(float)];
                    Buffer.BlockCopy(byteArray, 0, floats, 0, floats.Length * sizeof(float));
                    final = floats;
                }
                else
                {
                    final = Convert.ChangeType(value, typeof(float[]));
                }
            }
            else if (info.PropertyType.IsGenericType &&
                     info.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                final = Convert.ChangeType(value, info.PropertyType.GetGenericArguments()[0]);
            }
            else
            {
                final = Convert.ChangeType(value, info.PropertyType);
            }
            info.SetValue(obj, final);
        }

        private object GetXmlValue(string value, PropertyInfo info)
        {
            return PersisterSqlCodeDomBuilder.IsCompressedXml(info)
                ? XmlConverter.XmlCompressedBase64ToClassObject(value, info.PropertyType)
                : XmlConverter.XmlToClassObject(value, info.PropertyType);
        }

        private object GetEnumValue<T>(object value, PropertyInfo info, DatabaseInfo dbInfo)
        {
            try
            {
                // Depending on the mapping, an enum is stored either as its number or as its name.
                return new PersisterSqlCodeDomBuilder(typeof(T), dbInfo).IsUseEnumValue(info)
                    ? Enum.ToObject(info.PropertyType,
                        Convert.ToInt32(value))
                    : Enum.Parse(info.PropertyType,
                        value.ToString());
            }
            catch (ArgumentException)
            {
                return EnumProcessor.GetValueForDescription(info.PropertyType,
                    Convert.ToString(value?.ToString()));
            }
        }
        private object GetJsonValue(string value, PropertyInfo info)
        {
            // Empty JSON gives a new default instance, which needs a parameterless constructor,
            // instead of null.
            return string.IsNullOrWhiteSpace(value)
                    ? Activator.CreateInstance(info.PropertyType)
                    : System.Text.Json.JsonSerializer.Deserialize(value, info.PropertyType);
        }

        private static IEventManager EventManager => JaldaLinContext.EventManager;

        private void RaiseBeforeEvent(Exception ex, IDbCommand command)
        {
            SqlCommandFailedEvent evt = new SqlCommandFailedEvent(
                new ErrorInfo(ex)
                {
                    Message = string.Format(Messages.ErrorExecutingCommand_P0_P1.Text, command.CommandText, ex.Message)
                }, null);
            EventManager.RaiseEvent(evt);
        }

        private void RaiseAfterWriteEvent(IDbCommand command, int rowsAffected, DateTime startTime)
        {
            var evt = new SqlCommandExecutedEvent(command.CommandText)
            {
                RecordsAffected = rowsAffected, Started = startTime, Ended = DateTime.Now
            };
            // The read and write events include connection info only when the connection has a
            // connection string.
            SetDbInfo(command.Connection, evt);

            EventManager.RaiseEvent(evt);
        }

        private void SetDbInfo(IDbConnection connection, DatabaseEvent @event)
        {
            if (connection?.ConnectionString is { } connString)
            {
                @event.DbInfo = new MinimalDatabaseInfo(this, connString);
            }
        }

        private void RaiseAfterReadEvent(IDbCommand command, DateTime startTime)
        {
            var evt = new DatabaseReadEvent(command.CommandText) { Started = startTime, Ended = DateTime.Now };
            SetDbInfo(command.Connection, evt);
            EventManager.RaiseEvent(evt);
        }
    }
}
