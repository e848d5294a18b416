using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Message used to send license update events via the message queue.
/// </summary>
public class LicenseUpdateMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// The name of the tenant this message is intended for.
    /// </summary>
    public string TenantName { get; set; }
 
}
