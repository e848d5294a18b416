/*
 * Stands in for a database provider and driver-settings object without touching any database.
 * Every method body throws NotImplementedException, and so does reading IsNotReleased, so any call
 * path into those members ends in that exception. The properties are the only usable behavior.
 * HandleDateTimeAsTimeStamp and HasRebex read false, getter-only auto-properties keep their type's
 * default, and settable ones hold whatever a caller assigns. No member reads another, so setting a
 * flag changes nothing but that flag's own value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;

namespace Selmerel.Core.DatabaseMocker
{
    /// <summary>
    /// Implements both IDbProvider and IDbDriverSetting, so one instance can be passed wherever
    /// either is expected; the class declares no fields, so all its state lives in the
    /// auto-properties.
    /// </summary>
    public class MockDbProvider : IDbProvider, IDbDriverSetting
    {
        /// <summary>
        /// Getter-only with an initializer and no setter, so it reads false for the whole life of
        /// every instance.
        /// </summary>
        public bool HandleDateTimeAsTimeStamp { get; } = false;

        /// <summary>
        /// Starts false and keeps whatever a caller assigns; no member of this class reads it back.
        /// </summary>
        public bool UseDatabaseCopy { get; set; }

        /// <summary>
        /// Expression-bodied, so it evaluates to false on every read and cannot be assigned.
        /// </summary>
        public bool HasRebex => false;

        /// <summary>
        /// Throws before reading connection, info or tableInfo, so the outcome is the same for any
        /// argument, including null, and no restriction array is ever returned.
        /// </summary>
        public string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Never reads info, so even a fully populated DatabaseInfo yields the exception rather
        /// than a connection string.
        /// </summary>
        public string GetConnectionString(DatabaseInfo info)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No type-name lookup happens: every databaseTypeName, recognised or not, empty or null,
        /// ends in the same exception.
        /// </summary>
        public Type GetSystemType(string databaseTypeName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// dbInfo is left untouched, since the exception is thrown before any of its members is
        /// read or written.
        /// </summary>
        public void BuildDataBaseInfoWithConnectionString(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Settable like UseDatabaseCopy. The getter-only auto-properties from here on have no
        /// initializer, and no constructor assigns them, so each returns its type's default: false
        /// for bool, 0 for int and null for strings and arrays.
        /// </summary>
        public bool SupportsProfiling { get; set; }
        /// <summary>
        /// Reads null, so concatenation treats it as empty, for example ParameterPrefix + "Id"
        /// gives "Id", while calling any method on it throws NullReferenceException.
        /// </summary>
        public string ParameterPrefix { get; }
        public bool ForInternalUseOnly { get; set; }
        public bool IgnoreDefault { get; set; }
        /// <summary>
        /// Both maximum lengths read 0, so a check of the form name.Length &lt;= MaxTableNameLength
        /// fails for any non-empty name; for example 5 &lt;= 0 is false.
        /// </summary>
        public int MaxTableNameLength { get; }
        public int MaxColumnNameLength { get; }
        public bool SupportsHierarchicalQuery { get; }
        public bool BooleanIsInteger { get; }
        public bool SupportsMappableConnectionString { get; }
        public bool SupportMultipleLongTypes { get; }
        /// <summary>
        /// Left null rather than empty, so iterating it with foreach throws NullReferenceException.
        /// </summary>
        public ConnectInfoPropertyTypes[] ParameterableProperties { get; }

        /// <summary>
        /// The adapter is never wrapped in a command builder, and the call fails before any object
        /// is returned.
        /// </summary>
        public object ApplyCommandBuilder(IDataAdapter DataAdapter)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This and the two classifiers below share one outcome: no CoreDbType value is ever
        /// reported as long, blob or deprecated, and none is reported as not being so either.
        /// </summary>
        public bool IsLongDataType(CoreDbType dataType)
        {
            throw new NotImplementedException();
        }

        public bool IsBlobDataType(CoreDbType dataType)
        {
            throw new NotImplementedException();
        }

        public bool IsDeprecatedDataType(CoreDbType dataType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No comparison is made, so even the same DatabaseInfo passed twice, or two nulls, throws
        /// instead of returning true.
        /// </summary>
        public bool AreDbInfoEqual(DatabaseInfo dbInfo1, DatabaseInfo dbInfo2)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Overload resolution: a two-argument call GetDatabaseString(val, info) binds here through
        /// the optional dbInfo, while supplying the bool selects the next overload; both throw.
        /// </summary>
        public string GetDatabaseString(object val, DatabaseInfo dbInfo = null)
        {
            throw new NotImplementedException();
        }

        public string GetDatabaseString(object val, DatabaseInfo dbInfo, bool stringHasSingleQuotes)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// val is never mapped to a database null; nothing in this class returns DBNull.Value.
        /// </summary>
        public object GetDatabaseNull(object val)
        {
            throw new NotImplementedException();
        }

        public string GetDatabaseTypeName(IColumn column)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// includeDatabase defaults to true, but the body throws before either argument is read, so
        /// the flag has no effect.
        /// </summary>
        public string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws whether or not the column would pass, so this method can never report any input
        /// as valid.
        /// </summary>
        public void VerifyColumn(VerificationContext context, IColumn column)
        {
            throw new NotImplementedException();
        }

        public void VerifyDatabaseInfo(DatabaseInfo info)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Behaves exactly like the single-argument overload above; checkForDatabase is never
        /// consulted.
        /// </summary>
        public void VerifyDatabaseInfo(DatabaseInfo info, bool checkForDatabase)
        {
            throw new NotImplementedException();
        }

        public void VerifyTable(VerificationContext context, Table table)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither this nor GetParameterName formats its argument, and ParameterPrefix is null, so
        /// this class offers no way to produce parameter text.
        /// </summary>
        public string GetParameterMarker(string name)
        {
            throw new NotImplementedException();
        }

        public string GetParameterName(string nameSuffix)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// dbInfo defaults to null here, while GetTimestampString and GetDateString take only the
        /// DateTime. All three throw for any value, DateTime.MinValue included, so no date literal
        /// is ever produced.
        /// </summary>
        public string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            throw new NotImplementedException();
        }

        public string GetTimestampString(DateTime dateTime)
        {
            throw new NotImplementedException();
        }

        public string GetDateString(DateTime dateTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not an iterator method, since it contains no yield, so the exception is raised at the
        /// call itself rather than on first enumeration, and no empty sequence is handed out.
        /// </summary>
        public IEnumerable<DataType> GetSupportedDataTypes()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither ChangeProvider overload, for one column or for an IList of columns, alters the
        /// column or tableInfo it is given.
        /// </summary>
        public void ChangeProvider(IColumn column, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public void ChangeProvider(IList columnList, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public void SetDefaultDbType(IColumn column)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Name validation never answers: an empty string, null or any other name yields neither
        /// true nor false, and GetTableNameValid behaves the same.
        /// </summary>
        public bool IsColumnNameValid(string name)
        {
            throw new NotImplementedException();
        }

        public bool IsTableNameValid(string name)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// dataType defaults to DataType.Unknown. value is not converted whatever type is supplied,
        /// and it is not returned unchanged either.
        /// </summary>
        public object ProcessParamValue(object value, DataType dataType = DataType.Unknown)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The factories from here to CreateIdProviderSequence return no generator, CDC provider or
        /// id provider. Because they throw rather than return null, a null check placed after the
        /// call is never reached.
        /// </summary>
        public ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase dom, DatabaseInfo dbInfo = null)
        {
            throw new NotImplementedException();
        }

        public ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No default schema is reported, not even an empty string.
        /// </summary>
        public string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public IDbIdProvider CreateIdProviderAutoIncrement(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The SQL fragment builders through ReplaceNullWithValue never quote or combine their
        /// string inputs; for example, GetSecondsDiffExpression("a", "b") yields the exception, not
        /// an expression.
        /// </summary>
        public string GetIsNullExpression(string name)
        {
            throw new NotImplementedException();
        }

        public string GetSecondsDiffExpression(string startTime, string endTime)
        {
            throw new NotImplementedException();
        }

        public string CastAsFloat(string value)
        {
            throw new NotImplementedException();
        }

        public string ReplaceNullWithValue(string toBeReplaced, string value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No count comes back, so a result of 0 tables cannot be observed; callers only ever see
        /// the exception.
        /// </summary>
        public int GetDbTableCount(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// naturalLanguage is not translated; every input, an empty string included, throws.
        /// </summary>
        public string ConvertNaturalLanguageToSql(DatabaseInfo dbInfo, string naturalLanguage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// obj is not modified through info, and reader is neither read nor advanced.
        /// </summary>
        public void SetValue<T>(SqlColumn column, object obj, IDataReader reader, PropertyInfo info, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No IDbConnection is ever created, opened, closed or switched by this provider. The
        /// optional host and hostUsage of CreateAndOpenConnection default to null and
        /// HostConnectionUsage.None.
        /// </summary>
        public IDbConnection CreateConnection(DatabaseInfo dbinfo)
        {
            throw new NotImplementedException();
        }

        public IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo, IServerComponentHost host = null,
            HostConnectionUsage hostUsage = HostConnectionUsage.None)
        {
            throw new NotImplementedException();
        }

        public void OpenConnection(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Because this throws as well, a caller that closes the connection in a finally block
        /// after an earlier failure has its original exception replaced by NotImplementedException.
        /// </summary>
        public void CloseConnection(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes a raw connect string instead of a DatabaseInfo, and it likewise yields no
        /// connection, whatever the string holds.
        /// </summary>
        public IDbConnection CreateConnection(string connectString)
        {
            throw new NotImplementedException();
        }

        public void ChangeDatabase(IDbConnection connection, string newDatabaseName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The server version is never read, and no string, whether null or empty, comes back.
        /// </summary>
        public string GetServerVersion(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Getter-only with no assignment, so it holds its type's default for the life of the
        /// instance.
        /// </summary>
        public DbProviderPushdownInfo PushdownInfo { get; }

        /// <summary>
        /// connection is never inspected, so no input is ever reported as a repository connection
        /// or as not one.
        /// </summary>
        public bool IsRepositoryConnection(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// isolationLevel defaults to IsolationLevel.Unspecified. No IDbTransaction is returned,
        /// and nothing in this class constructs a MockTransaction.
        /// </summary>
        public IDbTransaction BeginTransaction(IDbConnection con, string trxName,
            IsolationLevel isolationLevel = IsolationLevel.Unspecified)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Rolling back or committing throws before transaction is used, so trxName is never
        /// matched against anything.
        /// </summary>
        public void RollBackTransaction(IDbTransaction transaction, string trxName)
        {
            throw new NotImplementedException();
        }

        public void CommitTransaction(IDbTransaction transaction, string trxName)
        {
            throw new NotImplementedException();
        }

        public IDbCommand CreateCommand(string commandText)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A call with only text and a connection binds to this overload through its defaulted
        /// transaction, because the DatabaseInfo overload below has no default; every CreateCommand
        /// overload throws.
        /// </summary>
        public IDbCommand CreateCommand(string commandText, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            throw new NotImplementedException();
        }

        public IDbCommand CreateCommand()
        {
            throw new NotImplementedException();
        }

        public IDbCommand CreateCommand(string commandText, IDbConnection connection, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction,
            DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// None of the three CreateDataAdapter overloads creates an adapter, so this provider never
        /// supplies one to ApplyCommandBuilder or to the Fill methods.
        /// </summary>
        public IDataAdapter CreateDataAdapter()
        {
            throw new NotImplementedException();
        }

        public IDataAdapter CreateDataAdapter(IDbCommand selectCommand)
        {
            throw new NotImplementedException();
        }

        public IDataAdapter CreateDataAdapter(string commandText, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The Fill overloads return no row count and leave ds or dt unchanged. startRow and
        /// totalRow in the paged overload are not checked, so even negative values give this same
        /// exception rather than an argument error.
        /// </summary>
        public int FillDataSet(IDataAdapter dbadapter, IDbCommand cmd, DataSet ds, string srcTable)
        {
            throw new NotImplementedException();
        }

        public int FillDataSet(IDataAdapter dbadapter, DataSet ds, string srcTable)
        {
            throw new NotImplementedException();
        }

        public int FillDataTable(IDataAdapter dbadapter, IDbCommand cmd, DataTable dt)
        {
            throw new NotImplementedException();
        }

        public int FillDataSet(IDataAdapter dbAdapter, DataSet ds)
        {
            throw new NotImplementedException();
        }

        public int FillDataSet(IDataAdapter dbadapter, DataSet ds, int startRow, int totalRow, string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Changes held in ds are not written back, and TableName is never looked up.
        /// </summary>
        public void UpdateDataAdapter(IDataAdapter dbadapter, DataSet ds, string TableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No ExecuteReader overload produces a reader; behavior flags and the optional transaction
        /// are never applied.
        /// </summary>
        public IDataReader ExecuteReader(IDbCommand command)
        {
            throw new NotImplementedException();
        }

        public IDataReader ExecuteReader(IDbCommand command, CommandBehavior behavior)
        {
            throw new NotImplementedException();
        }

        public IDataReader ExecuteReader(IDbCommand command, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every ExecuteNonQuery overload throws instead of returning an affected-row count, so no
        /// count, not even 0 or -1, can be observed.
        /// </summary>
        public int ExecuteNonQuery(IDbCommand command)
        {
            throw new NotImplementedException();
        }

        public int ExecuteNonQuery(string commandText, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public int ExecuteNonQuery(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The statement list is never iterated, so an empty or null list throws exactly like a
        /// full one.
        /// </summary>
        public void ExecuteBatch(List<string> commandText, IDbConnection connection, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The bulk paths return no RowStatus array. rowCount is not used, and records is never
        /// advanced, so the enumerator keeps its position.
        /// </summary>
        public RowStatus[] ExecuteBulkCommand(IDbCommand command, int rowCount)
        {
            throw new NotImplementedException();
        }

        public RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records, BulkInsertOptions options,
            IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public void ExecuteBulkCommandInsert(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No ExecuteScalar overload returns a value, so a caller cannot distinguish a null result
        /// from a DBNull result through this provider.
        /// </summary>
        public object ExecuteScalar(IDbCommand cmd)
        {
            throw new NotImplementedException();
        }

        public object ExecuteScalar(string commandText, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public object ExecuteScalar(string commandText, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public object ExecuteScalar(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The parameter factories return nothing; parameterName, obvalue, type and size are not
        /// stored anywhere.
        /// </summary>
        public IDataParameter CreateParameter()
        {
            throw new NotImplementedException();
        }

        public IDataParameter CreateParameter(string parameterName, object obvalue)
        {
            throw new NotImplementedException();
        }

        public IDataParameter CreateParameter(string parameterName, CoreDbType type)
        {
            throw new NotImplementedException();
        }

        public IDataParameter CreateImageParameter(string parameterName, int size)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Overload choice follows the static type of the third argument, CoreDbType here and
        /// DataType below; both leave the command's parameters unchanged.
        /// </summary>
        public void AddParameterType(IDbCommand command, string ParamName, CoreDbType type)
        {
            throw new NotImplementedException();
        }

        public void AddParameterType(IDbCommand command, string parameterName, DataType type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// names and values are never paired, so mismatched lengths, such as two names and three
        /// values, raise no argument error, only this exception.
        /// </summary>
        public void SetParameterValues(IDbCommand command, string[] names, object[] values)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The command parameter is named coommand. type defaults to DataType.Unknown, whereas the
        /// name-based overload below takes no type at all.
        /// </summary>
        public void SetParameterValue(IDbCommand coommand, int paramIndex, object value,
            DataType type = DataType.Unknown)
        {
            throw new NotImplementedException();
        }

        public void SetParameterValue(IDbCommand command, string paramName, object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// reader is not read, so index is never range-checked; index -1 and index 0 fail the same
        /// way.
        /// </summary>
        public object GetValueFromReader(IDataReader reader, int index, DataType type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The metadata queries from here to GetIndexes return no collection, list or table, and
        /// none of them returns an empty result in place of data.
        /// </summary>
        public StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public bool DoesTableExist(DatabaseInfo info, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// tableObjectTypes defaults to TableObjectTypes.None, while both GetTableObjects overloads
        /// have no default and must be given objectTypes.
        /// </summary>
        public TableInfoList GetTables(DatabaseInfo dbInfo, TableObjectTypes tableObjectTypes = TableObjectTypes.None)
        {
            throw new NotImplementedException();
        }

        public TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableObjectTypes objectTypes)
        {
            throw new NotImplementedException();
        }

        public TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo, TableObjectTypes objectTypes)
        {
            throw new NotImplementedException();
        }

        public Table GetTableSchema(TableInfo info, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The three GetSchema overloads add schemaName and then restrictions; a call with only
        /// dbInfo binds to this one.
        /// </summary>
        public DataTable GetSchema(DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public DataTable GetSchema(DatabaseInfo dbInfo, string schemaName)
        {
            throw new NotImplementedException();
        }

        public DataTable GetSchema(DatabaseInfo dbInfo, string schemaName, string[] restrictions)
        {
            throw new NotImplementedException();
        }

        public IndexList GetIndexes(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither GetServerDate overload returns a date, or even null, although the nullable
        /// return type would allow null.
        /// </summary>
        public DateTime? GetServerDate(DatabaseInfo info)
        {
            throw new NotImplementedException();
        }

        public DateTime? GetServerDate(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No vector provider is created for tableName.
        /// </summary>
        public IVectorDbProvider2 CreateVectorDbProvider(DatabaseInfo dbInfo, string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// table and column default to null. Neither key lookup yields a value or null, so caller
        /// code that tests HasValue is never reached.
        /// </summary>
        public long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null,
            string column = null)
        {
            throw new NotImplementedException();
        }

        public long? GetSystemGeneratedKeyFromSequence(IDbConnection connection, IDbTransaction transaction,
            string sequenceObjectName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These descriptors keep their defaults: ConnectionClass, TempSchemaName and
        /// DbTypeProcessor are null and DefaultPort is 0, while the two DataProviderType properties
        /// hold that type's default.
        /// </summary>
        public DataProviderType ProviderType { get; }
        public DataProviderType SqlProvider { get; }
        public Type ConnectionClass { get; }
        public string TempSchemaName { get; }
        public IDatabaseTypePrcessor DbTypeProcessor { get; }
        public int DefaultPort { get; }

        /// <summary>
        /// Driver attributes are never queried from connection.
        /// </summary>
        public OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Name is null, and every getter-only Supports flag from here to SupportsDdl reads false.
        /// </summary>
        public string Name { get; }
        public bool SupportsBulkInsert { get; }
        public bool SupportsArrayInsert { get; }
        public bool SupportsArrayInsertBatchSize { get; }
        public bool SupportsSQlLoader { get; }
        public bool SupportsUpsert { get; }
        public bool SupportsUpdateWithTempTable { get; }
        public bool SupportsTransactions { get; }
        public bool SupportsDDLTransactions { get; }
        public bool SupportsParallelWrites { get; }
        public bool AutoAssignsTimestamp { get; }
        public bool SupportsSynchronization { get; }
        public bool SupportsDatabaseList { get; }
        public bool SupportsWinAuthentication { get; }
        public bool SupportsSequenceObjects { get; }
        public bool SupportsSystemGeneratedKeys { get; }
        public bool SupportsPrimaryKeys { get; }
        public bool IsPreview { get; }
        public bool SupportsParameterizedQuery { get; }
        public bool SupportsPredefinedValues { get; }
        public bool SupportsDml { get; }
        public bool SupportsTableRename { get; }
        public bool SupportsTableTypes { get; }
        public bool SupportsBulkInsertUsingAmzazonS3 { get; }
        public bool SupportsNonQuery { get; }
        public bool SupportsIndexes { get; }
        public bool SupportsIndexIncludeColumns { get; }
        public bool SupportsLogFilePath { get; }
        public bool SupportsColumnStoreIndexes { get; }
        public bool SupportsCustomPrimaryConstraintNames { get; }
        public bool UsesSelectForUpdate { get; }
        public bool SupportsDdl { get; }

        /// <summary>
        /// This run mixes settable and getter-only members. The settable ones start false or null
        /// and keep what a caller assigns. RunsOqlDirectly, NeedsDatabaseForConnection and the
        /// members from AllowsSpacesInNames onward cannot be set.
        /// </summary>
        public bool SupportsCrossDatabaseJoins { get; set; }
        public bool SupportsMergeStatement { get; set; }
        public bool SupportsTempFileBasedBulkLoad { get; set; } 
        public bool CanRead { get; set; }
        public bool CanWrite { get; set; }
        public bool SupportsTruncate { get; set; }
        public bool RunsOqlDirectly { get; }
        public bool SupportsForwardEngineering { get; set; }
        public bool SupportsReverseEngineering { get; set; }
        /// <summary>
        /// These function-name strings start null, so concatenating one into a query leaves an
        /// empty slot; for example, "SELECT " + CurrentDateFunction yields "SELECT ".
        /// </summary>
        public string CurrentDateFunction { get; set; }
        public string CurrentUtcDateFunction { get; set; }
        public string SequenceNextFunction { get; set; }
        public string SequenceCurrentFunction { get; set; }
        public string CurrentDateSql { get; set; }
        public bool NeedsDatabaseForConnection { get; }
        /// <summary>
        /// Setting this to true has no effect on the name builders below, since they all throw
        /// before producing any text.
        /// </summary>
        public bool ColumnNeedQuotes { get; set; }
        public bool SupportsDatabaseCdc { get; set; }
        public bool AllowsSpacesInNames { get; }
        public bool AllowsCaseSensitiveFieldNames { get; }
        public bool UseUpperCaseFieldNames { get; }
        public bool CanAddDbDefaultValueInSchema { get; }
        public bool SupportsFiltering { get; }
        public bool SupportsForeigKey { get; }
        public bool SupportsExternalId { get; }
        public bool SupportsCalculatedField { get; }
        public bool SupportsUpdateableField { get; }
        public bool SupportsHints { get; }
        public bool RequiresEmptyString { get; }
        public bool SupportsEnableDisableIndexes { get; }
        public bool SupportsRepository { get; }
        public bool SupportsDestination { get; }
        public bool SupportsSequence { get; }
        /// <summary>
        /// CommandTerminator and the two temp-table strings are getter-only and null, so they
        /// cannot be configured.
        /// </summary>
        public string CommandTerminator { get; }
        public string TempTablePrefix { get; }
        public string TempTableSchema { get; }
        public bool SupportsHierarchy { get; }

        /// <summary>
        /// Unlike every other property here, reading this one throws, so code that reads all
        /// property values, for example by reflection, stops at this property.
        /// </summary>
        public bool IsNotReleased => throw new NotImplementedException();

        /// <summary>
        /// seconds is not turned into a script; 0 and negative values throw the same way as
        /// positive ones.
        /// </summary>
        public string GetUtcNowMinusIntervalScript(int seconds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// batchSize defaults to 1 and schema to null, and neither is validated before the throw.
        /// </summary>
        public string BuildGetNextReadyToStartQuery(int batchSize = 1, string schema = null)
        {
            throw new NotImplementedException();
        }

        public string GetPurgeQuery()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The script builders from here onward return no SQL text. In GetCreateTableScript, isTemp
        /// and generatePrimaryKey, which defaults to true, change nothing.
        /// </summary>
        public string GetTruncateTableScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            throw new NotImplementedException();
        }

        public string GetCreateForeignKeyScript(ForeignKey foreignKey)
        {
            throw new NotImplementedException();
        }

        public string GetDropForeignKeyScript(ForeignKey foreignKey)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The index, key and view scripts below produce no statement for create, drop or rename
        /// alike.
        /// </summary>
        public string GetCreateIndexScript(Index index)
        {
            throw new NotImplementedException();
        }

        public string GetDropIndexScript(Index index)
        {
            throw new NotImplementedException();
        }

        public string GetCreatePrimaryKeyScript(Table table)
        {
            throw new NotImplementedException();
        }

        public string GetDropPrimaryKeyScript(Table table)
        {
            throw new NotImplementedException();
        }

        public string GetDropViewScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string GetColumnTypeString(IColumn column)
        {
            throw new NotImplementedException();
        }

        public string GetDropTableScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string GetCreateSchemaScript(string schemaName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// isViewingData defaults to false and, in GetInsertScript, dataValues defaults to null.
        /// The select, insert, delete and update script methods produce no SQL whichever values are
        /// passed.
        /// </summary>
        public string GetSelectScript(Table table, DatabaseInfo dbInfo, bool isViewingData = false)
        {
            throw new NotImplementedException();
        }

        public string GetInsertScript(Table table, DatabaseInfo dbInfo, object[] dataValues = null)
        {
            throw new NotImplementedException();
        }

        public string GetDeleteScript(Table table, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public string GetUpdateScript(Table table, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The two GetRecordInsertScript overloads differ only in taking a connection or a
        /// DatabaseInfo. recordCount is not bounded, so 0 or -1 throws just as 10 does.
        /// </summary>
        public string GetRecordInsertScript(IDbConnection connection, Table table, string whereClause, int recordCount)
        {
            throw new NotImplementedException();
        }

        public string GetRecordInsertScript(DatabaseInfo dbInfo, Table table, string whereClause, int recordCount)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// columnName is an array, and an empty array still throws rather than producing a script
        /// that drops nothing.
        /// </summary>
        public string GetDropColumnScript(TableInfo info, string[] columnName)
        {
            throw new NotImplementedException();
        }

        public string GetRenameTableScript(TableInfo info, string newName)
        {
            throw new NotImplementedException();
        }

        public string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
        {
            throw new NotImplementedException();
        }

        public string GetRenameIndexScript(string schema, string IndexName, string newName)
        {
            throw new NotImplementedException();
        }

        public string GetRenameViewScript(string schema, string name, string newName)
        {
            throw new NotImplementedException();
        }

        public string GetRenamePrimaryKeyScript(string schema, string name, string newName)
        {
            throw new NotImplementedException();
        }

        public string GetRenameConstraintScript(string schema, string name, string newName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither index method returns a SqlCommandWithDescription array, not even an empty one.
        /// </summary>
        public SqlCommandWithDescription[] GetEnableIndexesScript(DatabaseInfo dbInfo, TableInfo table)
        {
            throw new NotImplementedException();
        }

        public SqlCommandWithDescription[] GetDisableIndexesScript(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// None of the transaction script methods through GetEndTransaction returns text, so no
        /// begin, commit, rollback or isolation-level statement can be obtained here.
        /// </summary>
        public string ScriptBeginTransaction()
        {
            throw new NotImplementedException();
        }

        public string ScriptCommitTransaction()
        {
            throw new NotImplementedException();
        }

        public string ScriptRollbackTransaction()
        {
            throw new NotImplementedException();
        }

        public string SetTransactionIsolationLevel(IsolationLevel level)
        {
            throw new NotImplementedException();
        }

        public string GetBeginTransaction()
        {
            throw new NotImplementedException();
        }

        public string GetEndTransaction()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The five BuildTableName overloads range from a bare TableInfo up to server, database,
        /// schema and table. None joins or quotes its parts, so BuildTableName("dbo", "t") gives no
        /// qualified name.
        /// </summary>
        public string BuildTableName(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string BuildTableName(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public string BuildTableName(string tableName)
        {
            throw new NotImplementedException();
        }

        public string BuildTableName(string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public string BuildTableName(string serverName, string database, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public string BuildTableNameWithoutDoubleQoutes(string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The NoLock variants mirror four of the BuildTableName shapes and likewise return
        /// nothing.
        /// </summary>
        public string BuildTableNameWithNoLock(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string BuildTableNameWithNoLock(TableInfo tableInfo, DatabaseInfo dbInfo)
        {
            throw new NotImplementedException();
        }

        public string BuildTableNameWithNoLock(string tableName)
        {
            throw new NotImplementedException();
        }

        public string BuildTableNameWithNoLock(string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The column-name builders take one to three name parts, plus dbInfo in the last overload,
        /// and none of them quotes anything, even when ColumnNeedQuotes has been set to true.
        /// </summary>
        public string BuildColumnName(string columnName)
        {
            throw new NotImplementedException();
        }

        public string BuildColumnName(string tableName, string columnName)
        {
            throw new NotImplementedException();
        }

        public string BuildFullColumnName(string schema, string tableName, string columnName)
        {
            throw new NotImplementedException();
        }

        public string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Covers disabling and enabling identity generation, reading the current identity value
        /// and changing it. In the change script, value is a long and is not range-checked.
        /// </summary>
        public string GetDisableIdentityGenerationScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string GetEnableIdentityGenerationScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string GetCreateDatabaseScript(string databaseName, DatabaseInfo databaseInfo)
        {
            throw new NotImplementedException();
        }

        public string GetCurrentIdentityValueScript(TableInfo tableInfo)
        {
            throw new NotImplementedException();
        }

        public string GetChangeCurrentIdentityValueScript(TableInfo tableInfo, long value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// defaultValue is not quoted or converted, and type selects no formatting.
        /// </summary>
        public string GetDefaultScript(string defaultValue, DataType type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No FunctionMap is looked up for functionName with the given Type array.
        /// </summary>
        public FunctionMap GetFunctionMap(string functionName, Type[] paramCount)
        {
            throw new NotImplementedException();
        }

        public string GetAggregateFunction(AggregateMapFunctionType function)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// storageProperties, transaction and connection are not used, and no data is loaded.
        /// </summary>
        public void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction,
            BulkLoadStagingAreaProperties storageProperties)
        {
            throw new NotImplementedException();
        }

        public string GetDropDatabaseScript(string database)
        {
            throw new NotImplementedException();
        }

        public SqlExpression BuildVectorValueExpression(string vectorColumnName,
            VectorComparisonOperatorType @operator)
        {
            throw new NotImplementedException();
        }

        public SqlExpression BuildVectorValueExpression(string vectorColumnName,
            VectorComparisonOptions options)
        {
            throw new NotImplementedException();
        }
    }
}
