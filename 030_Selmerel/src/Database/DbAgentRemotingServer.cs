/*
 * Exposes the database agent operations to remote callers by forwarding each call to the wrapped
 * DbAgentServer, which the base class makes available as Server. Almost every method passes a
 * lambda to the base Run helper and returns the Response it produces, so a result and its outcome
 * travel in one envelope. GetServerInfo and GetDatabases return the server's value directly
 * instead. Objects are identified by Guids: CreateConnection, CreateCommand, CreateDataAdapter,
 * ExecuteReader and BeginTransaction hand them out, and later calls such as OpenConnection,
 * GetRows and CommitTransaction pass them back, so a client creates an object before using it and
 * releases it by the same Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Server;

namespace Selmerel.Database
{
    /// <summary>
    /// Represents a database agent server that is capable of remoting.
    /// </summary>
    public class DbAgentRemotingServer : RemotingServerBase<IDbAgentServer>, IServer, INamed
    {
        /// <summary>
        /// The concrete DbAgentServer is handed to the base, which exposes it as Server; every
        /// forwarding method below relies on it.
        /// </summary>
        public DbAgentRemotingServer(DbAgentServer server) : base(server)
        {
        }

        /// <summary>
        /// Gets whether the implementing server object uses a repository.
        /// </summary>
        public bool UsesRepository => false;

        /// <summary>
        /// Not wrapped in Run: the Response built by the server is passed through unchanged.
        /// </summary>
        public Response<ServerMonitoringInfo> GetServerInfo()
        {
            return Server.GetServerInfo();
        }

        public Response<DbProviderInfo[]> GetDbProviderList(string subdomain)
        {
            // The host is resolved before Run is entered, so a failure in GetInstance happens
            // outside the Run wrapper rather than inside the delegate.
            var host = JaldaLinContext.GetInstance(subdomain);

            return Run(
                delegate
                {
                    var providers = JaldaLinContext.GetDbProviderManager(host);

                    // With no provider manager for the host, the delegate yields default, which
                    // for an array is null, so the response carries null rather than an empty
                    // array.
                    if (providers is null)
                    {
                        return default;
                    }

                    var result = providers.GetProviderInfos();

                    // A null provider list also yields null, while a non-null empty list becomes
                    // an empty array.
                    if (result is null)
                    {
                        return default;
                    }

                    return result.ToArray();
                });
        }
        /// <summary>
        /// The delegate returns nothing, so Run produces a Response without a value.
        /// </summary>
        public Response Dispose(Guid connectionGuid)
        {
            return Run(
                delegate
                    {
                        Server.Dispose(connectionGuid);
                    });
        }
        /// <summary>
        /// Reads rows from the reader whose Guid ExecuteReader returned, passing rowCount through
        /// to the server.
        /// </summary>
        public Response<AObject> GetRows(Guid readerGuid, int rowCount)
        {
            return Run(
                () =>
                    Server.GetRows(readerGuid, rowCount));
        }
        public Response CloseReader(Guid readerGuid)
        {
            return Run(
                delegate
                    {
                        Server.CloseReader(readerGuid);
                    });
        }

        public Response<ReaderFieldMetadata[]> GetMetadata(Guid readerGuid)
        {
            return Run(
                () =>
                    Server.GetMetadata(readerGuid));
        }

        public Response<AObject> GetSchemaTable(Guid readerGuid)
        {
            return Run(
                () =>
                    Server.GetSchemaTable(readerGuid));
        }

        public Response<Guid> CreateCommand(DbClientInfo client)
        {
            return Run(
                () => Server.CreateCommand(client));
        }
        /// <summary>
        /// Takes the Guid from CreateCommand and the action list to forward with it; the reply is
        /// the Guid of a new reader that GetRows, GetMetadata, GetSchemaTable and CloseReader take.
        /// </summary>
        public Response<Guid> ExecuteReader(Guid commandGuid, CommandActionList actions)
        {
            return Run(
                () => Server.ExecuteReader(commandGuid, actions));
        }
        public Response<int> ExecuteNonQuery(Guid commandGuid, CommandActionList actions)
        {
            return Run(
                () => Server.ExecuteNonQuery(commandGuid, actions));
        }
        public Response<object> ExecuteScalar(Guid commandGuid, CommandActionList actions)
        {
            return Run(
                () => Server.ExecuteScalar(commandGuid, actions));
        }
        public Response PrepareCommand(Guid commandGuid, CommandActionList actions)
        {
            return Run(
                () =>Server.PrepareCommand(commandGuid, actions));
        }
        public Response CancelCommand(Guid commandGuid)
        {
            return Run(
                () => Server.CancelCommand(commandGuid));
        }
        /// <summary>
        /// The returned Guid is the one that OpenConnection, ChangeDatabase, BeginTransaction,
        /// CloseConnection and Dispose later take.
        /// </summary>
        public  Response<Guid> CreateConnection(DbClientInfo client)
        {
            return Run(
                () => Server.CreateConnection(client));
        }
        public Response<AgentConnectionProperties> OpenConnection(Guid connectionGuid, AgentConnectionProperties properties)
        {
            return Run(
                () => Server.OpenConnection(connectionGuid, properties));
        }
        public Response CloseConnection(Guid connectionGuid)
        {
            return Run(
                () => Server.CloseConnection(connectionGuid));
        }
        public Response<AgentConnectionProperties> ChangeDatabase(Guid connectionGuid, string newDatabase)
        {
            return Run(
                () => Server.ChangeDatabase(connectionGuid, newDatabase));
        }
        public Response<AObject> GetSchema(DbSchemaRequest request)
        {
            return Run(
                () => Server.GetSchema(request));
        }
        public Response<AgentConnectionProperties> GetConnectionProperties(Guid guid)
        {
            return Run(
                () => Server.GetConnectionProperties(guid));
        }
        /// <summary>
        /// The returned transaction Guid is what CommitTransaction and RollbackTransaction take,
        /// and what a command's Transaction property refers to.
        /// </summary>
        public Response<Guid> BeginTransaction(Guid connectionGuid)
        {
            return Run(
                () => Server.BeginTransaction(connectionGuid));
        }
        public Response CommitTransaction(Guid transactionGuid)
        {
            return Run(
                () => Server.CommitTransaction(transactionGuid));
        }
        public Response RollbackTransaction(Guid transactionGuid)
        {
            return Run(
                () => Server.RollbackTransaction(transactionGuid));
        }
        public Response<Guid> CreateDataAdapter(DbClientInfo client)
        {
            return Run(
                () => Server.CreateDataAdapter(client));
        }
        /// <summary>
        /// The adapter Guid comes from CreateDataAdapter; the filled DataSet is returned inside the
        /// Response.
        /// </summary>
        public Response<System.Data.DataSet> AdapterFill(Guid adapterGuid, AgentAdapterProperties properties)
        {
            return Run(
                () => Server.AdapterFill(adapterGuid, properties));
        }
        public Response<int> AdapterUpdate(AdapterUpdateRequest info)
        {
            return Run(
                () => Server.AdapterUpdate(info));
        }
        public Response<IEnumerable<TableInfo>> GetTableList(DbTableListRequest request)
        {
            return Run(
                () => Server.GetTableList(request));
        }
        public Response<Table> GetTableSchema(DbTableSchemaRequest request)
        {
            return Run(
                () => Server.GetTableSchema(request));
        }
        public Response<string> CreateConnectionString(DatabaseInfo dbInfo)
        {
            return Run(
                () => Server.CreateConnectionString(dbInfo));
        }
        public Response<DbProviderInfo> GetProviderInfo(string providerType)
        {
            return Run(
                () => Server.GetProviderInfo(providerType));
        }
        public Response<DbProviderInfo[]> GetProviderInfos()
        {
            return Run(
                () => Server.GetProviderInfos());
        }
        /// <summary>
        /// Not wrapped in Run: the plain list is returned, and any exception from the server
        /// propagates straight to the caller.
        /// </summary>
        public List<string> GetDatabases(DatabaseInfo databaseInfo)
        {
            return Server.GetDatabases(databaseInfo);
        }

        private Response<Guid> CreateAndPublish(Func<Guid> createFunc, DbClientInfo client, Type agentType)
        {
            // A fresh Id is stamped on the client before the create delegate runs, so both the
            // delegate and the published message see the new Id.
            client.Id = Guid.NewGuid();
            var dbAgentResponse = Run(createFunc);
            // Published after Run returns, whatever the response holds, and tagged with the tenant
            // and service names.
            JaldaLinContext.MassTransitBus.Publish(new CreateDatabaseConnectionMessage {
                DbClientInfo = client,
                TenantName = TenantContext.TenantName,
                AgentType = agentType,
                ServiceName = JaldaLinContext.ServiceName
            });
            return dbAgentResponse;
        }

        private Response<AgentConnectionProperties> OpenAndPublish(Func<AgentConnectionProperties> openFunc, Guid connectionGuid, AgentConnectionProperties properties)
        {
            var agentConnectionPropertiesResponse = Run(openFunc);
            // Published after the open attempt regardless of its outcome; it carries the
            // properties passed in, not the ones the server returned.
            JaldaLinContext.MassTransitBus.Publish(new OpenDatabaseConnectionMessage
            {
                AgentConnectionProperties = properties,
                TenantName = TenantContext.TenantName,
                ConnectionGuid = connectionGuid,
                ServiceName = JaldaLinContext.ServiceName
            });
            return agentConnectionPropertiesResponse;
        }

        private Response CloseAndPublish(Action closeAction, Guid connectionGuid)
        {
            var response = Run(closeAction);
            // The close message is published after Run returns, whatever the response holds, and
            // identifies the connection only by its Guid.
            JaldaLinContext.MassTransitBus.Publish(new CloseDatabaseConnectionMessage
            {
                TenantName = TenantContext.TenantName,
                ConnectionGuid = connectionGuid,
                ServiceName = JaldaLinContext.ServiceName
            });
            return response;
        }
    }
}
