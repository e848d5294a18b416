/*
 * Exposes the database agent operations of IDbAgentProxy over REST, turning each call into one
 * HTTP request under the "api/db" service through the inherited Helpers. Connections, commands,
 * readers, transactions and adapters are addressed by Guid handles that the Create, Execute and
 * Begin calls return and that later calls put back into the request path. For example, a reader
 * guid comes from ExecuteReader, is read with GetRows and is closed with CloseReader. Tabular
 * replies arrive as AObject and are turned into a DataTable with ToDataTable, except AdapterFill,
 * which asks for a DataSet directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Sdk
{
    [Browsable(false)]
    public class DbAgentClient : RestClientSelmerelServerBase, IDbAgentProxy
    {
        /// <summary>
        /// Every relative path below resolves under the "api/db" service of serverUri; timeout and
        /// compressed go unchanged to the base constructor.
        /// </summary>
        public DbAgentClient(string serverUri, int timeout = 100, bool compressed = false) : base(serverUri, "api/db", timeout, compressed)
        {
        }

        public DbProviderInfo[] GetDbProviderList()
        {
            return Helpers.Get<DbProviderInfo[]>("DbProviders");
        }

        #region Resource Management

        /// <summary>
        /// Sends a DELETE for the server object with this guid; it does not touch this client's own
        /// HttpClient or run the inherited disposal.
        /// </summary>
        public void Dispose(Guid guid)
        {
            Helpers.Delete(UriTemplates.BuildUri("DisposeObject/{guid}", guid));
        }

        #endregion

        #region Record reader functionality

        /// <summary>
        /// readerGuid is the handle ExecuteReader returned. A null AObject reply yields null, not
        /// an empty table, so callers must check for null before reading rows.
        /// </summary>
        public DataTable GetRows(Guid readerGuid, int rowCount)
        {
            AObject data = Helpers.Get<AObject>(UriTemplates.BuildUri("Reader/{readerGuid}/{rowCount}", readerGuid, rowCount));
            return data?.ToDataTable();
        }

        public void CloseReader(Guid readerGuid)
        {
            // The reader is named in the path, and the body is only Guid.Empty.
            Helpers.Post(UriTemplates.BuildUri("Reader/{readerGuid}/Close", readerGuid), default(Guid));
        }

        public ReaderFieldMetadata[] GetMetadata(Guid readerGuid)
        {
            return Helpers.Get<ReaderFieldMetadata[]>(UriTemplates.BuildUri("Reader/{readerGuid}", readerGuid));
        }

        public DataTable GetSchemaTable(Guid readerGuid)
        {
            // Same AObject-to-DataTable path as GetRows, so a null reply also gives null here.
            var schemaTable = Helpers.Get<AObject>(UriTemplates.BuildUri("Reader/{readerGuid}/SchemaTable", readerGuid));
            return schemaTable?.ToDataTable();
        }


        #endregion

        #region Command
        /// <summary>
        /// The returned guid is the command handle that the Execute calls, PrepareCommand and
        /// CancelCommand put into their paths.
        /// </summary>
        public Guid CreateCommand(DbClientInfo client)
        {
            return Helpers.Put<Guid, DbClientInfo>(UriTemplates.BuildUri("Command"), client);
        }

        #region Executions
        /// <summary>
        /// The Guid returned is a reader handle for GetRows, GetMetadata, GetSchemaTable and
        /// CloseReader.
        /// </summary>
        public Guid ExecuteReader(Guid commandGuid, CommandActionList actions)
        {
            return Helpers.Post<Guid, CommandActionList>(UriTemplates.BuildUri("Command/{commandGuid}/Reader", commandGuid), actions);
        }

        public int ExecuteNonQuery(Guid commandGuid, CommandActionList actions)
        {
            return Helpers.Post<int, CommandActionList>(UriTemplates.BuildUri("Command/{commandGuid}/NonQuery", commandGuid), actions);
        }

        public object ExecuteScalar(Guid commandGuid, CommandActionList actions)
        {
            return Helpers.Post<object, CommandActionList>(UriTemplates.BuildUri("Command/{commandGuid}/Scalar", commandGuid), actions);
        }

        #endregion

        #region Miscellania
        public void PrepareCommand(Guid commandGuid, CommandActionList actions)
        {
            // The server replies with a long, which is discarded here.
            Helpers.Post<long, CommandActionList>(UriTemplates.BuildUri("Command/{commandGuid}/Prepare", commandGuid), actions);
        }

        public void CancelCommand(Guid commandGuid)
        {
            Helpers.Post(UriTemplates.BuildUri("Command/{commandGuid}/Cancel", commandGuid), default(Guid));
        }
        #endregion

        #endregion

        #region Connection       
        /// <summary>
        /// The returned guid is the connection handle used by OpenConnection, CloseConnection,
        /// ChangeDatabase, GetConnectionProperties and BeginTransaction.
        /// </summary>
        public Guid CreateConnection(DbClientInfo client)
        {
            return Helpers.Put<Guid, DbClientInfo>("Connection", client);
        }

        /// <summary>
        /// Sends the caller's properties and returns the copy the server sends back, so callers
        /// should use the returned object.
        /// </summary>
        public AgentConnectionProperties OpenConnection(Guid connectionGuid, AgentConnectionProperties properties)
        {
            return Helpers.Post<AgentConnectionProperties, AgentConnectionProperties>(UriTemplates.BuildUri("Connection/{connectionGuid}/Open", connectionGuid), properties);
        }

        public void CloseConnection(Guid connectionGuid)
        {
            Helpers.Post(UriTemplates.BuildUri("Connection/{connectionGuid}/Close", connectionGuid), default(Guid));
        }

        public AgentConnectionProperties ChangeDatabase(Guid connectionGuid, string newDatabase)
        {
            var parameters = new Dictionary<string, string>
            {
                { "connectionGuid", connectionGuid.ToString() },
                { "newDatabase", newDatabase }
            };

            // The new database name travels in the path and the body is null.
            return Helpers.Post<AgentConnectionProperties, object>(UriTemplates.BuildUri("Connection/{connectionGuid}/ChangeDatabase/{newDatabase}", connectionGuid, newDatabase), null);
        }

        #endregion

        #region Schema

        public DataTable GetSchema(DbSchemaRequest request)
        {
            var dataset = Helpers.Put<AObject, DbSchemaRequest>(UriTemplates.BuildUri("Schema"), request);
            return dataset?.ToDataTable();
        }

        public IEnumerable<TableInfo> GetTableList(DbTableListRequest request)
        {
            return Helpers.Put<IEnumerable<TableInfo>, DbTableListRequest>(UriTemplates.BuildUri("Tables"), request);
        }

        /// <summary>
        /// The TableInfo and Table replies are deserialized directly, without the AObject step used
        /// by GetSchema.
        /// </summary>
        public Table GetTableSchema(DbTableSchemaRequest request)
        {
            return Helpers.Put<Table, DbTableSchemaRequest>(UriTemplates.BuildUri("Table"), request);
        }

        public AgentConnectionProperties GetConnectionProperties(Guid guid)
        {
            return Helpers.Get<AgentConnectionProperties>(UriTemplates.BuildUri("Connection/{connectionGuid}", guid));
        }

        #endregion

        #region Transaction

        /// <summary>
        /// The returned guid is the transaction handle that CommitTransaction and
        /// RollbackTransaction take.
        /// </summary>
        public Guid BeginTransaction(Guid connectionGuid)
        {
            return Helpers.Put<Guid, object>(UriTemplates.BuildUri("{connectionGuid}/BeginTransaction", connectionGuid), null);
        }

        public void CommitTransaction(Guid transactionGuid)
        {
            // Commit and rollback use PUT with a Guid.Empty body, whereas the Close calls use
            // POST.
            Helpers.Put(UriTemplates.BuildUri("Transaction/{transactionGuid}/Commit", transactionGuid), default(Guid));
        }

        public void RollbackTransaction(Guid transactionGuid)
        {
            Helpers.Put(UriTemplates.BuildUri("Transaction/{transactionGuid}/Rollback", transactionGuid), default(Guid));
        }

        #endregion

        #region Sql Client Data Adapter Faniliarity

        public Guid CreateDataAdapter(DbClientInfo client)
        {
            return Helpers.Put<Guid, DbClientInfo>(UriTemplates.BuildUri("Adapter/Create"), client);
        }

        /// <summary>
        /// adapterGuid comes from CreateDataAdapter, and the DataSet is deserialized as is.
        /// </summary>
        public DataSet AdapterFill(Guid adapterGuid, AgentAdapterProperties properties)
        {
            return Helpers.Put<DataSet, AgentAdapterProperties>(UriTemplates.BuildUri("Adapter/{adapterGuid}/Fill", adapterGuid), properties);
        }

        public int AdapterUpdate(AdapterUpdateRequest request)
        {
            // The adapter guid is read from the request for the path and also sent in the body; a
            // null request throws NullReferenceException before any call is made.
            return Helpers.Put<int, AdapterUpdateRequest>(UriTemplates.BuildUri("Adapter/{adapterGuid}/Update", request.AdapterGuid), request);
        }

        #endregion

        #region Connection string

        public string CreateConnectionString(DatabaseInfo dbInfo)
        {
            return Helpers.Put<string, DatabaseInfo>(UriTemplates.BuildUri("ConnectionString"), dbInfo);
        }
        #endregion
    }
}
