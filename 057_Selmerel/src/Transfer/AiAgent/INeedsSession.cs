namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Contract representing an object which is incomplete without
/// initialization from an <see cref="AiAgentSession"/> object.
/// </summary>
internal interface INeedsSession
{
    /// <summary>
    /// Session object which initializes this object.
    /// </summary>
    AiAgentSession Session { get; set; }
}
