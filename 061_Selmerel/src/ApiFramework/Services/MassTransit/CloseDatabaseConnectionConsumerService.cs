/*
 * Handles broadcast requests to close a database connection: each service other than the one that
 * sent the message closes its local connection with the given GUID and logs it as a
 * DBConnectionEvent.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Services;
using MassTransit;

namespace Selmerel.ApiFramework.Services.MassTransit
{
    public class CloseDatabaseConnectionConsumerService : IConsumer<CloseDatabaseConnectionMessage>
    {
        public CloseDatabaseConnectionConsumerService(IProvidesHost tenantService)
        {
        }

        public async Task Consume(ConsumeContext<CloseDatabaseConnectionMessage> context)
        {
            // Messages are matched to this process by ServiceName, so the sender ignores its own
            // broadcast.
            if(context.Message.ServiceName == JaldaLinContext.ServiceName)
            {
                //return because the initiating service has already closed the connection
                return;
            }

            var tenantName = context.Message.TenantName;
            var connectionId = context.Message.ConnectionGuid;
            // The agent is located by the connection GUID alone; the tenant name only feeds the
            // log text.
            var dbHandler = new DbConnectionAgent(connectionId);
            dbHandler.Close();
            this.LogEvent(connectionId, $"Connection closed for tenant: {tenantName}");
            await Task.CompletedTask;
        }

        private void LogEvent(Guid connectionGuid, string message, EventVerbosity verbosity = EventVerbosity.Debug)
        {
            var dbConnectionEvent = new DBConnectionEvent { ConnectionGuid = connectionGuid.ToString(), Message = message, Verbosity = verbosity };
            JaldaLinContext.EventManager.RaiseEvent(dbConnectionEvent);
        }
    }
}
