using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// A class to encapsulate required information about an item change.
/// </summary>
[Serializable]
public class PersistableItemChangeMessage : IQueueMessage, IHasHostname
{
    /// <summary>
    /// The TenantName.
    /// </summary>
    public string TenantName { get; set; }
    
    /// <summary>
    /// The ID of the item changed.
    /// </summary>
    public long Id { get; set; }
    
    /// <summary>
    /// The type of change that occurred.
    /// </summary>
    public PersistableItemChangeType ChangeType { get; set; }
    
    /// <summary>
    /// The name of the table.
    /// </summary>
    public string TableName { get; set; }
    
    /// <summary>
    /// The serialized item.
    /// </summary>
    public string SerializedItem { get; set; }
}
