/*
 * Handles a bus message asking for a database connection agent for a tenant. It validates the
 * requested agent type, looks up the tenant's host and creates the agent by reflection, raising a
 * connection event at each step. Any failure is logged and rethrown so that the message fails in
 * the consumer pipeline.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using MassTransit;
using System;
using System.Threading.Tasks;


namespace Selmerel.ApiFramework.Services
{
	public class CreateDatabaseConnectionConsumerService : IConsumer<CreateDatabaseConnectionMessage>
	{
		private IProvidesHost lp;

		public CreateDatabaseConnectionConsumerService(IProvidesHost tenantService)
		{
			lp = tenantService;
		}

		public async Task Consume(ConsumeContext<CreateDatabaseConnectionMessage> context)
		{
			// Messages published by a service with the same name as this process are ignored.
			if (context.Message.ServiceName == JaldaLinContext.ServiceName)
				return;

			var tenantName = context.Message.TenantName;
			var dbClientInfo = context.Message.DbClientInfo;
			var agentType = context.Message.AgentType;
			LogEvent(dbClientInfo.Id, $"Received request to create DB connection for tenant: {tenantName}");

			try
			{
				ValidateAgentType(agentType);
				LogEvent(dbClientInfo.Id, $"Agent type '{agentType}' validated");

				if (lp == null)
					LogEvent(dbClientInfo.Id, $"Tenant Service not found for {tenantName}");



				var host = lp.GetHost(tenantName);
				LogEvent(dbClientInfo.Id, $"Retrieved host for tenant: {tenantName}");

				CreateAgent(agentType, dbClientInfo, host);
				LogEvent(dbClientInfo.Id, $"Created agent of type: {agentType}");
			}
			catch (Exception ex)
			{
				LogEvent(dbClientInfo.Id, $"Failed to create DB connection for tenant '{tenantName}.': {ex.Message}", EventVerbosity.Error);
				throw;
			}

			await Task.CompletedTask;
		}

		private static void ValidateAgentType(Type agentType)
		{
			// Rejects a missing type, or one that cannot be assigned to AgentObjectBase, so
			// Activator never builds an unrelated type.
			if (agentType == null || !typeof(AgentObjectBase).IsAssignableFrom(agentType))
			{
				throw new InvalidOperationException("Invalid agent type");
			}
		}

		/// <summary>
		/// DbConnectionAgent is built from the client info alone. Every other agent type needs a
		/// constructor taking the client info and the host; otherwise Activator throws, and Consume
		/// logs the error and rethrows it.
		/// </summary>
		private static AgentObjectBase CreateAgent(Type agentType, DbClientInfo dbClientInfo, IServerComponentHost host)
		{
			if (agentType == typeof(DbConnectionAgent))
				return Activator.CreateInstance(agentType, dbClientInfo) as AgentObjectBase;

			return Activator.CreateInstance(agentType, dbClientInfo, host) as AgentObjectBase;
		}

		private void LogEvent(Guid connectionGuid, string message, EventVerbosity verbosity = EventVerbosity.Error)
		{
			var eventInfo = new DBConnectionEvent { ConnectionGuid = connectionGuid.ToString(), Message = message, Verbosity = verbosity };
			JaldaLinContext.EventManager.RaiseEvent(eventInfo);
		}
	}
}
