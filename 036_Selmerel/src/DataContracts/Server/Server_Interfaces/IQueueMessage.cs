namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    /// <summary>
    /// A message sent over the message queue. It names the tenant it belongs to, so a consumer can
    /// set up the tenant context before it handles the message.
    /// </summary>
    public interface IQueueMessage
    {
        string TenantName { get; }
    }
}
