/*
 * Exposes AdmDbServer to remote callers, one method per server operation. Almost every method
 * passes its call through the base Run helper, which returns Response or Response<T> to the
 * caller. CreateConnection and GetServerInfo check for a missing server themselves. The name
 * members forward to the base class.
 */
using System;
using System.Data;
using Adm.Ado.Net;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.AdmServer
{
	/// <summary>
	/// The wrapped AdmDbServer is held by RemotingServerBase and read through Server.
	/// </summary>
	public class AdmRemotingServer : RemotingServerBase<AdmDbServer>, IServer, INamed
	{
		public AdmRemotingServer(AdmDbServer server) : base(server)
		{

		}

		public bool UsesRepository => Server.UsesRepository;

		/// <summary>
		/// Bypasses Run and yields null when no server is attached.
		/// </summary>
		public Response<ServerMonitoringInfo> GetServerInfo() => Server?.GetServerInfo();

		public Response ChangeDatabase(string databaseName)
		{
			return Run(() => Server.ChangeDatabase(databaseName));
		}

		public Response<AdmServerConnection> CreateConnection()
		{
			// Throws directly, before Run, when no server is attached to this process.
			if (Server == null) throw new AdmException(Localizable.Messages.SelmerelVirtualServerIsNotPresentInThisProcess.Text);
			return Run(() => Server.CreateConnection());
		}

		public Response Dispose(Guid serverObject)
		{
			return Run(() => Server.Dispose(serverObject));
		}

		public Response<Guid> ExecuteReader(VirtualQuery query)
		{
			return Run(() => Server.ExecuteReader(query));
		}

		public Response<AdmServerDataObject[]> FetchNext(Guid reader, int count)
		{
			return Run(() => Server.FetchNext(reader, count));
		}

		public Response<DataTable> GetColumns(string databaseName, string objectName)
		{
			return Run(() => Server.GetColumns(databaseName, objectName));
		}

		public Response<VirtualDbInfo> GetDatabaseInfo(string databaseName)
		{
			return Run(() => Server.GetDatabaseInfo(databaseName));
		}

		public Response<DataTable> GetDatabases(UserInfo user)
		{
			return Run(() => Server.GetDatabases(user));
		}

		public Response<DataTable> GetDataTypes()
		{
			return Run(() => Server.GetDataTypes());
		}

		/// <summary>
		/// The client timestamp passes through, so full metadata comes back unless it matches the
		/// model's update time.
		/// </summary>
		public Response<AdmDbMetadata> GetDbMetadata(string databaseName, DateTime clientCopyDateTime = default)
		{
			return Run(() => Server.GetDbMetadata(databaseName, clientCopyDateTime));
		}

		/// <summary>
		/// Only starting the validation goes through Run; the returned id tracks the background
		/// run's trace session.
		/// </summary>
		public Response<long> StartDataValidation(string databaseName, object validationOptions)
		{
			return Run(() => Server.StartDataValidation(databaseName, validationOptions));
		}

		public Response<DataTable> GetForeignKeys(string databaseName, string parentObject)
		{
			return Run(() => Server.GetForeignKeys(databaseName, parentObject));
		}

		public Response<AdmReaderMetadata> GetReaderMetadata(Guid reader)
		{
			return Run(() => Server.GetReaderMetadata(reader));
		}

		public Response<DataTable> GetTables(string databaseName)
		{
			return Run(() => Server.GetTables(databaseName));
		}

		public Response OpenConnection(string connectionString)
		{
			return Run(() => Server.OpenConnection(connectionString));
		}
		public Response RebuildSchedules(string databaseName)
		{
			return Run(() => Server.RebuildSchedules(databaseName));
		}

		public Response RepopulateCache(string databaseName, string entityName)
		{
			// Binds to AdmDbServer's two-string overload, not the one taking a trace session id.
			return Run(() => Server.RepopulateCache(databaseName, entityName));
		}

		public Response<EntityCacheInfo> GetCacheInfo(string databaseName, string entityName)
		{
			return Run(() => Server.GetCacheInfo(databaseName, entityName));
		}

		public Response<EntityCacheInfoDetailed> GetCacheInfoDetailed(string databaseName, string entityName)
		{
			return Run(() => Server.GetCacheInfoDetailed(databaseName, entityName));
		}

		public Response<EntityCacheInfo[]> GetCacheInfos(string databaseName)
		{
			return Run(() => Server.GetCacheInfos(databaseName));
		}

		/// <summary>
		/// Explicit INamed implementation that reads and writes the base class Name.
		/// </summary>
		string INamed.Name { get => base.Name; set => base.Name = value; }
	}
}
