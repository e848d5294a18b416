using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents a message used to open a database connection asynchronously.
/// </summary>
[Serializable]
public class OpenDatabaseConnectionMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// Gets or sets the properties of the agent connected to the server.
    /// </summary>
    public AgentConnectionProperties AgentConnectionProperties { get; set; }

    /// <summary>
    /// Gets or sets the name of the tenant associated with the database connection.
    /// </summary>
    public string TenantName { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier of the database connection.
    /// </summary>
    public Guid ConnectionGuid { get; set; }

    /// <summary>
    /// ServiceName has the same meaning as in CloseDatabaseConnectionMessage: it identifies the
    /// managed service.
    /// </summary>
    public string ServiceName { get; set; }
}
