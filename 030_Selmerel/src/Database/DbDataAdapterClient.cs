using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Database
{
	/// <summary>
	/// Client view of a data adapter held by a database agent. Fill and Update send the agent the
	/// adapter's commands (their agent Guids and recorded actions) and run there.
	/// </summary>
	public class DbDataAdapterClient : DbDataAdapter
	{
		internal readonly Guid AgentAdapter;
		private readonly IDbAgentProxy Server;

		public DbDataAdapterClient(IDbAgentProxy server, DataProviderType providerType)
		{
			DbClientInfo clientInfo = new DbClientInfo
			{
				SessionId = JaldaLinContext.Client.ClientSessionGuid,
				ProviderType = providerType
			};

			Server       = server;
			AgentAdapter = server.CreateDataAdapter(clientInfo);
		}

		public override int Fill(DataSet dataSet)
		{
			try
			{
				DataSet result = Server.AdapterFill(AgentAdapter, GetProperties());
				if (result == null)
					return 0;

				dataSet.Merge(result);
				return result.Tables.Cast<DataTable>().Sum(table => table.Rows.Count);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		public override int Update(DataSet dataSet)
		{
			try
			{
				var mapping = TableMappings.Count > 0 ? TableMappings[0] : null;
				var tableName = mapping?.DataSetTable ?? "Table";
				var table = dataSet.Tables.Contains(tableName) ? dataSet.Tables[tableName] : dataSet.Tables[0];

				var request = new AdapterUpdateRequest
				{
					AdapterGuid = AgentAdapter,
					Rows        = table.Rows.Cast<DataRow>().Where(row => row.RowState != DataRowState.Unchanged).ToArray(),
					Mapping     = mapping,
					Properties  = GetProperties()
				};

				return Server.AdapterUpdate(request);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		/// <summary>
		/// Collects the agent Guid and the pending actions of each of the adapter's commands; a
		/// command that is not set leaves its Guid null.
		/// </summary>
		private AgentAdapterProperties GetProperties()
		{
			var select = SelectCommand as DbCommandClient;
			var insert = InsertCommand as DbCommandClient;
			var update = UpdateCommand as DbCommandClient;
			var delete = DeleteCommand as DbCommandClient;

			return new AgentAdapterProperties
			{
				SelectCommand   = select?.AgentCommand,
				SelectActions   = select?.GetActions(),
				InsertCommand   = insert?.AgentCommand,
				InsertActions   = insert?.GetActions(),
				UpdateCommand   = update?.AgentCommand,
				UpdateActions   = update?.GetActions(),
				DeleteCommand   = delete?.AgentCommand,
				DeleteActions   = delete?.GetActions(),
				UpdateBatchSize = UpdateBatchSize
			};
		}

		/// <summary>
		/// Releases the agent adapter on explicit disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				Server.Dispose(AgentAdapter);
			}
		}
	}
}
