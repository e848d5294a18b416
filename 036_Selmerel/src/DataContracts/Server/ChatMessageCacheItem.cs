using Selmerel.Core;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Cache item class for persistable chat message objects
/// </summary>
public class ChatMessageCacheItem : PersistableTableBase
{
    /// <summary>
    /// Hash of the chat message.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Hash { get; set; }
    
    /// <summary>
    /// Role of the chat message.
    /// </summary>
    public string Role { get; set; }
    
    /// <summary>
    /// Content of the chat message.
    /// </summary>
    public string Content { get; set; }
    
    /// <summary>
    /// Response of the chat message.
    /// </summary>
    public string Response { get; set; }

    /// <summary>
    /// The last time the cache item was accessed.
    /// </summary>
    public DateTime LastAccessed { get; set; }
}

/// <summary>
/// Defines a filter for the <see cref="ChatMessageCacheItem"/> class.
/// </summary>
public class ChatMessageCacheItemFilter : PersistableFilterBase
{
    /// <summary>
    /// The hash of the chat message.
    /// </summary>
    public string Hash { get; set; }
}
