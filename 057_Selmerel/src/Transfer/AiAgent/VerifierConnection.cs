using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents a connection between nodes in the AIFlow verification graph
/// </summary>
public class VerifierConnection
{
    /// <summary>
    /// Initializes a new AIFlow verification connection
    /// </summary>
    /// <param name="connectedAction">The connected flow document item action</param>
    /// <param name="linkType">The type of link connection</param>
    /// <param name="outputPort">The output port connection name, if applicable</param>
    /// <param name="inputPort">The input port connection name, if applicable</param>
    public VerifierConnection(FlowDocumentItemAction connectedAction, FlowDocumentLinkType linkType, string outputPort = null, string inputPort = null)
    {
        // A connection always names a real action, which Equals and ConnectedActionName rely on.
        ConnectedAction = connectedAction ?? throw new System.ArgumentNullException(nameof(connectedAction));
        LinkType = linkType;
        OutputPort = outputPort;
        InputPort = inputPort;
    }

    /// <summary>
    /// Gets the connected flow document item action
    /// </summary>
    public FlowDocumentItemAction ConnectedAction { get; }
    
    /// <summary>
    /// Gets the type of link connection
    /// </summary>
    public FlowDocumentLinkType LinkType { get; }
    
    /// <summary>
    /// Gets the output port connection name, if applicable
    /// </summary>
    public string OutputPort { get; }
    
    /// <summary>
    /// Gets the input port connection name, if applicable
    /// </summary>
    public string InputPort { get; }
    
    /// <summary>
    /// Gets the name of the connected action
    /// </summary>
    public string ConnectedActionName => ConnectedAction.Name;

    /// <summary>
    /// Determines whether this connection is equal to another connection
    /// </summary>
    /// <param name="other">The other connection to compare with</param>
    /// <returns>True if the connections are equal, false otherwise</returns>
    public bool Equals(VerifierConnection other)
    {
        // This overloads Equals without overriding object.Equals or GetHashCode, so hashed
        // collections and object.Equals still use reference equality.
        if (other == null) return false;
        // Actions are matched by name, not by identity or ActionId, so two distinct actions with
        // the same name count as the same endpoint.
        return ConnectedAction.Name == other.ConnectedAction.Name && 
               LinkType == other.LinkType && 
               OutputPort == other.OutputPort && 
               InputPort == other.InputPort;
    }

    /// <summary>
    /// Returns a string representation of this connection
    /// </summary>
    /// <returns>A string containing the connection details</returns>
    public override string ToString()
    {
        // Port text appears only if either port is non-empty; an empty-string port is printed as
        // empty, not as "default".
        var portInfo = !string.IsNullOrEmpty(OutputPort) || !string.IsNullOrEmpty(InputPort) 
            ? $" [{OutputPort ?? "default"} -> {InputPort ?? "default"}]" : "";
        return $"{ConnectedActionName} ({LinkType}){portInfo}";
    }
}
