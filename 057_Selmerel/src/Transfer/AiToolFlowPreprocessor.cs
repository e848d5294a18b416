/*
 * Prepares AI tool flow documents in two modes. In preview it fills the input action's runtime
 * values from the maps that point into it. When an AiToolFlow job runs, it collects every action
 * reachable backward from the input action or forward from the output action, through both links
 * and maps, into one shared name set. It then deletes those actions along with their links and
 * maps, and sets the input action's role to Normal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public class AiToolFlowPreprocessor : IDocumentProcessor
{
    /// <summary>
    /// Preview is listed so that Process can reach its preview branch; the other events lead to the
    /// run branch.
    /// </summary>
    public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline |
                                              DocumentEvents.RegressionCurrent | DocumentEvents.Preview;

    /// <summary>
    /// True for any AiToolFlowDocument, even one with no actions. Any other document qualifies only
    /// when at least one action carries AI tool flow input or output item data.
    /// </summary>
    public bool IsApplicable(FlowDocument document, Job job = null)
    {
        if (document is AiToolFlowDocument)
            return true;

        return document.Actions.Any(a =>
            a.ItemData is AiToolFlowItemDataInput ||
            a.ItemData is AiToolFlowItemDataOutput);
    }

    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
    {
        // Without an input action nothing happens in either mode. When there are several input
        // actions, only the first one is used.
        FlowDocumentItemAction inputAction = FindInputAction(document);
        if (inputAction == null)
            return;

        // Handle Preview
        if (documentEvent == DocumentEvents.Preview || document.IsPreviewDocument)
        {
            // Preview stops here, so a preview document keeps its whole graph and only gets input
            // values.
            PopulateInputFromMappings(document, inputAction);
            return;
        }

        // Handle Run
        if (job?.TransferJobType != ServerJobType.AiToolFlow)
            return;

        // A null job, or a job of any other type, has already returned above without pruning. The
        // output action is the starting point for the forward traversal, so without one nothing is
        // removed.
        FlowDocumentItemAction outputAction = FindOutputAction(document);
        if (outputAction == null)
            return;

        // Both traversals share one set, so an action reached from both sides is added once. The
        // input and output actions are not added themselves unless a cycle leads back to them,
        // which is why they normally survive the pruning.
        var actionsToRemove = new HashSet<string>();
        TraverseBackwardFromAction(document, inputAction.Name, actionsToRemove);
        TraverseForwardFromAction(document, outputAction.Name, actionsToRemove);

        // Runs after both traversals have finished, so the graph is not changed while it is being
        // walked.
        RemoveActionsAndAssociations(document, actionsToRemove);

        inputAction.SourceActionRole = FlowActionRole.Normal;
    }

    /// <summary>
    /// Builds a fresh RecordObject on the input layout. For each map whose End names the input
    /// action, it reads the value at the Start path's last node name from the source's data object
    /// and stores it under the End path's last node name. Only those last node names are used, so
    /// any deeper path structure is ignored.
    /// </summary>
    private void PopulateInputFromMappings(FlowDocument document, FlowDocumentItemAction inputAction)
    {
        if (inputAction.ItemData is not AiToolFlowItemDataInput inputData)
            return;

        // Find all maps where this input action is the target (End)
        var mapsToInput = document.Maps.Where(map =>
            map.End != null &&
            new ObjectPath(map.End).TopMetaName == inputAction.Name).ToList();

        // With no incoming maps, SetRuntimeValues is never called and earlier runtime values stay
        // as they were.
        if (mapsToInput.Count == 0)
            return;

        // Create RecordObject from the input schema layout
        var layout = inputData.Layout;
        var recordObject = new RecordObject(layout);

        // For each map, get values from source action and set them in the input layout
        foreach (var map in mapsToInput)
        {
            if (map.Start == null || map.End == null) continue;

            var startPath = new ObjectPath(map.Start);
            var endPath = new ObjectPath(map.End);

            // Get the source action name
            var sourceActionName = startPath.TopMetaName;
            // Matches the first action with that name. Sources whose item data is not
            // DataflowItemDataValuesBase are skipped.
            var sourceAction = document.Actions.FirstOrDefault(a => a.Name == sourceActionName);

            if (sourceAction?.ItemData is not DataflowItemDataValuesBase sourceData)
                continue;

            // Get the field name from the end path (what field in input we're mapping to)
            var targetFieldName = endPath.LastNode?.Name;
            if (string.IsNullOrEmpty(targetFieldName))
                continue;

            // Get the source field name
            var sourceFieldName = startPath.LastNode?.Name;
            if (string.IsNullOrEmpty(sourceFieldName))
                continue;

            // Get the value from source data
            var sourceDataObject =  sourceData.BuildDataObject();

            // The source's data object is rebuilt for every map, even when several maps share one
            // source. A null value leaves that target field unset.
            object value = sourceDataObject.GetValue(sourceFieldName);
            if (value == null)
                continue;

            recordObject.SetValue(targetFieldName, value);
        }

        // Called once at least one map targets the input, even if every map was skipped.
        inputData.SetRuntimeValues(recordObject);
    }

    private FlowDocumentItemAction FindInputAction(FlowDocument document)
    {
        // Returns the first match or null.
        return document.Actions.FirstOrDefault(action => action.ItemData is AiToolFlowItemDataInput);
    }

    private FlowDocumentItemAction FindOutputAction(FlowDocument document)
    {
        return document.Actions.FirstOrDefault(action => action.ItemData is AiToolFlowItemDataOutput);
    }

    /// <summary>
    /// Depth-first walk over incoming links, matched on link End, and incoming maps, matched on the
    /// TopMetaName of map End. Each source name is added before recursing, so cycles stop, but
    /// recursion depth grows with the length of the chain.
    /// </summary>
    private void TraverseBackwardFromAction(FlowDocument document, string actionName, HashSet<string> visitedActions)
    {
        // Find all actions/links that lead INTO this action (backward)
        var incomingLinks = document.Links.Where(link => link.End == actionName).ToList();

        foreach (var link in incomingLinks)
        {
            if (!visitedActions.Contains(link.Start))
            {
                visitedActions.Add(link.Start);
                // Continue traversing backward from the source
                TraverseBackwardFromAction(document, link.Start, visitedActions);
            }
        }

        // Maps name actions through object paths, so only the top name of the End path is compared
        // with the action name.
        var incomingMaps = document.Maps.Where(map => map.End != null &&
                                                      new ObjectPath(map.End).TopMetaName == actionName).ToList();

        foreach (var map in incomingMaps)
        {
            if (map.Start != null)
            {
                var sourceActionName = new ObjectPath(map.Start).TopMetaName;
                if (!visitedActions.Contains(sourceActionName))
                {
                    visitedActions.Add(sourceActionName);
                    // Continue traversing backward from the source
                    TraverseBackwardFromAction(document, sourceActionName, visitedActions);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of the backward walk: it follows link Start and the TopMetaName of map Start, and
    /// adds each target before recursing.
    /// </summary>
    private void TraverseForwardFromAction(FlowDocument document, string actionName, HashSet<string> visitedActions)
    {
        // Find all actions/links that this action leads TO (forward)
        var outgoingLinks = document.Links.Where(link => link.Start == actionName).ToList();

        foreach (var link in outgoingLinks)
        {
            if (!visitedActions.Contains(link.End))
            {
                visitedActions.Add(link.End);
                // Continue traversing forward from the target
                TraverseForwardFromAction(document, link.End, visitedActions);
            }
        }

        var outgoingMaps = document.Maps.Where(map => map.Start != null &&
                                                      new ObjectPath(map.Start).TopMetaName == actionName).ToList();

        foreach (var map in outgoingMaps)
        {
            if (map.End != null)
            {
                var targetActionName = new ObjectPath(map.End).TopMetaName;
                if (!visitedActions.Contains(targetActionName))
                {
                    visitedActions.Add(targetActionName);
                    // Continue traversing forward from the target
                    TraverseForwardFromAction(document, targetActionName, visitedActions);
                }
            }
        }
    }

    /// <summary>
    /// Both loops run from the end of the list so that RemoveAt never shifts an element that has
    /// not been checked yet. A link or map goes if either of its ends names a marked action.
    /// </summary>
    private void RemoveActionsAndAssociations(FlowDocument document, HashSet<string> actionsToRemove)
    {
        // Remove associations (links and maps) that involve the actions to be removed
        for (int i = document.Links.Count - 1; i >= 0; i--)
        {
            var link = document.Links[i];
            if (actionsToRemove.Contains(link.Start) || actionsToRemove.Contains(link.End))
            {
                document.Links.RemoveAt(i);
            }
        }

        for (int i = document.Maps.Count - 1; i >= 0; i--)
        {
            var map = document.Maps[i];
            bool shouldRemove = false;

            // Check if map involves any action to be removed
            if (map.Start != null)
            {
                var sourceActionName = new ObjectPath(map.Start).TopMetaName;
                if (actionsToRemove.Contains(sourceActionName))
                    shouldRemove = true;
            }

            if (map.End != null)
            {
                var targetActionName = new ObjectPath(map.End).TopMetaName;
                if (actionsToRemove.Contains(targetActionName))
                    shouldRemove = true;
            }

            if (shouldRemove)
            {
                document.Maps.RemoveAt(i);
            }
        }

        // Finally, remove the actions themselves
        foreach (var actionName in actionsToRemove)
        {
            // Names taken from map paths may match no action, so only names that exist are passed
            // to RemoveAction.
            var action = document.Actions.FirstOrDefault(a => a.Name == actionName);
            if (action != null)
            {
                document.RemoveAction(actionName);
            }
        }
    }
}
