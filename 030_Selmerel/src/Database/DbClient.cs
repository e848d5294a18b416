/*
 * Puts a client-side ADO.NET object model over a remote database agent, in which each command,
 * reader and transaction holds a Guid for a matching object on the server. Command property and
 * parameter changes are queued as actions and sent in one call when the command executes or
 * prepares. Readers pull rows in batches of up to 500 and read values from the cached batch.
 * Dispose calls ask the server to release the object behind each Guid.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Data;
using System.ServiceModel;
using Selmerel.Core;

namespace Selmerel.Database
{
	/// <summary>
	/// Server-side holder for a transaction that is registered in DbAgentServer.ObjectManager under
	/// its Guid, and removed from it after commit, rollback or disposal.
	/// </summary>
	[Serializable]
	public class DbTransactionAgent : AgentObjectBase
	{
		private readonly IDbTransaction Transaction;

		public DbTransactionAgent(Guid transactionGuid)
		{
			Guid = transactionGuid;
			// Looks up a transaction that is already registered rather than creating one.
			Transaction = DbAgentServer.ObjectManager.GetTransaction(transactionGuid);
		}

		public DbTransactionAgent(DbTransaction transaction, DbClientInfo client)
		{
			// Registers the transaction for this client and keeps the Guid it is given.
			Guid = DbAgentServer.ObjectManager.Add(transaction, client);
			Transaction = transaction;
		}

		public void Commit()
		{
			Transaction.Commit();
			Dispose();
		}

		public void Rollback()
		{
			Transaction.Rollback();
			Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				DbAgentServer.ObjectManager.Dispose(Guid);
			}
		}
	}

	/// <summary>
	/// Each command, connection and adapter it creates shares the same server proxy and provider
	/// type; parameters are plain local objects.
	/// </summary>
	public class DbAgentClientFactory : DbProviderFactory
	{
		private readonly DataProviderType ProviderType;
		internal readonly IDbAgentProxy Server;

		public DbAgentClientFactory(IDbAgentProxy server, DataProviderType providerType)
		{
			Server       = server;
			ProviderType = providerType;
		}

		public override DbCommand CreateCommand()
		{
			return new DbCommandClient(Server, ProviderType);
		}

		public override DbConnection CreateConnection()
		{
			return new DbConnectionClient(Server, ProviderType);
		}

		public override DbDataAdapter CreateDataAdapter()
		{
			return new DbDataAdapterClient(Server, ProviderType);
		}

		public override DbParameter CreateParameter()
		{
			return new DbParameterClient();
		}
	}

	public class DbClientException : DbException
	{
		public DbClientException(string message) : base(message)
		{
		}

		public DbClientException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public DbClientException(Exception innerException) : base(innerException.Message, innerException)
		{
		}
	}

	/// <summary>
	/// Setters keep a local copy of each value and queue a matching action, so nothing reaches the
	/// server until execution or Prepare.
	/// </summary>
	public class DbCommandClient : DbCommand
	{
		internal CommandActionList Actions = new CommandActionList();

		internal Guid AgentCommand;
		private readonly DbParameterCollectionClient _Parameters;

		private readonly IDbAgentProxy Server;
		private string _CommandText;
		private int _CommandTimeout;
		private CommandType _CommandType;
		internal DbConnection _DbConnection;
		private DbTransaction _DbTransaction;
		private UpdateRowSource _UpdateRowSource;

		public DbCommandClient(IDbAgentProxy server, DataProviderType providerType)
		{
			DbClientInfo clientInfo = new DbClientInfo()
			{
				SessionId = JaldaLinContext.Client.ClientSessionGuid,
				ProviderType = providerType
			};

			Server         = server;
			// The server-side command is created at construction, and its Guid identifies this
			// command in every later call.
			AgentCommand   = server.CreateCommand(clientInfo);
			_Parameters    = new DbParameterCollectionClient(this);
		}

		public override string CommandText
		{
			get => _CommandText;
			set
			{
				_CommandText = value;
				Actions.AddPropertySet(CommandProperty.Text, value);
			}
		}

		public override int CommandTimeout
		{
			get => _CommandTimeout;
			set
			{
				_CommandTimeout = value;
				Actions.AddPropertySet(CommandProperty.Timeout, value);
			}
		}

		public override CommandType CommandType
		{
			get => _CommandType;
			set
			{
				_CommandType = value;
				Actions.AddPropertySet(CommandProperty.CommandType, value);
			}
		}

		protected override DbConnection DbConnection
		{
			get => _DbConnection;
			set
			{
				_DbConnection = value;
				// Only DbConnectionClient instances can be assigned; any other connection type
				// fails the cast.
				Actions.AddPropertySet(CommandProperty.Connection, ((DbConnectionClient)value).AgentConnection);
			}
		}

		protected override DbParameterCollection DbParameterCollection => _Parameters;

		protected override DbTransaction DbTransaction
		{
			get => _DbTransaction;
			set
			{
				_DbTransaction = value;
				// Setting null only clears the local field, and no action is queued for it.
				if (value != null)
				{
					Actions.AddPropertySet(CommandProperty.Transaction, ((DbTransactionClient)value).Guid);
				}
			}
		}

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource
		{
			get => _UpdateRowSource;
			set
			{
				_UpdateRowSource = value;
				Actions.AddPropertySet(CommandProperty.UpdateRowSource, value);
			}
		}

		private DbClientInfo GetClientInfo(DataProviderType providerType)
		{
			return new DbClientInfo
			{
				SessionId    = JaldaLinContext.Client.ClientSessionGuid,
				ProviderType = providerType
			};
		}

		public override void Cancel()
		{
			try
			{
				Server.CancelCommand(AgentCommand);
			}
			catch (Exception ex)
			{
				// Any failure is wrapped in DbClientException so that callers see a DbException.
				throw new DbClientException(ex);
			}
		}

		protected override DbParameter CreateDbParameter()
		{
			return new DbParameterClient();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			try
			{
				CommandActionList actions = GetActions();
				Guid reader               = Server.ExecuteReader(AgentCommand, actions);
				return new DbDataReaderClient(Server, reader);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		public override int ExecuteNonQuery()
		{
			try
			{
				CommandActionList actions = GetActions();
				return Server.ExecuteNonQuery(AgentCommand, actions);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		/// <summary>
		/// Returns the queued property and parameter-create actions, followed by one set action per
		/// current parameter carrying its index, name and value. A fresh list then replaces the
		/// queue, so the next call sends only later changes plus the parameter values again.
		/// </summary>
		internal CommandActionList GetActions()
		{
			CommandActionList actions = Actions;
			for (int i = 0; i < Parameters.Count; i++)
			{
				IDataParameter param             = Parameters[i];
				CommandActionParameterSet action = new CommandActionParameterSet
				{
					Index = i,
					Name = param.ParameterName,
					Value = param.Value
				};

				actions.Add(action);
			}

			// Without this reset, actions already sent would be sent again on the next execution.
			Actions = new CommandActionList();
			return actions;
		}

		public override object ExecuteScalar()
		{
			try
			{
				CommandActionList actions = GetActions();
				return Server.ExecuteScalar(AgentCommand, actions);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		public override void Prepare()
		{
			try
			{
				CommandActionList actions = GetActions();
				Server.PrepareCommand(AgentCommand, actions);
			}
			catch (Exception ex)
			{
				throw new DbClientException(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				Server.Dispose(AgentCommand);
			}
		}
	}

	/// <summary>
	/// Reads results from a server-side reader through its Guid, holding one batch of rows at a
	/// time.
	/// </summary>
	public class DbDataReaderClient : AdoBaseReader
	{
		private readonly Guid Agent;

		private readonly ReaderFieldMetadata[] Metadata;

		private readonly IDbAgentProxy Server;
		private bool _IsClosed;
		private bool _IsEof;
		private int _RowsAffected;
		private DataTable Table;
		/// <summary>
		/// Index into Table of the current row; -1 means no row is positioned.
		/// </summary>
		private int CurrentIndex = -1;

		public DbDataReaderClient(IDbAgentProxy server, Guid agent)
		{
			Server   = server;
			Agent    = agent;
			Metadata = server.GetMetadata(agent);
            foreach (var meta in Metadata)
            {
	            // Type.GetType returns null for a name it cannot resolve.
	            meta.Type = Type.GetType(meta.FullTypeName);
            }
		}

		public override int Depth => 0;

		public override int FieldCount => Metadata.Length;


		/// <summary>
		/// Reports true until a fetch comes back empty, including before the first Read.
		/// </summary>
		public override bool HasRows => !_IsEof;

		public override bool IsClosed => _IsClosed;

		public override int RecordsAffected => _RowsAffected;

		public override void Close()
		{
			Server.CloseReader(Agent);
			_IsClosed = true;
		}

		public override object GetValue(int ordinal)
		{
			CheckReaderState();
			// Reads from the cached batch, so it is only meaningful after Read has returned true.
			return Table.Rows[CurrentIndex][ordinal];
		}
		
		protected override void CheckReaderState() 
		{
		}

		public override string GetDataTypeName(int ordinal)
		{
			return Metadata[ordinal].FullTypeName;
		}

		public override IEnumerator GetEnumerator()
		{
			return null;
		}

		public override Type GetFieldType(int ordinal)
		{
			return Type.GetType(Metadata[ordinal].FullTypeName);
		}

		public override string GetName(int ordinal)
		{
			return Metadata[ordinal].Name;
		}

		public override DataTable GetSchemaTable()
		{
			return Server.GetSchemaTable(Agent);
		}

		public override bool NextResult()
		{
			return false;
		}

		public override bool Read()
		{
			// Once the end is reached, the server is not asked again.
			if (_IsEof) return false;
			CurrentIndex ++;
			if (Table != null && CurrentIndex < Table.Rows.Count)
			{
				return true;
			}

			// For example, with a batch of 500 rows, calls 2 to 500 are served from the cache, and
			// call 501 gets here with CurrentIndex at 500 and fetches the next batch.
			Table = Server.GetRows(Agent, 500);
			if (Table == null || Table.Rows.Count == 0)
			{
				_IsEof = true;
				CurrentIndex = -1;
				return false;
			}

			// This counts the rows fetched across all batches.
			_RowsAffected += Table.Rows.Count;
			CurrentIndex = 0;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			Server.Dispose(Agent);
		}
	}

	[Serializable]
	public class DbParameterClient : BaseParameter
	{
		public DbParameterClient()
		{
		}
	}

	[Serializable]
	public class DbParameterCollectionClient : DbParameterCollectionBase
	{
		[NonSerialized]
		private readonly DbCommandClient Command;

		public DbParameterCollectionClient()
		{
		}

		public DbParameterCollectionClient(DbCommandClient command)
		{
			Command = command;
		}

		/// <summary>
		/// Adding a parameter queues a create action on the owning command, with its name, type and
		/// value.
		/// </summary>
		protected override void OnAddCompleted(object value, int index)
		{
			base.OnAddCompleted(value, index);
			var param = (DbParameterClient)value;
			Command.Actions.AddParameterCreate(param.ParameterName, param.CoreDbType, param.Value);
		}

		protected override void OnParameterSet(int index, DbParameter value)
		{
			base.OnParameterSet(index, value);
			Command.Actions.AddParameterSet(index, value);
		}

		protected override void OnParameterSet(string parameterName, DbParameter value)
		{
			base.OnParameterSet(parameterName, value);
			Command.Actions.AddParameterSet(parameterName, value);
		}
	}

	/// <summary>
	/// Forwards commit and rollback to the server transaction that its Guid names.
	/// </summary>
	public class DbTransactionClient : DbTransaction
	{
		private readonly DbConnectionClient _Connection;
		internal readonly Guid Guid;
		private readonly IDbAgentProxy Server;

		public DbTransactionClient(DbConnectionClient connection, IDbAgentProxy server, Guid agentTxn)
		{
			_Connection = connection;
			Guid        = agentTxn;
			Server      = server;
		}

		protected override DbConnection DbConnection => _Connection;

		/// <summary>
		/// Always reported as Unspecified, whatever level the server transaction uses.
		/// </summary>
		public override IsolationLevel IsolationLevel => IsolationLevel.Unspecified;

		public override void Commit()
		{
			Server.CommitTransaction(Guid);
		}

		public override void Rollback()
		{
			Server.RollbackTransaction(Guid);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				Server.Dispose(Guid);
			}
		}
	}
}
