/*
 * Stores ServerConnectPropertiesGeneral in the database as XML in the PropertiesXml column of a
 * ServerPropertiesGeneral row. LoadFromDb reads the first such row and deserializes it. SaveToDb
 * serializes the object and replaces the stored row with a delete followed by an insert. The
 * DatabaseInfo passed in is kept in _dbInfo and used to open connections.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
	public class ServerConnectPropertiesGeneralPersister : DbPersisterWithParams<ServerPropertiesGeneral>
	{

		private readonly DatabaseInfo _dbInfo;

		public ServerConnectPropertiesGeneralPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
		{
			_dbInfo = dbInfo;
		}

		/// <summary>
		/// Builds a select over ServerPropertiesGeneral in the configured schema and returns only
		/// the first row, so any further rows are ignored.
		/// </summary>
		public ServerPropertiesGeneral LoadFirst(IDbConnection connection, IDbTransaction transaction = null)
		{
			var sql = SqlDomBuilder.BuildQueryCodeDom(typeof(ServerPropertiesGeneral), false, DbInfo.Schema);
			return LoadFirst(sql, connection, transaction);
		}

		public ServerConnectPropertiesGeneral LoadFromDb()
		{
			try
			{
				// With no database configured it returns null instead of throwing, as it also does
				// for a missing row or a null PropertiesXml.
				if (_dbInfo == null) return null;

				using (var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
				{
					var connectionProperties = LoadFirst(connection);

					if (connectionProperties?.PropertiesXml is null) return null;
					
					return (ServerConnectPropertiesGeneral)XmlConverter.XmlToClassObject(connectionProperties.PropertiesXml, typeof(ServerConnectPropertiesGeneral));
				}
			}
			catch (DbProviderException ex)
			{
				// Database errors and all other errors are both wrapped in
				// InvalidOperationException with different messages, and the original is kept as
				// InnerException.
				throw new InvalidOperationException(
					"A database error occurred while trying to load the server properties.",
					ex);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(
					"An error occurred while trying to load the server properties.",
					ex);
			}
		}

		/// <summary>
		/// Runs an upsert and returns the affected row count. Only when exactly one row changed
		/// does it read the generated key back into obj.
		/// </summary>
		public int Upsert(ServerPropertiesGeneral obj, IDbConnection connection, IDbTransaction transaction = null)
		{
			var sql = SqlDomBuilder.BuildUpsertCodeDom(obj, DbInfo.Schema);
			int noOfRowsAffected = RunSqlNonQuery(sql, connection, transaction);

			if (noOfRowsAffected == 1)
			{
				SetSystemGeneratedKey(obj, connection, transaction);
			}

			return noOfRowsAffected;
		}

		/// <summary>
		/// Delete runs before InsertAndLoad on the same connection and transaction. Without a
		/// transaction the two steps commit separately.
		/// </summary>
		public ServerPropertiesGeneral DeleteAndInsert(ServerPropertiesGeneral obj, IDbConnection connection, IDbTransaction transaction = null)
		{
			Delete(obj, connection, transaction);
			return InsertAndLoad(obj, connection, transaction);
		}

		public void SaveToDb(ServerConnectPropertiesGeneral connectProperties)
		{
			// No transaction is passed to DeleteAndInsert, so the delete and the insert commit on
			// their own.
			using (var connection = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
			{
				var newXmlData = XmlConverter.ClassObjectToXml(connectProperties);
				var propsGeneral = new ServerPropertiesGeneral();

				propsGeneral.PropertiesXml = newXmlData;
				DeleteAndInsert(propsGeneral, connection);
			}
		}
	}
}
