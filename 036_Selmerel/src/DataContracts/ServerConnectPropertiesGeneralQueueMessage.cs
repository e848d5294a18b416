/*
 * Queue message that keeps a ServerConnectPropertiesGeneral as JSON in the inherited Value string,
 * with the hostname stored as TenantName.
 */
using System;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataContracts;

[Serializable]
public class ServerConnectPropertiesGeneralQueueMessage : StringWrapper
{
    public ServerConnectPropertiesGeneralQueueMessage()
    {
    }

    public ServerConnectPropertiesGeneralQueueMessage(ServerConnectPropertiesGeneral serverConnectPropertiesGeneral, string? hostname)
    {
        ServerConnectPropertiesGeneral = serverConnectPropertiesGeneral;
        TenantName = hostname;
    }

    public ServerConnectPropertiesGeneral? ServerConnectPropertiesGeneral
    {
        // Each read deserializes a fresh object, so changes to it stick only when it is assigned
        // back. An empty Value reads as null.
        get => !string.IsNullOrEmpty(Value) ? JsonConvert.DeserializeObject<ServerConnectPropertiesGeneral>(Value) : null;
        set => Value = JsonConvert.SerializeObject(value);
    }
}
