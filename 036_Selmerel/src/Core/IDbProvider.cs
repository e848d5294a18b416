using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core.Database;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
	/// <summary>
	/// Provides services for generating SQL command text and executing it against
	/// a data source, as well as retrieving and manipulating meta data for a data
	/// source.
	/// </summary>
	/// <remarks>
	/// For each data source that will be supported, implementations could expose
	/// a separate class for each needed provider.  IDbProvider services are generally
	/// accessed through the DbProviderManager.
	/// </remarks>
	public partial interface IDbProvider : IDbDriverSetting
	{
		#region Properties

		/// String to use as a parameter prefix when using the query generation API
		string ParameterPrefix { get; }

		bool ForInternalUseOnly { get; set; }

		/// <summary>
		/// This is a new setting that actually changes the functioning of the ADO.NET
		/// source, where unless this setting is true, you end up creating
		/// DataColumn instances with the DefaultValue property set.
		/// </summary>
		bool IgnoreDefault { get; set;}

		int MaxTableNameLength { get; }

		int MaxColumnNameLength { get; }

		bool SupportsHierarchicalQuery { get; }
		
		bool BooleanIsInteger { get; }

		bool SupportsMappableConnectionString { get; }

		bool SupportMultipleLongTypes { get; }

		ConnectInfoPropertyTypes[] ParameterableProperties { get; }

		object ApplyCommandBuilder(IDataAdapter DataAdapter);

		bool IsLongDataType(CoreDbType dataType);
		bool IsBlobDataType(CoreDbType dataType);
		bool AreDbInfoEqual(DatabaseInfo dbInfo1, DatabaseInfo dbInfo2);

		/// <summary> Gets the string of the specified value to be used in a
		/// SQL query by the current data provider.
		/// </summary>
		/// <returns></returns>
		string GetDatabaseString(object val, DatabaseInfo dbInfo = null);

		string GetDatabaseString(object val, DatabaseInfo dbInfo, bool stringHasSingleQuotes);
		
		object GetDatabaseNull(object val);
		
		string GetDatabaseTypeName(IColumn column);

		//Added for auditing
		string GetDetail(DatabaseInfo info, bool includeDatabase = true);

		void VerifyColumn(VerificationContext context, IColumn column);

		void VerifyDatabaseInfo(DatabaseInfo info);
		void VerifyDatabaseInfo(DatabaseInfo info, bool checkForDatabase);
		void VerifyTable(VerificationContext context, Table table);

		/// <summary> Gets the Parameter Marker specified for the current
		/// data command set by driver.
		/// </summary>
		string GetParameterMarker(string name);

		string GetParameterName(string nameSuffix);

		/// <summary>
		/// Gets a datetime string form the given datetime object
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null);

		string GetTimestampString(DateTime dateTime);

		string GetDateString(DateTime dateTime);

		IEnumerable<DataType> GetSupportedDataTypes();

		void ChangeProvider(IColumn column, TableInfo tableInfo);
		void ChangeProvider (System.Collections.IList columnList, TableInfo tableInfo);

		void SetDefaultDbType(IColumn column);

		bool IsColumnNameValid(string name);

		bool IsTableNameValid(string name);

		/// <summary>
		/// This function cleansly converts a type from C# generic types to a driver specific 
		/// appropriate type for proper execution of a command
		/// </summary>
		/// <param name="value"></param>
		/// <param name="dataType"></param>
		object ProcessParamValue(object value, DataType dataType = DataType.Unknown);


		ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase dom, DatabaseInfo dbInfo = null);

#if !SILVERLIGHT
		ICdcProvider CreateCdcProvider(CdcProviderOptions options = null);
#endif
		string GetDefaultSchema(DatabaseInfo? dbInfo = null);

		IDbIdProvider CreateIdProviderAutoIncrement(DatabaseInfo dbInfo, TableInfo tableInfo);
		IDbIdProvider CreateIdProviderSequence(DatabaseInfo dbInfo,  TableInfo sequenceInfo);

		string GetIsNullExpression(string name);

		string GetSecondsDiffExpression(string startTime, string endTime);

		string CastAsFloat(string value);

		string ReplaceNullWithValue(string toBeReplaced, string value);

		int GetDbTableCount(DatabaseInfo dbInfo);

		string ConvertNaturalLanguageToSql(DatabaseInfo dbInfo, string naturalLanguage);

		void SetValue<T>(SqlColumn column, object obj, IDataReader reader, System.Reflection.PropertyInfo info, DatabaseInfo dbInfo);
		#endregion

		#region Database connection methods

		/// <summary> Get a IDbConnection with the appropriate connection string and the type
		/// of connection to database for the current data provider </summary>
		/// <returns> System.Data.IDbConnection object if valid object is returned, a ApplicationException will be thrown. </returns>
		IDbConnection CreateConnection(DatabaseInfo dbinfo);

		IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo,
			IServerComponentHost host = null,
			HostConnectionUsage hostUsage = HostConnectionUsage.None);

		void OpenConnection(IDbConnection connection);

		void CloseConnection(IDbConnection connection);

		IDbConnection CreateConnection(string connectString);

		void ChangeDatabase(IDbConnection connection, string newDatabaseName);

		string GetServerVersion(DatabaseInfo dbInfo);

		DbProviderPushdownInfo PushdownInfo { get; }

		bool IsRepositoryConnection(IDbConnection connection);
		#endregion

		#region Database execution routines

		// Transaction Related Methods
		IDbTransaction BeginTransaction(IDbConnection con, string trxName, IsolationLevel isolationLevel = IsolationLevel.Unspecified);
		void RollBackTransaction(IDbTransaction transaction, string trxName);
		void CommitTransaction(IDbTransaction transaction, string trxName);
		// Common Database Methods
		/// <summary> Creates a Command Object of the current DB Driver </summary>
		/// <param name="commandText">SQL Command to execute</param>
		/// <returns>System.Data.IDbCommand object with the CommandText memeber 
		/// being set to passed string SQL</returns>
		IDbCommand CreateCommand(string commandText);
		IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null);
		IDbCommand CreateCommand();
		IDbCommand CreateCommand(string commandText, IDbConnection connection, DatabaseInfo dbInfo);
		IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction, DatabaseInfo dbInfo);
		// Common Data Adapter Methods
		/// <summary> Creates a Adapter Object of the current DB Driver </summary>
		/// <returns>System.Data.IDataAdapter object with no associatd cmd(Select, Insert, Update, Delete)
		/// objects </returns>
		IDataAdapter CreateDataAdapter();
		IDataAdapter CreateDataAdapter(IDbCommand selectCommand);
		IDataAdapter CreateDataAdapter(string commandText, IDbConnection connection);
		int FillDataSet(IDataAdapter dbadapter, IDbCommand cmd, DataSet ds, string srcTable);

		/// <summary>
		/// Fills a DataSet using the DataAdapter
		/// </summary>
		int FillDataSet(IDataAdapter dbadapter, System.Data.DataSet ds, string srcTable);
		/// <summary>
		/// Fills a DataTable using the DataAdapter
		/// </summary>
		int FillDataTable(IDataAdapter dbadapter, IDbCommand cmd, System.Data.DataTable dt);

		#endregion

		#region Data Operational functions

		int FillDataSet(System.Data.IDataAdapter dbAdapter, System.Data.DataSet ds);
		int FillDataSet(System.Data.IDataAdapter dbadapter, DataSet ds, int startRow, int totalRow, string tableName);
		void UpdateDataAdapter(IDataAdapter dbadapter, System.Data.DataSet ds, string TableName);

		
		#endregion

		#region Execute Commands
		IDataReader ExecuteReader (IDbCommand command);
		IDataReader ExecuteReader(IDbCommand command, CommandBehavior behavior);
		IDataReader ExecuteReader(IDbCommand command, IDbConnection connection,  IDbTransaction transaction = null);

		int ExecuteNonQuery(IDbCommand command);
		int ExecuteNonQuery(string commandText, DatabaseInfo dbInfo);
		int ExecuteNonQuery(string commandText, IDbConnection connection);
		int ExecuteNonQuery(string commandText, IDbConnection connection, DatabaseInfo dbInfo);
		int ExecuteNonQuery(string commandText, IDbConnection connection, IDbTransaction transaction);
		void ExecuteBatch (List<string> commandText, IDbConnection connection, IDbTransaction transaction);
		RowStatus[] ExecuteBulkCommand(IDbCommand command, int rowCount);

		RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records,
			BulkInsertOptions options, IDbConnection connection);

		void ExecuteBulkCommandInsert(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options);
		object ExecuteScalar(IDbCommand cmd);
		object ExecuteScalar(string commandText, DatabaseInfo dbInfo);
		object ExecuteScalar(string commandText, IDbConnection connection);
		object ExecuteScalar(string commandText, IDbConnection connection, IDbTransaction transaction);
		#endregion

		#region Parameters
		IDataParameter CreateParameter();
		IDataParameter CreateParameter(string parameterName, object obvalue);
		IDataParameter CreateParameter(string parameterName, CoreDbType type);
		IDataParameter CreateImageParameter(string parameterName, int size);
		void AddParameterType(IDbCommand command, string ParamName, CoreDbType type);
		void AddParameterType(IDbCommand command, string parameterName, DataType type);
		void SetParameterValues(IDbCommand command, string[] names, object[] values);
		void SetParameterValue(IDbCommand coommand, int paramIndex, object value, DataType type = DataType.Unknown);
		void SetParameterValue(IDbCommand command, string paramName, object value);

		#endregion
	
		object GetValueFromReader(IDataReader reader, int index, DataType type);

		#region DDL Methods

		System.Collections.Specialized.StringCollection GetDatabases(DatabaseInfo dbInfo);
		bool DoesTableExist(DatabaseInfo info, TableInfo tableInfo);
		TableInfoList GetTables(DatabaseInfo dbInfo, TableObjectTypes tableObjectTypes = TableObjectTypes.None);
		TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableObjectTypes objectTypes);
		TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo, TableObjectTypes objectTypes);
		Table GetTableSchema(TableInfo info, DatabaseInfo dbInfo);
		DataTable GetSchema(DatabaseInfo dbInfo);
		DataTable GetSchema(DatabaseInfo dbInfo, string schemaName);
		DataTable GetSchema(DatabaseInfo dbInfo, string schemaName, string[] restrictions);
		IndexList GetIndexes(TableInfo tableInfo, DatabaseInfo dbInfo);

		DateTime? GetServerDate(DatabaseInfo info);
		DateTime? GetServerDate(System.Data.IDbConnection connection);
		IVectorDbProvider2 CreateVectorDbProvider(DatabaseInfo dbInfo, string tableName);
#if !SILVERLIGHT
		long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null);
		long? GetSystemGeneratedKeyFromSequence(IDbConnection connection, IDbTransaction transaction, string sequenceObjectName);
#endif
		#endregion

		DataProviderType ProviderType { get; }

		DataProviderType SqlProvider { get; }

		/// <summary>
		/// In terms of class type, what type of connection class is this database using?
		/// Only filled out at this time, for the ODBC driver types, where
		/// SourceProvider identifies the driver used to access the database.
		/// </summary>
		Type ConnectionClass { get; }

		string TempSchemaName { get; }
		IDatabaseTypePrcessor DbTypeProcessor { get; }
		int DefaultPort { get; }
		OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection);
		#region IDbProviderDriver

		string Name { get; }

#if SILVERLIGHT
#else
		bool SupportsBulkInsert { get; }
		bool SupportsArrayInsert { get; }
		bool SupportsArrayInsertBatchSize { get; }
		bool SupportsSQlLoader { get; }
		bool SupportsUpsert { get; }
		bool SupportsUpdateWithTempTable { get; }
#endif
		bool SupportsTransactions { get; }
		bool SupportsDDLTransactions { get; }
		bool SupportsParallelWrites { get; }
		bool AutoAssignsTimestamp { get; }
		bool SupportsSynchronization { get; }
		bool SupportsDatabaseList { get; }
		bool SupportsWinAuthentication { get; }
		bool SupportsSequenceObjects{ get; }
		bool SupportsSystemGeneratedKeys{ get; }
		bool SupportsPrimaryKeys { get; }
		bool IsPreview { get; }
		bool IsNotReleased { get; }
		bool SupportsParameterizedQuery { get; }
		bool SupportsPredefinedValues { get; }
		bool SupportsDml { get; }
		bool SupportsTableRename { get; }
		bool SupportsTableTypes { get; }
		bool SupportsBulkInsertUsingAmzazonS3 { get; }
		bool SupportsNonQuery { get; }
		bool SupportsIndexes { get; }
		bool SupportsIndexIncludeColumns { get; }
		bool SupportsLogFilePath { get; }
		bool SupportsColumnStoreIndexes { get; }
		bool SupportsCustomPrimaryConstraintNames { get; }
		bool UsesSelectForUpdate { get; }
		bool SupportsDdl { get; }
        bool SupportsCrossDatabaseJoins { get; set; } 
		bool SupportsMergeStatement { get; set; }
		bool SupportsTempFileBasedBulkLoad { get; set; }
		bool CanRead { get; set; }
		bool CanWrite { get; set; }
		bool SupportsTruncate { get; set; }
		bool RunsOqlDirectly { get; }
		bool SupportsForwardEngineering { get; set; }
		bool SupportsReverseEngineering { get; set; }
		bool SupportsProfiling { get; }
		string CurrentDateFunction { get; set; }
		string CurrentUtcDateFunction { get; set; }
		string SequenceNextFunction { get; set; }
		string SequenceCurrentFunction { get; set; }
		string CurrentDateSql { get; set; }
		bool NeedsDatabaseForConnection { get; }
		bool ColumnNeedQuotes { get; set; }
		bool SupportsDatabaseCdc { get; set; }
		bool AllowsSpacesInNames { get; }
		bool AllowsCaseSensitiveFieldNames { get; }
		bool UseUpperCaseFieldNames { get; }
		bool CanAddDbDefaultValueInSchema { get; }
		bool SupportsFiltering { get; }
		bool SupportsForeigKey { get; }
		bool SupportsExternalId { get; }
		bool SupportsCalculatedField { get; }
		bool SupportsUpdateableField { get; }
		bool SupportsHints { get; }
		bool RequiresEmptyString { get; }
		bool SupportsEnableDisableIndexes { get; }
		bool SupportsRepository { get; }
		bool SupportsDestination { get; }
		bool SupportsSequence { get; }
		bool HandleDateTimeAsTimeStamp { get; }
		#endregion

		string CommandTerminator { get; }
		string TempTablePrefix { get; }
		string TempTableSchema { get; }
		bool SupportsHierarchy { get; }

		string GetUtcNowMinusIntervalScript(int seconds);

		string BuildGetNextReadyToStartQuery(int batchSize = 1, string schema = null);

		string GetPurgeQuery();

		string GetTruncateTableScript(TableInfo tableInfo);
		string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true);
		string GetCreateForeignKeyScript(ForeignKey foreignKey);
		string GetDropForeignKeyScript(ForeignKey foreignKey);
		string GetCreateIndexScript(Index index);
		string GetDropIndexScript(Index index);
		string GetCreatePrimaryKeyScript(Table table);
		string GetDropPrimaryKeyScript(Table table);
		string GetDropViewScript(TableInfo tableInfo);
		string GetColumnTypeString(IColumn column);
		string GetDropTableScript(TableInfo tableInfo);

		string GetCreateSchemaScript(string schemaName);
		
		// static queries
		// these SQL statements shouldn't change once generated
		string GetSelectScript(Table table, DatabaseInfo dbInfo, bool isViewingData = false);
		string GetInsertScript(Table table, DatabaseInfo dbInfo, object[] dataValues = null);
		string GetDeleteScript(Table table, DatabaseInfo dbInfo);
		string GetUpdateScript(Table table, DatabaseInfo dbInfo);
		string GetRecordInsertScript(IDbConnection connection, Table table, string whereClause, int recordCount);
		string GetRecordInsertScript(DatabaseInfo dbInfo, Table table, string whereClause, int recordCount);

		//Script For Modification of table
		string GetDropColumnScript(TableInfo info, string[] columnName);
		string GetRenameTableScript(TableInfo info, string newName);
		string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName);

		string GetRenameIndexScript(string schema, string IndexName, string newName);
		string GetRenameViewScript(string schema, string name, string newName);
		string GetRenamePrimaryKeyScript(string schema, string name, string newName);
		string GetRenameConstraintScript(string schema, string name, string newName);

		/// <summary>
		/// Returns an array of commands that will enable all disabled indexes
		/// on the given table.
		/// The commands will have a description and not very sanitized. We may
		/// want to hide the description and proper parsing will require some
		/// encoding voodoo.
		/// </summary>
		/// <param name="dbInfo"></param>
		/// <param name="table"></param>
		/// <returns></returns>
		SqlCommandWithDescription[] GetEnableIndexesScript(DatabaseInfo dbInfo, TableInfo table);
		SqlCommandWithDescription[] GetDisableIndexesScript(DatabaseInfo dbInfo, TableInfo tableInfo);

		string ScriptBeginTransaction();
		string ScriptCommitTransaction();
		string ScriptRollbackTransaction();
		string SetTransactionIsolationLevel(IsolationLevel level);
		string GetBeginTransaction();
		string GetEndTransaction();

		string BuildTableName(TableInfo tableInfo);
		string BuildTableName(TableInfo tableInfo, DatabaseInfo dbInfo);

		string BuildTableName(string tableName);
		/// <summary>
		/// Parses a (possibly) qualified name and returns a fully qualified (and quoted if necessary) table name
		/// for the vendor.  Uses the current schema if not specified.
		/// </summary>
		string BuildTableName(string schema, string tableName);

		string BuildTableName(string serverName, string database, string schema, string tableName);
		string BuildTableNameWithoutDoubleQoutes(string tableName);

		string BuildTableNameWithNoLock(TableInfo tableInfo);
		string BuildTableNameWithNoLock(TableInfo tableInfo, DatabaseInfo dbInfo);
		/// <summary>
		/// Parses a (possibly) qualified name and returns fully qualified table name with lock hint.
		/// Uses the current schema if not specified,
		/// and the default if no argument is passed.
		/// </summary>
		string BuildTableNameWithNoLock(string tableName);
		/// <summary>
		/// Parses a (possibly) qualified name and returns a fully qualified table name with lock hint. Uses the current schema if not specified.
		/// </summary>
		string BuildTableNameWithNoLock(string schema, string tableName);

		/// <summary>
		/// Parses a (possibly) qualified name and returns a fully qualified (and quoted if necessary) column name for the current provider.  
		/// </summary>
		/// <param name="columnName"></param>
		/// <returns></returns>
		/// <remarks>
		/// If the string is multipart, assumes the string is in the form "table.column".
		/// Otherwise, assumes the string is the column name and uses the default
		/// </remarks>
		string BuildColumnName(string columnName);
		string BuildColumnName(string tableName, string columnName);
		string BuildFullColumnName(string schema, string tableName, string columnName);
		string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName);

		string GetDisableIdentityGenerationScript(TableInfo tableInfo);
		string GetEnableIdentityGenerationScript(TableInfo tableInfo);
		string GetCreateDatabaseScript(string databaseName, DatabaseInfo? databaseInfo);
		string GetCurrentIdentityValueScript (TableInfo tableInfo);
		string GetChangeCurrentIdentityValueScript (TableInfo tableInfo, long value);
		string GetDefaultScript(string defaultValue, DataType type);
		
		FunctionMap GetFunctionMap(string functionName, Type[] paramCount);
		string GetAggregateFunction(AggregateMapFunctionType function);
		void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties);
		string GetDropDatabaseScript(string database);
		SqlExpression BuildVectorValueExpression(string vectorColumnName, VectorComparisonOperatorType @operator);
	}

	/// <summary>
	/// Defined Meta data of data type supported by the database.
	/// </summary>
	public interface IDbProviderDataType
	{
		string			Name { get; }
		CoreDbType		CoreDbType { get; }
		bool			CanConvertTo { get; }
		object			ProviderEnumValue { get; }
		string			ProviderEnumName { get; set; }
		ICoreDbTypeInfo	CoreDbTypeInfo { get;}

		bool 			IsSynonym { get; }

		bool			IsLengthOrPrecisionSupported { get; }
		bool			IsLengthOrPrecisionRequired { get; }
		long			MaxLengthOrPrecision { get; }
		long			LengthOrPrecision { get; }
		bool			IsScaleSupported { get; }
		bool IsNullAllowed { get; }
		bool			IsScaleRequired { get; }
		int				MaxScale { get; }
		int				Scale { get; }

		DataType		DataType { get; }
		Type 			SystemType { get; }
		BulkInsertDataType BulkInsertDataType { get; }

		CharType		CharType	{ get; }

		string DisplayName { get; }
		string DisplayNameFormat { get; }

		string GetTypeString(long length, int scale);
	}

	public interface IDbTypeSpec
	{
		string   DatabaseTypeName { get; }
		DataType DataType { get; }
		int DecimalLength { get; }
		long Length { get; }
		CoreDbType CoreDbType { get; }
	}
}
