namespace Selmerel.Core;

/// <summary>
/// This interface provides message routing functionalities for cluster awareness.
/// </summary>
public interface IMessageRoutingService
{
    /// <summary>
    /// This method registers a client session and maps it to the instance Uri that owns it.
    /// </summary>
    /// <param name="sessionId">Unique identifier for the session.</param>
    /// <param name="instanceUri">Uri of the instance that owns or created the session.</param>
    void RegisterSession(Guid sessionId, Uri instanceUri);

    /// <summary>
    /// This method removes a client session from the list of registered sessions.
    /// </summary>
    /// <param name="sessionId">Unique identifier for the session.</param>
    void UnregisterSession(Guid sessionId);

    /// <summary>
    /// This method returns the Uri of the instance that owns the session.
    /// </summary>
    /// <param name="sessionId">Unique identifier for the session.</param>
    Uri GetInstanceUri(Guid sessionId);
}
