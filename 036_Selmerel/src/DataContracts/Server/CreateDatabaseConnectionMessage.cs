using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents a message used to create a database connection in a multitenant environment.
/// </summary>
[Serializable]
public class CreateDatabaseConnectionMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// Gets or sets the information about the database client being connected. 
    /// </summary>
    public DbClientInfo DbClientInfo { get; set; }

    /// <summary>
    /// Gets or sets the name of the tenant associated with the database connection message.
    /// </summary>
    /// <remarks>
    /// The tenant name is utilized to identify which tenant-specific database connection
    /// should be created or managed. It is a critical component of the message structure
    /// in a multitenant application architecture.
    /// </remarks>
    public string TenantName { get; set; }

    /// <summary>
    /// Gets or sets the type of the agent responsible for handling the database connection.
    /// </summary>
    public Type AgentType { get; set; }

    /// <summary>
    /// ServiceName carries no doc here; the close message describes it as identifying the specific
    /// service being managed or communicated with.
    /// </summary>
    public string ServiceName { get; set; }
}
