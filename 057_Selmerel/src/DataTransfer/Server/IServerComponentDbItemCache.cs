using System.Collections.Generic;

namespace Selmerel.DataTransfer.Server;

/// <summary>
/// Interface defining the contract for cache op requests for SDM components
/// </summary>
public interface IServerComponentDbItemCache
{
    /// <summary>
    /// After a reload, subscribers get the table name plus the new and deleted items for that
    /// table.
    /// </summary>
    public delegate void ItemsReloaded(string tableName, IEnumerable<object> newItems, IEnumerable<object> deletedItems);
    
    /// <summary>
    /// This is a settable delegate property, not an event, so assigning it replaces every existing
    /// subscriber.
    /// </summary>
    public ItemsReloaded OnItemsReloaded { get; set; }
}
