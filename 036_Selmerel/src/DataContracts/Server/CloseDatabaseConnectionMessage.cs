using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents a message used to close a database connection within a multitenant context.
/// </summary>
[Serializable]
public class CloseDatabaseConnectionMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// Gets or sets the name of the tenant associated with the database connection.
    /// </summary>
    public string TenantName { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier for the database connection to be closed.
    /// </summary>
    public Guid ConnectionGuid { get; set; }

    /// <summary>
    /// Gets or sets the name of the service.
    /// </summary>
    /// <remarks>
    /// The ServiceName typically identifies the specific service that is being managed or communicated with.
    /// </remarks>
    public string ServiceName { get; set; }
}
