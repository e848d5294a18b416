/*
 * Service-side contract for agent database access that keeps the proxy's Guid-handle model for
 * connections, commands, readers, transactions and adapters. Reader rows, schema tables and schema
 * queries come back as AObject rather than DataTable. Under WCF only members marked
 * OperationContract become service operations. Provider info, database lists, ChangeDatabase,
 * table lists and connection-string building have no such mark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace Selmerel.Core
{
    [ServiceContract]
    public interface IDbAgentServer : IServer, INamed
    {
        [OperationContract]
        void Dispose(Guid guid);

        DbProviderInfo GetProviderInfo(string providerType);

        DbProviderInfo[] GetProviderInfos();

        List<string> GetDatabases(DatabaseInfo databaseInfo);

        [OperationContract]
        AObject GetRows(Guid readerGuid, int rowCount);

        [OperationContract]
        void CloseReader(Guid readerGuid);

        [OperationContract]
        ReaderFieldMetadata[] GetMetadata(Guid readerGuid);

        [OperationContract]
        AObject GetSchemaTable(Guid readerGuid);

        [OperationContract]
        Table GetTableSchema(DbTableSchemaRequest request);

        [OperationContract]
        Guid CreateCommand(DbClientInfo client);

        [OperationContract]
        Guid ExecuteReader(Guid commandGuid, CommandActionList actions);

        [OperationContract]
        int ExecuteNonQuery(Guid commandGuid, CommandActionList actions);

        [OperationContract]
        object ExecuteScalar(Guid commandGuid, CommandActionList actions);

        [OperationContract]
        void PrepareCommand(Guid commandGuid, CommandActionList actions);

        [OperationContract]
        void CancelCommand(Guid commandGuid);

        [OperationContract]
        Guid CreateConnection(DbClientInfo client);

        [OperationContract]
        AgentConnectionProperties OpenConnection(Guid connectionGuid, AgentConnectionProperties properties);

        [OperationContract]
        void CloseConnection(Guid connectionGuid);

        /// <summary>
        /// Without OperationContract this is not a WCF operation, so a client that only has the
        /// service contract cannot call it.
        /// </summary>
        AgentConnectionProperties ChangeDatabase(Guid connectionGuid, string newDatabase);

        /// <summary>
        /// Name sets the operation name used on the wire explicitly, and here it equals the method
        /// name.
        /// </summary>
        [OperationContract(Name = "GetSchema")]
        AObject GetSchema(DbSchemaRequest request);

        [OperationContract]
        AgentConnectionProperties GetConnectionProperties(Guid guid);

        [OperationContract]
        Guid BeginTransaction(Guid connectionGuid);

        [OperationContract]
        void CommitTransaction(Guid transactionGuid);

        [OperationContract]
        void RollbackTransaction(Guid transactionGuid);

        [OperationContract]
        Guid CreateDataAdapter(DbClientInfo client);

        /// <summary>
        /// Returns a DataSet, while the other tabular results on this contract use AObject.
        /// </summary>
        [OperationContract]
        DataSet AdapterFill(Guid adapterGuid, AgentAdapterProperties properties);
        
        [OperationContract]
        int AdapterUpdate(AdapterUpdateRequest info);

        /// <summary>
        /// This and CreateConnectionString are likewise outside the WCF operations.
        /// </summary>
        IEnumerable<TableInfo> GetTableList(DbTableListRequest request);

        public string CreateConnectionString(DatabaseInfo dbInfo);
    }
}
