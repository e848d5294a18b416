/*
 * Handles OpenDatabaseConnectionMessage events from MassTransit by opening a database connection
 * agent for the given connection guid and properties. It skips messages that carry this service's
 * own name. After opening the connection, it raises a debug-level connection event through the
 * shared event manager.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using MassTransit;

namespace Selmerel.ApiFramework.Services;

public class OpenDatabaseConnectionConsumerService : IConsumer<OpenDatabaseConnectionMessage>
{
    /// <summary>
    /// The tenant service argument is accepted but neither stored nor used.
    /// </summary>
    public OpenDatabaseConnectionConsumerService(IProvidesHost tenantService)
    {
    }

    public async Task Consume(ConsumeContext<OpenDatabaseConnectionMessage> context)
    {
        // Messages whose service name equals this service's own name are dropped without opening
        // anything.
        if (context.Message.ServiceName == JaldaLinContext.ServiceName)
        {
            return;
        }

        var tenantName = context.Message.TenantName;
        var connectionProperties = context.Message.AgentConnectionProperties;
        var connectionGuid = context.Message.ConnectionGuid;

        var connection = new DbConnectionAgent(connectionGuid);
        connection.Open(connectionProperties);
        
        LogEvent(connectionGuid, $"Connection open for tenant: {tenantName}");

        await Task.CompletedTask;
    }

    private void LogEvent(Guid connectionGuid, string message, EventVerbosity verbosity = EventVerbosity.Debug)
    {
        var dbEvent = new Selmerel.Events.ServerEvents.DBConnectionEvent { ConnectionGuid = connectionGuid.ToString(), Message = message, Verbosity = verbosity };
        JaldaLinContext.EventManager.RaiseEvent(dbEvent);
    }
}
