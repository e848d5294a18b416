using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// Database agent: runs connections, commands, readers, transactions and data adapters on
    /// behalf of remote clients, which address them by the Guids kept in <see cref="ObjectManager"/>.
    /// </summary>
    public class DbAgentServer : IDbAgentServer
    {
        /// <summary>
        /// Objects unused for this long are disposed by the purge that Start begins.
        /// </summary>
        private static readonly TimeSpan IdleTimeout = TimeSpan.FromMinutes(30);

        private System.Threading.Timer _PurgeTimer;

        internal static DbAgentObjectManager ObjectManager { get; } = new DbAgentObjectManager();

        internal static AgentDbFactory DbFactory { get; private set; }

        public DbAgentServer(IServerComponentHost host)
        {
            Host = host;
            DbFactory = new AgentDbFactory(host);
        }

        public IServerComponentHost Host { get; }

        public string Name { get; set; } = "DbAgent";

        public bool UsesRepository => false;

        /// <summary>
        /// Starts the periodic disposal of objects that clients left unused.
        /// </summary>
        public void Start()
        {
            _PurgeTimer ??= new System.Threading.Timer(_ => PurgeIdleObjects(), null, IdleTimeout, IdleTimeout);
        }

        private static void PurgeIdleObjects()
        {
            var limit = DateTime.Now - IdleTimeout;
            foreach (var item in ObjectManager.Items.Values.Where(item => item.LastAccessed < limit).ToList())
            {
                ObjectManager.Dispose(item.Guild);
            }
        }

        public DbAgentRemotingServer CreateRemotingServer()
        {
            return new DbAgentRemotingServer(this);
        }

        public Response<ServerMonitoringInfo> GetServerInfo()
        {
            return new Response<ServerMonitoringInfo>
            {
                ResponseType = CommandResponseType.Success,
                Result = new ServerMonitoringInfo
                {
                    ServerName = Environment.MachineName,
                    Status = ServerMonitoringStatus.Running
                }
            };
        }

        public void Dispose(Guid guid)
        {
            ObjectManager.Dispose(guid);
        }

        #region Providers

        private IDbProviderManager ProviderManager => JaldaLinContext.GetDbProviderManager(Host);

        public DbProviderInfo GetProviderInfo(string providerType)
        {
            return ProviderManager.GetProviderInfo(providerType);
        }

        public DbProviderInfo[] GetProviderInfos()
        {
            return ProviderManager.GetProviderInfos()?.ToArray();
        }

        public List<string> GetDatabases(DatabaseInfo databaseInfo)
        {
            return databaseInfo.GetProvider().GetDatabases(databaseInfo).Cast<string>().ToList();
        }

        public string CreateConnectionString(DatabaseInfo dbInfo)
        {
            return ((DbProviderBase)dbInfo.GetProvider()).GetConnectionString(dbInfo);
        }

        public Table GetTableSchema(DbTableSchemaRequest request)
        {
            if (request.IsView)
                request.TableInfo.TableType = TableObjectTypes.View;

            return request.DbInfo.GetProvider().GetTableSchema(request.TableInfo, request.DbInfo);
        }

        public IEnumerable<TableInfo> GetTableList(DbTableListRequest request)
        {
            return request.DbInfo.GetProvider().GetTableObjects(request.DbInfo, request.TableInfo, request.TableObjectTypes);
        }

        public AObject GetSchema(DbSchemaRequest request)
        {
            return request.DbInfo.GetProvider().GetSchema(request.DbInfo, request.SchemaName, request.Restrictions).ToAObject();
        }

        #endregion

        #region Readers

        /// <summary>
        /// Reads up to rowCount further rows of the reader; an empty table means the reader is at
        /// its end.
        /// </summary>
        public AObject GetRows(Guid readerGuid, int rowCount)
        {
            var reader = ObjectManager.GetReader(readerGuid);
            var table = new DataTable();

            for (var i = 0; i < reader.FieldCount; i++)
            {
                table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
            }

            var values = new object[reader.FieldCount];
            while (table.Rows.Count < rowCount && reader.Read())
            {
                reader.GetValues(values);
                table.Rows.Add(values);
            }

            return table.ToAObject();
        }

        public void CloseReader(Guid readerGuid)
        {
            ObjectManager.GetReader(readerGuid).Close();
            ObjectManager.Dispose(readerGuid);
        }

        public ReaderFieldMetadata[] GetMetadata(Guid readerGuid)
        {
            var reader = ObjectManager.GetReader(readerGuid);

            return Enumerable.Range(0, reader.FieldCount)
                .Select(i => new ReaderFieldMetadata { Name = reader.GetName(i), FullTypeName = reader.GetFieldType(i).FullName })
                .ToArray();
        }

        public AObject GetSchemaTable(Guid readerGuid)
        {
            return ObjectManager.GetReader(readerGuid).GetSchemaTable().ToAObject();
        }

        #endregion

        #region Commands

        public Guid CreateCommand(DbClientInfo client)
        {
            return new DbCommandAgent(client, Host).Guid;
        }

        public Guid ExecuteReader(Guid commandGuid, CommandActionList actions)
        {
            return new DbCommandAgent(commandGuid, Host).ExecuteReader(actions, CommandBehavior.Default);
        }

        public int ExecuteNonQuery(Guid commandGuid, CommandActionList actions)
        {
            return new DbCommandAgent(commandGuid, Host).ExecuteNonQuery(actions);
        }

        public object ExecuteScalar(Guid commandGuid, CommandActionList actions)
        {
            return new DbCommandAgent(commandGuid, Host).ExecuteScalar(actions);
        }

        public void PrepareCommand(Guid commandGuid, CommandActionList actions)
        {
            new DbCommandAgent(commandGuid, Host).Prepare(actions);
        }

        public void CancelCommand(Guid commandGuid)
        {
            new DbCommandAgent(commandGuid, Host).Cancel();
        }

        #endregion

        #region Connections

        public Guid CreateConnection(DbClientInfo client)
        {
            var connection = DbFactory.CreateConnection(client.ProviderType)
                ?? throw new DbProviderException(string.Format(
                    Localization.Localizable.Messages.DatabaseProviderP0IsNotInstalledOnThisMachine.Text, client.ProviderType));

            return ObjectManager.Add(connection, client);
        }

        /// <summary>
        /// Opens the connection with the connection string the client sent and returns its state.
        /// </summary>
        public AgentConnectionProperties OpenConnection(Guid connectionGuid, AgentConnectionProperties properties)
        {
            var connection = ObjectManager.GetConnection(connectionGuid);

            if (!string.IsNullOrEmpty(properties?.ConnectionString))
                connection.ConnectionString = properties.ConnectionString;

            if (!string.IsNullOrEmpty(properties?.AccessToken) && connection is Microsoft.Data.SqlClient.SqlConnection sqlConnection)
                sqlConnection.AccessToken = properties.AccessToken;

            connection.Open();
            return GetConnectionProperties(connection);
        }

        public void CloseConnection(Guid connectionGuid)
        {
            ObjectManager.GetConnection(connectionGuid).Close();
        }

        public AgentConnectionProperties ChangeDatabase(Guid connectionGuid, string newDatabase)
        {
            var connection = ObjectManager.GetConnection(connectionGuid);
            connection.ChangeDatabase(newDatabase);
            return GetConnectionProperties(connection);
        }

        public AgentConnectionProperties GetConnectionProperties(Guid guid)
        {
            return GetConnectionProperties(ObjectManager.GetConnection(guid));
        }

        private static AgentConnectionProperties GetConnectionProperties(DbConnection connection)
        {
            return new AgentConnectionProperties
            {
                ConnectionString  = connection.ConnectionString,
                ConnectionTimeout = connection.ConnectionTimeout,
                Database          = connection.Database,
                DataSource        = connection.DataSource,
                ServerVersion     = connection.State == ConnectionState.Open ? connection.ServerVersion : null,
                State             = connection.State
            };
        }

        #endregion

        #region Transactions

        public Guid BeginTransaction(Guid connectionGuid)
        {
            var transaction = ObjectManager.GetConnection(connectionGuid).BeginTransaction();
            var client = ObjectManager.GetClientInfo(connectionGuid);

            return new DbTransactionAgent(transaction, client).Guid;
        }

        public void CommitTransaction(Guid transactionGuid)
        {
            new DbTransactionAgent(transactionGuid).Commit();
        }

        public void RollbackTransaction(Guid transactionGuid)
        {
            new DbTransactionAgent(transactionGuid).Rollback();
        }

        #endregion

        #region Data adapters

        public Guid CreateDataAdapter(DbClientInfo client)
        {
            return new DbDataAdapterAgent(client, Host).Guid;
        }

        public DataSet AdapterFill(Guid adapterGuid, AgentAdapterProperties properties)
        {
            var dataSet = new DataSet();
            GetAdapterAgent(adapterGuid, properties).Fill(dataSet);
            return dataSet;
        }

        public int AdapterUpdate(AdapterUpdateRequest info)
        {
            if (info.Rows == null || info.Rows.Length == 0)
                return 0;

            var table = info.Rows[0].Table;
            var dataSet = table.DataSet;
            if (dataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(table);
            }

            return GetAdapterAgent(info.AdapterGuid, info.Properties).Update(dataSet, null);
        }

        private DbDataAdapterAgent GetAdapterAgent(Guid adapterGuid, AgentAdapterProperties properties)
        {
            return new DbDataAdapterAgent(adapterGuid, Host)
            {
                SelectCommand   = properties?.SelectCommand,
                SelectActions   = properties?.SelectActions,
                InsertCommand   = properties?.InsertCommand,
                InsertActions   = properties?.InsertActions,
                UpdateCommand   = properties?.UpdateCommand,
                UpdateActions   = properties?.UpdateActions,
                DeleteCommand   = properties?.DeleteCommand,
                DeleteActions   = properties?.DeleteActions,
                UpdateBatchSize = properties?.UpdateBatchSize ?? 0
            };
        }

        #endregion
    }
}
