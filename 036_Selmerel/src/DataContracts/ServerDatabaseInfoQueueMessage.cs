/*
 * Queue message that keeps a DatabaseInfo as JSON in the inherited Value, with the hostname stored
 * as TenantName.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Newtonsoft.Json;

namespace Selmerel.DataContracts;

[Serializable]
public class ServerDatabaseInfoQueueMessage : StringWrapper
{
    protected ServerDatabaseInfoQueueMessage()
    {
    }

    public ServerDatabaseInfoQueueMessage(DatabaseInfo dbInfo, string hostname)
    {
        ServerDatabaseInfo = dbInfo;
        TenantName = hostname;
    }

    /// <summary>
    /// Hidden from Newtonsoft serialization, so the object travels only inside Value. Each read
    /// returns a newly deserialized copy.
    /// </summary>
    [JsonIgnore]
    public DatabaseInfo ServerDatabaseInfo
    {
        get => JsonConvert.DeserializeObject<DatabaseInfo>(Value);
        set => Value = JsonConvert.SerializeObject(value);
    }
}
