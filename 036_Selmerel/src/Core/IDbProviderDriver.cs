using Selmerel.Core.Database;
using Selmerel.Core.Files;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Selmerel.Core
{
	/// <summary>
	/// This is the database driver that is normally associated with a Database provider,
	/// so it bundles much of the database specific operations that need to be encapsulated
	/// in a  single unit.  
	/// </summary>
	public interface IDbProviderDriver
	{
		/// <summary>
		/// In terms of class type, what type of connection class is this database using?
		/// Only filled out at this time, for the ODBC driver types, where
		/// SourceProvider identifies the driver used to access the database.
		/// </summary>
		System.Type ConnectionClass { get; }
		IDatabaseTypePrcessor DataTypePrcessor { get; }
		DbProviderFactory Factory { get; }
		IServerComponentHost Host { get; }
		DbCommand CreateCommand();
		DbConnection CreateConnection();
		DbDataAdapter CreateDataAdapter();
		void CreateDatabase(params object[] values);
		IDataParameter CreateImageParameter(string parameterName, int size);
		DbParameter CreateParameter();
		DbParameter CreateParameter(string parameterName, CoreDbType type);
		IDataParameter CreateParameter(string parameterName, object objValue);
		string EscapeString(string str);
		RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount);
		#if SILVERLIGHT
		#else
		void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options);

		void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties);

		RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records,
			BulkInsertOptions options, IDbConnection connection);
		#endif
		string GetDbTypeName(object value);
        OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection);
		string CreateConnectionString(DatabaseInfo dbInfo);
		void BuildDatabaseInfoWithConnectionString(DatabaseInfo dbInfo);
		IDbProvider Provider {get; set;}
		IDbProvider CreateProvider();
	}
}
