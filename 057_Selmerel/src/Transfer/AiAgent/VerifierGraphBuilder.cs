using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Builds a condensed graph structure from the AIFlowDocument for verification purposes
/// </summary>
public class VerifierGraphBuilder
{
    /// <summary>
    /// Builds a graph structure from the AIFlowDocument
    /// </summary>
    /// <param name="document">The AIFlow document to build the graph from</param>
    /// <returns>A dictionary mapping action names to verification nodes</returns>
    public static Dictionary<string, VerifierNode> BuildGraph(AiFlowDocument document)
    {
        if (document == null)
            throw new System.ArgumentNullException(nameof(document));

        var graph = new Dictionary<string, VerifierNode>();
        
        // Create nodes for all actions
        foreach (FlowDocumentItemAction action in document.Actions)
        {
            // Actions are keyed by name; when two share a name the later one replaces the earlier
            // in the graph.
            graph[action.Name] = new VerifierNode(action);
        }
        
        // Create connections from links
        foreach (var link in document.Links)
        {
            // Links whose start or end names match no action are skipped rather than reported.
            if (graph.TryGetValue(link.Start, out var sourceNode) && 
                graph.TryGetValue(link.End, out var targetNode))
            {
                // Add outgoing connection from source
                sourceNode.AddOutgoingConnection(targetNode.Action, link.LinkType, link.Condition, link.IncomingLink);
                
                // Add incoming connection to target
                targetNode.AddIncomingConnection(sourceNode.Action, link.LinkType, link.Condition, link.IncomingLink);
            }
        }
        
        return graph;
    }
}
