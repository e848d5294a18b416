/*
 * Queue message that carries the connection properties object itself, not JSON text, together with
 * the tenant name.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts;

[Serializable]
public class ServerConnectPropertiesQueueMessage : IQueueMessage, IHasHostname
{
    public ServerConnectProperties? ServerConnectProperties { get; set; }
    public string TenantName { get; set; }
}
