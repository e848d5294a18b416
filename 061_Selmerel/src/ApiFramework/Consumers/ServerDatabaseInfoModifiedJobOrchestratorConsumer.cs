/*
 * Uses the base server-database-info handling unchanged and supplies the host provider to it.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers;

public class ServerDatabaseInfoModifiedJobOrchestratorConsumer: ServerDatabaseInfoModifiedConsumerBase
{
    public ServerDatabaseInfoModifiedJobOrchestratorConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }
}
