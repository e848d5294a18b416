using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Contract representing an object which contains multiple
/// links.
/// </summary>
public interface IHasMultipleLinks
{
    /// <summary>
    /// Access the list of outgoing links for this object
    /// </summary>
    List<string> OutgoingLinks { get; }

    /// <summary>
    /// Access the list of incoming links for this object
    /// </summary>
    List<string> IncomingLinks { get; }
}
