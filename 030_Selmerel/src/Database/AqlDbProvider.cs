using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	/// <summary>
	/// Base provider for all Aql-powered providers.
	/// </summary>
	/// <remarks>
	/// An AQL powered provider simply translates the AQL it receives into SQL, and passes the results via the provider, while keeping track of parameter names and values. This class simplifies creation of such providers.
	/// </remarks>
	public abstract class AqlDbProvider : DbProviderBase, IAqlDbProvider
	{
		#region Construction
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="driver">The driver for the database provider</param>
		public AqlDbProvider(IDbProviderDriver driver) : base(driver)
		{
			// These flags tell callers what to route here: model queries run directly on the
			// connection, so DDL, DML, non-query commands, transactions and parameters are
			// reported as unsupported, while bulk insert, parallel writes, filtering and
			// calculated fields are allowed.
			SupportsDdl = false;
			SupportsSynchronization = false;
			SupportsBulkInsert = true;
			SupportsArrayInsert = false;
			_ProviderType = DataProviderType.Aql;
			// DB Operations
			SupportsDdl = false;
			SupportsDml = false;
			SupportsIndexes = false;
			SupportsNonQuery = false;
			SupportsTransactions = false;
			SupportsParallelWrites = true;
			SupportsParameterizedQuery = false;
			NeedsDatabaseForConnection = false;
			SupportsTruncate = false;
			SupportsFiltering = true;
			SupportsExternalId = false;
			SupportsForeigKey = true;
			SupportsUpdateableField = true;
			SupportsCalculatedField = true;
			RunsOqlDirectly = true;			
		}
		#endregion

		#region Properties

		public AqlProperties AqlProperties { get; set; }

		/// <summary>
		/// Port number for this provider, if any. 0 is returned if no default port number exists
		/// </summary>
		/// <remarks>
		/// Specialized database objects can implement this member's get accessor to return a default
		/// port number, if any, for the database for which the object is specialized for.
		/// It is recommended that a protected member DefaultPort be created and wired in here.
		/// All derived objects can then override this member and return that port number, saving the
		/// interface from duplicating the port number in multiple places throughout the application.
		/// </remarks>
		public override int DefaultPort
		{
			get { return 0; }
		}

		/// <summary>
		/// Only method object names (db object names) are supported
		/// </summary>
		public override int MaxColumnNameLength
		{
			// Column and table names are both capped at 32 characters for this provider.
			get { return 32; }
		}

		/// <summary>
		/// Only method object names (db object names) are supported
		/// </summary>
		public override int MaxTableNameLength
		{
			get { return 32; }
		}

		/// <summary>
		/// Some providers can support sequences. 
		/// </summary>
		/// <remarks>
		/// This property indicates whether current provider supports sequences.
		/// </remarks>
		public override bool SupportsSequenceObjects
		{
			get { return false; }
		}

		/// <summary>
		/// Some providers can support system generated Ids.
		/// </summary>
		/// <remarks>
		/// This property indicates whether current provider supports system generated Ids.
		/// </remarks>
		public override bool SupportsSystemGeneratedKeys
		{
			get { return false; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Provides command text to truncate the specified table
		/// </summary>
		/// <param name="tableInfo">a TableInfo object describing the table to be truncated</param>
		/// <returns>command text to truncate the specified table</returns>
		public override string GetTruncateTableScript(TableInfo tableInfo)
		{
			// Truncation is reported as unsupported, so an empty script is returned instead of
			// throwing; callers must treat an empty string as nothing to run.
			return string.Empty;
		}
		public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
		{
			// DDL is unsupported, so asking for a create script always throws.
			throw new NotImplementedException(Localizable.Messages.TheSelectedDataProviderIsNotSupported.Text);
		}
		public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
		{
			// Matches SupportsSystemGeneratedKeys returning false; this call always throws.
			throw new NotImplementedException(Localizable.Messages.TheSelectedDataProviderIsNotSupported.Text);
		}

		/// <summary>
		/// Formats column names into the appropriate format for manual query generation.
		/// </summary>
		/// <param name="columnName">column name to be formatted</param>
		/// <returns>column name to be used as a part of  query generation</returns>
		public override string BuildColumnName(string columnName)
		{
			// Names are bracket-quoted, e.g. Order becomes [Order].
			return "[" + columnName + "]";
		}

		/// <summary>
		/// Formats database table names in the appropriate format for manual query generation.
		/// </summary>
		/// <param name="schema">schema name to be used. The value is ignored for Sql Server</param>
		/// <param name="tableName">table name to be formatted</param>
		/// <returns>table name to be used as a part of  query generation</returns>
		public override string BuildTableName(string schema, string tableName)
		{
			// The schema is ignored; ("dbo", "Customer") gives [Customer].
			return @"[" + tableName + @"]";
		}

		/// <summary>
		/// Formats table and column names in an appropriate format for manual command generation
		/// </summary>
		/// <param name="dbInfo">Database context for the query</param>
		/// <param name="schema">schema name to be used. The value is ignored for Sql Server</param>
		/// <param name="tableName">parent table of the column</param>
		/// <param name="columnName">column name to be formatted</param>
		/// <returns>a fully formatted column name for use in manual query generation</returns>
		public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
		{
			// dbInfo and schema are ignored; ("x", "Customer", "Id") gives [Customer].[Id].
			return string.Format(@"[{0}].[{1}]", tableName, columnName);
		}

		/// <summary>
		/// Formats database table names into an appropriate format for manual query generation.
		/// </summary>
		/// <param name="info">table descriptor for which the name is to be built</param>
		/// <returns>table name to be used as a part of  query generation</returns>
		public override string BuildTableName(TableInfo info)
		{
			return @"[" + info.Name + @"]";
		}

		/// <summary>
		/// Formats table and column names in an appropriate format for manual command generation
		/// </summary>
		/// <param name="tableName">parent table of the column</param>
		/// <param name="columnName">column name to be formatted</param>
		/// <returns>a fully formatted column name for use in manual query generation</returns>
		public override string BuildColumnName(string tableName, string columnName)
		{
			// tableName is ignored, so this matches the single-argument BuildColumnName.
			return @"[" + columnName + @"]";
		}

		/// <summary>
		/// Formats table and column names in an appropriate format for manual command generation
		/// </summary>
		/// <param name="tableName">parent table of the column</param>
		/// <returns>a fully formatted column name for use in manual query generation</returns>
		public override string BuildTableName(string tableName)
		{
			return @"[" + tableName + @"]";
		}

		/// <summary>
		/// Formats table and column names in an appropriate format for manual command generation
		/// </summary>
		/// <param name="schema">schema of database object</param>
		/// <param name="tableName">parent table of the column</param>
		/// <param name="columnName">column name to be formatted</param>
		/// <returns>a fully formatted column name for use in manual query generation</returns>
		public override string BuildFullColumnName(string schema, string tableName, string columnName)
		{
			return string.Format(@"[{0}].[{1}]", tableName, columnName);
		}

		/// <summary>
		/// Provides string representation of a DateTime in a format recognized by the database
		/// </summary>
		/// <param name="dateTime">date and time to provide the string representation for</param>
		/// <param name="dbInfo">a <see cref="DatabaseInfo"/> specifying the parameters for a database</param>
		/// <returns>string representation of the DateTime in a format recognized by the database</returns>
		public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
		{
            // The value passes through ToUniversalTimeWithMinMaxCheck first. The "o" round-trip
            // pattern keeps fractional seconds and the kind marker, and the result is
            // single-quoted as a literal.
            DateTime utcTime = dateTime.ToUniversalTimeWithMinMaxCheck();
            return string.Format("'{0:o}'", utcTime);
        }

		/// <summary>
		/// Provides string representation of a DateTime in a format recognized by the database
		/// </summary>
		/// <param name="dateTime">date and time to provide the string representation for</param>
		/// <returns>string representation of the DateTime in a format recognized by the database</returns>
		public override string GetDateString(DateTime dateTime)
		{
            DateTime utcTime = dateTime.ToUniversalTimeWithMinMaxCheck(); 
			// Date only, as yyyy-MM-dd. Unlike GetDateTimeString, no quotes are added.
			return $"{utcTime:yyyy-MM-dd}";
		}

		/// <summary>
		/// Creates a connection to the database.
		/// </summary>
		/// <param name="dbInfo">Connection information</param>
		public override IDbConnection CreateConnection(DatabaseInfo dbInfo)
		{
			// The base connection must implement IAqlConnection or the cast throws. Every
			// connection handed out carries the DatabaseInfo it was created from.
			IAqlConnection connection = (IAqlConnection)base.CreateConnection(dbInfo);
			
			connection.DbInfo = dbInfo;

			return connection;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// A null tableInfo lists every table; otherwise only the requested table is fetched.
		/// objectTypes and schemaName are not used. A connection is opened and disposed on each
		/// call.
		/// </summary>
		protected override TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo, TableObjectTypes objectTypes, string schemaName)
		{
			using (IDbConnection connection = dbInfo.CreateAndOpenConnection())
			{
				TableInfoList retVal = new TableInfoList();
				IAqlConnection connection2 = (IAqlConnection)connection;
				if (tableInfo == null)
				{
					foreach (var table in connection2.GetAllTables())
						retVal.Add(new TableInfo(table));
				}
				else retVal.Add(new TableInfo(connection2.GetTable(tableInfo)));

				return retVal;
			}
		}

		protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo, bool isView)
		{
			// The schema comes from the model-backed connection, not from catalog queries; isView
			// and dbInfo are not used.
			return ((IAqlConnection)connection).GetTable(tableInfo);
		}

		/// <summary>
		/// Leaves the table unchanged; no key lookup is done here.
		/// </summary>
		public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
		}
		#endregion

		public IDataModel GetModel(DbConnection connection)
		{
			// connection must be an IAqlConnection.
			return ((IAqlConnection)connection).DataModelContext.Model;
		}

		public IDataModel GetModel(DatabaseInfo dbInfo)
		{
			// The connection is disposed on return, and the model reference outlives it.
			using (var connection = (DbConnection)CreateAndOpenConnection(dbInfo))
			{
				return GetModel(connection);
			}
		}
	}
}
