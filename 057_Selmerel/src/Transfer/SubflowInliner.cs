using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Expands a sub-flow action back into its steps inside the parent document, returning the changes
/// as a single transaction.
/// </summary>
public class SubflowInliner
{
    readonly Dictionary<string, string> ActionNameMap = new();
    readonly DataflowDocument Document;
    readonly DataflowItemDataSubflow SubflowItemData;
    readonly FlowDocumentTransaction Transaction;
    SubDataflowDocument Subflow;
    FlowDocumentItemAction SubflowInput;
    FlowDocumentItemAction SubflowOutput;

    public SubflowInliner(DataflowDocument document, string actionName)
    {
        // The parent is cloned so that AddAction and RemoveAction only record into Transaction and
        // never change the caller's document.
        Document = document.CloneWithXmlSerialization();
        SubflowItemData = (Document.Actions[actionName].ItemData as DataflowItemDataSubflow)!;

        Transaction = new FlowDocumentTransaction(Strings.SubflowInlining);
    }

    public FlowDocumentTransaction Inline()
    {
        LoadSubflow();
        MoveItems();

        return Transaction;
    }

    void LoadSubflow()
    {
        var path = SubflowItemData.SubflowFilePath.UncPath;

        if (string.IsNullOrWhiteSpace(path))
        {
            throw new TransferException(Messages.CannotInlineThisSubflow_NoSubflowPathProvided.Text);
        }

        // The cast throws if the file holds some other kind of flow document.
        Subflow = (SubDataflowDocument)FlowDocument.Load(path);

        SubflowInput = Subflow.GetSubflowInput();
        SubflowOutput = Subflow.GetSubflowOutput();
    }

    void MoveItems()
    {
        FlowDocumentMapList maps;
        IDictionary<string, FlowDocumentItemMap[]> sourceMaps;

        // adding subflow actions to parent

        foreach (FlowDocumentItemAction action in Subflow.Actions)
        {
            if (action.IsSubflowInputAction || action.IsSubflowOutputAction)
            {
                continue;
            }

            var oldName = action.Name;

            // AddAction may rename an action to avoid a clash with an existing one, so the old
            // name is captured before the call.
            Document.AddAction(action, Transaction);

            // caching old names and new names for action name replacement (if needed)

            ActionNameMap[oldName] = action.Name;
        }

        // caching all outbound maps from parent before removing the subflow action

        maps = Document.Maps.CloneWithXmlSerialization();
        sourceMaps = maps.GetMapsBySource();

        Document.RemoveAction(
            Transaction, SubflowItemData.Name, true);

        foreach (var map in Subflow.Maps)
        {
            var containerMap = map.CloneWithXmlSerialization();

            // subflow input: adding inbound maps from container into subflow
            if (ActionNameMap.TryGetValue(containerMap.TopStartNode, out string newName))
            {
                // we're dealing with the subflow actions
                // replace names for those that were sequentially generated

                if (newName != containerMap.TopStartNode)
                {
                    containerMap.Start = containerMap.Start.ReplaceNode(0, newName);
                }
            }
            else
            {
                // otherwise, we're dealing with subflow input

                var subflowInput =
                    $"{SubflowItemData.Name}.{SubflowInput.Name}." + containerMap.Start.GetNodes(1);
                // Maps that lead into the sub-flow input with no parent source feeding them are
                // dropped.
                var inboundMap = maps[subflowInput];

                if (inboundMap == null)
                {
                    continue;
                }

                // creating individual maps for every inbound map to the subflow input

                containerMap.Start = inboundMap.Start;

                if (ActionNameMap.TryGetValue(containerMap.TopEndNode, out var endName) &&
                    endName != containerMap.TopEndNode)
                {
                    containerMap.End = containerMap.End.ReplaceNode(0, endName);
                }

                // Only the inbound map found by path is used, so this path yields at most one map
                // for each sub-flow map.
                Transaction.Items.Add(containerMap, TransactionActionType.Add);
                continue;
            }

            // subflow output: adding outbound maps from subflow to container

            if (ActionNameMap.TryGetValue(containerMap.TopEndNode, out newName))
            {
                // we're dealing with the subflow actions
                // replace names for those that were sequentially generated

                if (newName != containerMap.TopEndNode)
                {
                    containerMap.End = containerMap.End.ReplaceNode(0, newName);
                }
            }
            else
            {
                // otherwise, we're dealing with subflow output

                var subflowOutput =
                    $"{SubflowItemData.Name}.{SubflowOutput.Name}." + containerMap.End.GetNodes(1);

                if (sourceMaps.TryGetValue(subflowOutput, out var outboundMaps))
                {
                    // creating individual maps for every outbound map to the subflow output

                    foreach (var outMap in outboundMaps)
                    {
                        // Each outbound parent map is rewired to start from the inner source, so
                        // one inner output map can fan out to several parent maps.
                        outMap.Start = containerMap.Start;
                        Transaction.Items.Add(outMap, TransactionActionType.Add);
                    }
                }

                // If no parent map reads this output, the map is dropped, as its end does not
                // exist in the parent.
                continue;
            }

            // map stays intact for everything else

            Transaction.Items.Add(containerMap, TransactionActionType.Add);
        }
    }
}
