/*
 * Client-side contract for database work through an agent, where each connection, command, reader,
 * transaction and data adapter is addressed by a Guid. The Create methods, BeginTransaction and
 * ExecuteReader return Guids that later calls take by parameter name. With them a caller opens or
 * changes a connection, runs commands with a CommandActionList, pulls rows from a reader with
 * GetRows, and then closes or disposes by Guid. Schema queries, table lists and provider listing
 * use request objects instead of handles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace Selmerel.Core
{
	public interface IDbAgentProxy : ITransferProxyBase, IDisposable
	{
		DataSet AdapterFill(Guid adapterGuid, AgentAdapterProperties properties);
		int AdapterUpdate(AdapterUpdateRequest request);
		Guid BeginTransaction(Guid connectionGuid);
		void CancelCommand(Guid commandGuid);
		AgentConnectionProperties ChangeDatabase(Guid connectionGuid, string newDatabase);
		void CloseConnection(Guid connectionGuid);
		void CloseReader(Guid readerGuid);
		void CommitTransaction(Guid transactionGuid);
		Guid CreateCommand(DbClientInfo client);
		Guid CreateConnection(DbClientInfo client);
		Guid CreateDataAdapter(DbClientInfo client);
		void Dispose(Guid guid);
		int ExecuteNonQuery(Guid commandGuid, CommandActionList actions);
		Guid ExecuteReader(Guid commandGuid, CommandActionList actions);
		object ExecuteScalar(Guid commandGuid, CommandActionList actions);
		AgentConnectionProperties GetConnectionProperties(Guid guid);
		DbProviderInfo[] GetDbProviderList();
		ReaderFieldMetadata[] GetMetadata(Guid readerGuid);
		DataTable GetRows(Guid readerGuid, int rowCount);
		DataTable GetSchema(DbSchemaRequest request);
		IEnumerable<TableInfo> GetTableList(DbTableListRequest request);
		Table GetTableSchema(DbTableSchemaRequest request);
		DataTable GetSchemaTable(Guid readerGuid);
		AgentConnectionProperties OpenConnection(Guid connectionGuid, AgentConnectionProperties properties);
		void PrepareCommand(Guid commandGuid, CommandActionList actions);
		void RollbackTransaction(Guid transactionGuid);
		public string CreateConnectionString(DatabaseInfo dbInfo);
	}
}
