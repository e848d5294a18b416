using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.MessageQueue;

public class StartPreviewJobQueueMessage : QueueMessageWithPayload<Job>, IHasAuthToken, IHasUserInfo
{
    public string AuthToken { get; set; }

    public User User { get; set; }

    /// <summary>
    /// Protected parameterless constructor, the one the bus's deserializer uses; it leaves AuthToken and User null
    /// until they are set.
    /// </summary>
    [System.Text.Json.Serialization.JsonConstructor]
    protected StartPreviewJobQueueMessage() : base()
    {
    }

    /// <summary>
    /// The hostname argument becomes TenantName; hostname and tenant are treated as the same value
    /// here.
    /// </summary>
    public StartPreviewJobQueueMessage(string hostname, string authToken, User user)
    {
        TenantName = hostname;
        AuthToken = authToken;
        User = user;
    }
}
