/*
 * Request shapes for creating and updating a shared context, plus a Guid wrapper for shared
 * context ids that converts implicitly to and from Guid.
 */
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class CreateSharedContextRequest
{
    public Guid ParentAgentId { get; set; }
    public string UserId { get; set; } = string.Empty;
    public Guid? SessionId { get; set; }
    /// <summary>
    /// By default the target is 1000 tokens, and working memory and chat messages are left out
    /// unless turned on.
    /// </summary>
    public int TargetTokenCount { get; set; } = 1000;
    public bool IncludeWorkingMemory { get; set; } = false;
    public bool IncludeChatMessages { get; set; } = false;
    public List<AChatMessage> ChatMessages { get; set; }
    public string AdditionalGuidelines { get; set; }
    public ContextAccessPolicy AccessPolicy { get; set; }
    public TimeSpan? ExpirationTimespan { get; set; }
    public bool EnableRealTimeSync { get; set; } = false;
}

/// <summary>
/// Nullable fields let an update leave a setting unstated, which is different from giving it any
/// value.
/// </summary>
public class ContextUpdateRequest
{
    public Guid UpdatingAgentId { get; set; }
    public int? TargetTokenCount { get; set; }
    public bool? IncludeWorkingMemory { get; set; }
}

/// <summary>
/// A default instance wraps Guid.Empty. The two implicit operators let it stand in for a Guid in
/// either direction.
/// </summary>
public struct SharedContextId
{
    public Guid Value { get; }

    public SharedContextId(Guid value)
    {
        Value = value;
    }

    public static implicit operator Guid(SharedContextId id) => id.Value;
    public static implicit operator SharedContextId(Guid id) => new(id);
}
