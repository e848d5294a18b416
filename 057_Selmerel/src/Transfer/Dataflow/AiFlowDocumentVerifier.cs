using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Python.Runtime;
using Runtime = Python.Runtime.Runtime;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Verifies AI flow documents on top of the base flow rules; every check reports through AddError,
/// so one pass collects all problems instead of stopping at the first.
/// </summary>
public class AiFlowDocumentVerifier : FlowDocumentVerifier
{
    private PyModule? _previewScope;

    private Transfer.AiAgent.AiFlowDocument? AiFlowDocument => DocumentContext.Document as Transfer.AiAgent.AiFlowDocument;

    public AiFlowDocumentVerifier(FlowDocumentContext context, Job? job = null, CancellationTokenSource? cancellationTokenSource = null)
        : base(context, job, cancellationTokenSource)
    {
    }

    /// <summary>
    /// Each call initializes the Python engine, so verification needs a Python runtime; the scope
    /// is created once under the GIL and shared by all actions until Verify finishes.
    /// </summary>
    internal PyModule GetOrCreatePreviewScope()
    {
        PythonEngine.Initialize();

        using (Py.GIL())
        {
            _previewScope ??= Py.CreateScope();
            return _previewScope;
        }
    }

    public override void Verify(string? actionName = null)
    {
        if (AiFlowDocument == null)
        {
            throw new InvalidOperationException("Document is null.");
        }

        // This check runs before any Python call, so a missing runtime gives a clear message and
        // never a failure inside PythonEngine.Initialize.
        if (string.IsNullOrWhiteSpace(Runtime.PythonDLL))
        {
            throw new InvalidOperationException("Python not found on the system. Please check your path environment variable. Restart is required.");
        }
        // The finally block always releases the preview scope, even when a check throws, so the
        // next Verify starts with a fresh scope.
        try
        {
            base.Verify(actionName);

            var actions =
                AiFlowDocument.Actions.Select(item => item.ItemData).OfType<AiFlowItemData>().ToArray();
            // Document-wide counts are checked before the per-action Verify calls, and links are
            // checked last.
            VerifyStartAndEnd(actions);
            VerifyOtherActions(actions);

            // Each action checks itself by name and reports into this verifier.
            actions.ForEach(a =>
            {
                a.Verify(a.Name, this);
            });

            VerifyLinks();
        }
        finally
        {
            DisposePreviewScope();
        }
    }

    /// <summary>
    /// The null check outside the GIL skips taking the lock when no action ever asked for a scope.
    /// </summary>
    private void DisposePreviewScope()
    {
        if (_previewScope != null)
        {
            using (Py.GIL())
            {
                _previewScope?.Dispose();
                _previewScope = null;
            }
        }
    }

    private void VerifyOtherActions(AiFlowItemData[] actions)
    {
        VerifyState(actions);
        VerifyContext(actions);
        VerifyParameters(actions);
        VerifyTimer(actions);
        VerifyLoops(actions);
    }

    private void VerifyLinks()
    {
        if (AiFlowDocument == null)
        {
            throw new InvalidOperationException("Document is null.");
        }

        // Only applies when StartItem is set; a document without one is already reported by the
        // start checks.
        if (AiFlowDocument.StartItem != null && AiFlowDocument.Links.All(l => l.Start != AiFlowDocument?.StartItem.Name))
        {
            AddError("Links", "Document must have a link from start action.");
        }

        VerifyIncomingLinks();
        VerifyOutgoingLinks();
    }

    private void VerifyOutgoingLinks()
    {
        if (AiFlowDocument == null)
        {
            throw new InvalidOperationException("Document is null.");
        }

        var actionsWhichAllowOutboundLinks = AiFlowDocument.Actions
            .Select(a => a.ItemData)
            .OfType<AiFlowItemData>()
            .Where(a => a.AllowOutboundLinks)
            .ToArray();

        // Verify that all actions that allow outbound links have at least one outgoing link.
        // Action types with special outgoing link rules (IHasMultipleLinks, end, error) are skipped.
        foreach (var action in actionsWhichAllowOutboundLinks)
        {
            // IHasMultipleLinks, end and error actions are skipped here because their outgoing
            // links have their own rules or none are needed.
            if (HasCustomOutgoingLinkVerification(action))
                continue;

            // Links are matched by action name, so two actions sharing a name would share their
            // links.
            var outgoingLinks = AiFlowDocument.Links.Where(l => l.Start == action.Name).ToArray();
            if (outgoingLinks.Length == 0)
            {
                AddError(action.Name, $"Action '{action.Name}' has no outgoing connection. Connect it to another action or an End node to prevent the flow from getting stuck.");
            }
        }
    }

    /// <summary>
    /// True for action kinds whose outgoing links are not checked for a minimum count.
    /// </summary>
    private static bool HasCustomOutgoingLinkVerification(AiFlowItemData action)
    {
        return action is IHasMultipleLinks
            || action is AiFlowItemDataEnd
            || action is AiFlowItemDataError;
    }

    private void VerifyIncomingLinks()
    {
        //loop through all actions
        //get incoming links for each action

        var actions =
            AiFlowDocument.Actions.Select(a => a.ItemData).OfType<AiFlowItemData>();

        foreach (var itemData in actions)
        {
            // Every action gets its incoming links, even when there are none, so each type decides
            // whether an empty set is an error.
            var incomingLinks = AiFlowDocument.Links.Where(l => l.End == itemData.Name).ToArray();

            itemData.VerifyIncomingLinks(incomingLinks, this);
        }
    }

    private void VerifyStartAndEnd(AiFlowItemData[] actions)
    {
        // A StartEvent also counts as a start, so a document with one Start and one StartEvent
        // passes VerifyStart but fails this check.
        VerifyStartAndEvent(actions);
        VerifyStart(actions);
        VerifyEnd(actions);
    }

    private void VerifyEnd(AiFlowItemData[] actions)
    {
    }

    private void VerifyState(AiFlowItemData[] actions)
    {
        var states = actions.OfType<AiFlowItemDataState>().ToArray();

        //there can be only one or zero state
        if (states.Length is > 1)
        {
            AddError("State", "Document must have zero or one state action.");
        }
    }

    private void VerifyContext(AiFlowItemData[] actions)
    {
        var context = actions.OfType<AiFlowItemDataContext>().ToArray();

        //there can be only one or zero context
        if (context.Length > 1)
        {
            AddError("Context", "Document must have zero or one context object.");
        }
    }

    private void VerifyParameters(AiFlowItemData[] actions)
    {
        var parameters = actions.OfType<AiFlowItemDataParameters>().ToArray();

        //there can be only one or zero parameter object
        if (parameters.Length > 1)
        {
            AddError("Parameter", "Document must have zero or one parameter object.");
        }
    }

    private void VerifyTimer(AiFlowItemData[] actions)
    {
        var timer = actions.OfType<AiFlowItemDataTimer>().ToArray();

        //there can be only one or zero timer
        if (timer.Length > 1)
        {
            AddError("Timer", "Document must have zero or one timer object.");
        }
    }

    private void VerifyStart(AiFlowItemData[] actions)
    {
        //there can be only one or zero start
        var start = actions.OfType<AiFlowItemDataStart>().ToArray();

        if (start.Length > 1)
        {
            AddError("Start", "Document must have zero or one start action.");
        }
    }

    /// <summary>
    /// Zero or two or more entry points both give the same error.
    /// </summary>
    private void VerifyStartAndEvent(AiFlowItemData[] actions)
    {
        //there must be exactly one start or event action
        var allStartItems = actions.Where(item => item is AiFlowItemDataStart or AiFlowItemDataStartEvent).ToArray();

        if (allStartItems.Length != 1)
        {
            AddError("Start", "Document must have exactly one start or event action.");
        }
    }

    private void VerifyLoops(AiFlowItemData[] actions)
    {
        var loops = actions.OfType<AiFlowItemDataLoop>().ToArray();

        foreach (var loop in loops)
        {
            VerifyLoop(loop);
        }
    }

    private void VerifyLoop(AiFlowItemDataLoop loopItemData)
    {

        if (AiFlowDocument == null)
        {
            throw new InvalidOperationException("Document is null.");
        }

        var incomingLinks = AiFlowDocument.Links.Where(l => l.End == loopItemData.Name).ToArray();

        var outgoingLinks = AiFlowDocument.Links.Where(l => l.Start == loopItemData.Name).ToArray();

        // Keys are start name plus condition; since every link here starts at the loop, two links
        // with the same condition collide. Example: conditions "a", "a", "b" give 2 distinct keys
        // for 3 links.
        if (outgoingLinks.Select(l => l.Start + l.Condition).Distinct().Count() < outgoingLinks.Count())
        {
            AddError(loopItemData.Name, "Cannot have multiple outgoing links from the same action.");
        }

        VerifyNoAndOrInLoopCycle(loopItemData);

        // The agent call rules below apply only to loops that run in parallel.
        if (!loopItemData.AllowParallelExecution)
        {
            return;
        }

        // This searches every agent call in the document, not only those next to this loop.
        var agentCallDataItems = AiFlowDocument.ItemDatas.OfType<AiFlowItemDataAgentCall>().ToArray();

        // A parallel loop with no links on either side cannot be tied to an agent call and is
        // reported at once.
        if (agentCallDataItems.Length == 0 || !incomingLinks.Any() || !outgoingLinks.Any())
        {
            AddError(loopItemData.Name, "Parallel loop object must be connected to an agent call.");
            return;
        }

        // FirstOrDefault takes only the first match in document order on each side.
        var incomingAgentCall = agentCallDataItems.FirstOrDefault(itemData => incomingLinks.Any(l => l.Start == itemData.Name));

        var outgoingAgentCall = agentCallDataItems.FirstOrDefault(itemData => outgoingLinks.Any(l => l.End == itemData.Name));

        // The loop must lead into an agent call and return from the same one; if neither side
        // touches an agent call, both names are null and the check passes.
        if (incomingAgentCall?.Name != outgoingAgentCall?.Name)
        {
            AddError(loopItemData.Name, "Parallel loop must contain one agent call only.");
        }
    }

    /// <summary>
    /// Verifies that the loop does not contain any And/Or nodes within the cycle.
    /// And/Or nodes are only allowed outside of loop cycles.
    /// </summary>
    private void VerifyNoAndOrInLoopCycle(AiFlowItemDataLoop loopItemData)
    {
        if (AiFlowDocument == null)
        {
            throw new InvalidOperationException("Document is null.");
        }

        // Build connection graph and find all actions that participate in the loop cycle
        var graph = Transfer.AiAgent.VerifierGraphBuilder.BuildGraph(AiFlowDocument);

        // A loop missing from the graph has no cycle to check.
        if (!graph.TryGetValue(loopItemData.Name, out var loopNode))
        {
            return;
        }

        // Find all nodes in the loop cycle using DFS from loop node
        var loopCycleNodes = FindActionsInLoopCycle(loopNode, graph);

        // Check each node in the cycle for And/Or types
        foreach (var nodeName in loopCycleNodes)
        {
            if (graph.TryGetValue(nodeName, out var verifierNode))
            {
                var action = verifierNode.Action;

                if (action.ItemData is Transfer.AiAgent.AiFlowItemDataAnd)
                {
                    AddError(loopItemData.Name, $"And action '{nodeName}' is not allowed within a loop cycle.");
                }
                else if (action.ItemData is Transfer.AiAgent.AiFlowItemDataOr)
                {
                    AddError(loopItemData.Name, $"Or action '{nodeName}' is not allowed within a loop cycle.");
                }
            }
        }
    }

    /// <summary>
    /// Finds all action names that participate in a loop cycle
    /// A cycle is a path that starts at the loop node, goes through zero or more actions, and returns to the loop node
    /// </summary>
    private HashSet<string> FindActionsInLoopCycle(
        Transfer.AiAgent.VerifierNode loopNode,
        Dictionary<string, Transfer.AiAgent.VerifierNode> graph)
    {
        // visited is passed down but never filled, so a node can be walked once for every path
        // that reaches it.
        var actionsInCycle = new HashSet<string>();
        var currentPath = new HashSet<string>();
        var visited = new HashSet<string>();

        // Start DFS from loop's outgoing connections
        foreach (var connection in loopNode.OutgoingConnections)
        {
            var targetName = connection.ConnectedActionName;
            if (graph.TryGetValue(targetName, out var targetNode))
            {
                // The search starts at the loop's targets, not at the loop itself, so the loop
                // node closes a cycle only when a path comes back to it.
                DepthFirstSearchForCycles(targetNode, loopNode.Name, currentPath, visited, actionsInCycle, graph);
            }
        }

        return actionsInCycle;
    }

    /// <summary>
    /// DFS helper to find all actions in a cycle
    /// </summary>
    private void DepthFirstSearchForCycles(
        Transfer.AiAgent.VerifierNode currentNode,
        string loopName,
        HashSet<string> currentPath,
        HashSet<string> visited,
        HashSet<string> actionsInCycle,
        Dictionary<string, Transfer.AiAgent.VerifierNode> graph)
    {
        // Check if we've returned to the loop node
        if (currentNode.Name == loopName)
        {
            // Add all actions in current path to cycle: they're all part of this cycle
            foreach (var action in currentPath)
            {
                // Every node on a path that returns to the loop is part of the cycle, including
                // nodes reached through branches.
                actionsInCycle.Add(action);
            }
            return;
        }

        // If already in current path, we found a cycle (but not necessarily back to loop)
        if (currentPath.Contains(currentNode.Name))
        {
            // Cycle detected but doesn't involve loop: other part of graph
            return;
        }

        // Add to current path
        currentPath.Add(currentNode.Name);

        // Traverse outgoing connections
        foreach (var connection in currentNode.OutgoingConnections)
        {
            var targetName = connection.ConnectedActionName;
            if (graph.TryGetValue(targetName, out var targetNode))
            {
                DepthFirstSearchForCycles(targetNode, loopName, currentPath, visited, actionsInCycle, graph);
            }
        }

        // Remove from current path (backtrack)
        currentPath.Remove(currentNode.Name);
    }
}
