namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Contract representing an object which contains multiple
/// links.
/// </summary>
public interface IHasDefaultLink
{
    /// <summary>
    /// Name of the port used when a link names no port.
    /// </summary>
    string DefaultPortName { get; }

    /// <summary>
    /// Whether the default port is shown in the designer.
    /// </summary>
    bool IsPortVisible { get; }
}
