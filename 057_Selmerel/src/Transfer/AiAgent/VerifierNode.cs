using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents a node in the AIFlow verification graph with its connections
/// </summary>
public class VerifierNode
{
    /// <summary>
    /// Initializes a new AIFlow verifier node
    /// </summary>
    /// <param name="action">The flow document item action this node represents</param>
    public VerifierNode(FlowDocumentItemAction action)
    {
        // A node always wraps a real action; Name and ActionId read from it without null checks.
        Action = action ?? throw new System.ArgumentNullException(nameof(action));
        IncomingConnections = new List<VerifierConnection>();
        OutgoingConnections = new List<VerifierConnection>();
    }

    /// <summary>
    /// Gets the flow document item action this node represents
    /// </summary>
    public FlowDocumentItemAction Action { get; }
    
    /// <summary>
    /// Gets the list of incoming connections to this node
    /// </summary>
    public List<VerifierConnection> IncomingConnections { get; }
    
    /// <summary>
    /// Gets the list of outgoing connections from this node
    /// </summary>
    public List<VerifierConnection> OutgoingConnections { get; }
    
    /// <summary>
    /// Gets the name of this node
    /// </summary>
    public string Name => Action.Name;
    
    /// <summary>
    /// Gets the action ID of this node
    /// </summary>
    public System.Guid ActionId => Action.ActionId;

    /// <summary>
    /// Adds an incoming connection to this node
    /// </summary>
    /// <param name="sourceAction">Source action</param>
    /// <param name="linkType">Type of link</param>
    /// <param name="outputPort">Output port name</param>
    /// <param name="inputPort">Input port name</param>
    public void AddIncomingConnection(FlowDocumentItemAction sourceAction, FlowDocumentLinkType linkType, string outputPort = null, string inputPort = null)
    {
        var connection = new VerifierConnection(sourceAction, linkType, outputPort, inputPort);
        // Duplicates are dropped using VerifierConnection.Equals, so a second identical link
        // between the same nodes adds no connection.
        if (!IncomingConnections.Any(c => c.Equals(connection)))
        {
            IncomingConnections.Add(connection);
        }
    }

    /// <summary>
    /// Adds an outgoing connection from this node
    /// </summary>
    /// <param name="targetAction">Target action</param>
    /// <param name="linkType">Type of link</param>
    /// <param name="outputPort">Output port name</param>
    /// <param name="inputPort">Input port name</param>
    public void AddOutgoingConnection(FlowDocumentItemAction targetAction, FlowDocumentLinkType linkType, string outputPort = null, string inputPort = null)
    {
        var connection = new VerifierConnection(targetAction, linkType, outputPort, inputPort);
        // Same duplicate rule as incoming connections; the check is a linear scan, which is
        // quadratic in a node's link count.
        if (!OutgoingConnections.Any(c => c.Equals(connection)))
        {
            OutgoingConnections.Add(connection);
        }
    }

    /// <summary>
    /// Returns a string representation of this node
    /// </summary>
    /// <returns>A string containing the node name and connection counts</returns>
    public override string ToString()
    {
        // Example output: "Node: LlmCall (In: 1, Out: 1)".
        return $"Node: {Name} (In: {IncomingConnections.Count}, Out: {OutgoingConnections.Count})";
    }
}
