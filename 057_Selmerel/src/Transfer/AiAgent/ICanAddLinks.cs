namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// An object which presents at least one location where links are to be
/// added to.
/// </summary>
public interface ICanAddLinks : IHasMultipleLinks
{
    /// <summary>
    /// Whether one or more inbound links can be added to this object.
    /// </summary>
    bool ICanAddIncomingLinks { get; }

    /// <summary>
    /// Whether one or more outbound links can be added to this object.
    /// </summary>
    bool ICanAddOutgoingLinks { get; }

    /// <summary>
    /// Whether a new link can be added here.
    /// </summary>
    /// <param name="isIncomingLink">True if incoming link is being add,
    /// false if it's an outgoing link</param>
    /// <param name="finalLinkName">The link name to use when
    /// creating the link</param>
    bool TryAddLink(bool isIncomingLink, out string finalLinkName);
}
