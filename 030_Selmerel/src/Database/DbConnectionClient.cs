using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
	/// <summary>
	/// Client view of a connection held by a database agent, addressed by its Guid. The connection
	/// string is sent to the agent when the connection is opened.
	/// </summary>
	public class DbConnectionClient : DbConnection
	{
		internal readonly Guid AgentConnection;
		private readonly IDbAgentProxy Server;
		private readonly DataProviderType ProviderType;
		private AgentConnectionProperties _Properties = new AgentConnectionProperties();

		public DbConnectionClient(IDbAgentProxy server, DataProviderType providerType)
		{
			DbClientInfo clientInfo = new DbClientInfo
			{
				SessionId = JaldaLinContext.Client.ClientSessionGuid,
				ProviderType = providerType
			};

			Server          = server;
			ProviderType    = providerType;
			AgentConnection = server.CreateConnection(clientInfo);
		}

		/// <summary>
		/// Connection information the connection was created for.
		/// </summary>
		public DatabaseInfo DbInfo { get; set; }

		public override string ConnectionString
		{
			get => _Properties.ConnectionString;
			set => _Properties.ConnectionString = value;
		}

		/// <summary>
		/// Access token sent to the agent with the connection properties when the connection opens.
		/// </summary>
		public string AccessToken
		{
			get => _Properties.AccessToken;
			set => _Properties.AccessToken = value;
		}

		public override int ConnectionTimeout => _Properties.ConnectionTimeout;

		public override string Database => _Properties.Database;

		public override string DataSource => _Properties.DataSource;

		public override string ServerVersion => _Properties.ServerVersion;

		public override ConnectionState State => _Properties.State;

		public override void Open()
		{
			try
			{
				_Properties = Server.OpenConnection(AgentConnection, _Properties);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}

			OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, State));
		}

		public override void Close()
		{
			if (State == ConnectionState.Closed)
				return;

			var previous = State;
			try
			{
				Server.CloseConnection(AgentConnection);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}

			_Properties.State = ConnectionState.Closed;
			OnStateChange(new StateChangeEventArgs(previous, ConnectionState.Closed));
		}

		public override void ChangeDatabase(string databaseName)
		{
			try
			{
				_Properties = Server.ChangeDatabase(AgentConnection, databaseName);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			try
			{
				return new DbTransactionClient(this, Server, Server.BeginTransaction(AgentConnection));
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		protected override DbCommand CreateDbCommand()
		{
			return new DbCommandClient(Server, ProviderType) { Connection = this };
		}

		/// <summary>
		/// Releases the agent connection on explicit disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				Server.Dispose(AgentConnection);
			}
		}
	}
}
