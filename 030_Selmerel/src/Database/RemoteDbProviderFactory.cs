/*
 * Each create call builds a new client info from the current session Guid and the fixed provider
 * type. It asks the DbAgentServer to create that object and returns only the Guid handle.
 * CreateParameter makes a local SqlParameter whatever the provider type.
 */
using Selmerel.Core;
using Microsoft.Data.SqlClient;
using System;
using System.Data.Common;

namespace Selmerel.Database
{
	/// <summary>
	/// A wrapper class to rigorously control remote/local connection and command object creation steps
	/// </summary>
	public class RemoteDbProviderFactory
	{
		private readonly DataProviderType ProviderType;
		private readonly DbAgentServer Server;

		public RemoteDbProviderFactory(DataProviderType providerType, DbAgentServer server)
		{
			ProviderType = providerType;
			Server = server;
		}

		/// <summary>
		/// The session Guid is read on each call, so every object belongs to the session that is
		/// current when it is created.
		/// </summary>
		private DbClientInfo GetClientInfo() { 
			return new DbClientInfo()
			{
				SessionId = JaldaLinContext.Client.ClientSessionGuid,
				ProviderType = ProviderType
			};
		}

		public Guid CreateCommand()
		{
			return Server.CreateCommand(GetClientInfo());
		}

		public Guid CreateConnection()
		{
			return Server.CreateConnection(GetClientInfo());
		}

		public DbParameter CreateParameter()
		{
			return new SqlParameter();
		}

		public Guid CreateDataAdapter()
		{
			return Server.CreateDataAdapter(GetClientInfo());
		}
	}
}
