using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Message used to send cluster settings updates via the message queue.
/// </summary>
[Serializable]
public class ClusterSettingsQueueMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// The cluster settings to update.
    /// </summary>
    public ClusterSettings ClusterSettings { get; set; }

    /// <summary>
    /// The name of the tenant this message is intended for.
    /// </summary>
    public string TenantName { get; set; }
}
