/*
 * Moves a selection of dataflow actions into a new subflow document and puts a single Subflow
 * action in their place in the parent. The constructor expands the selection with its dependencies
 * into a removal transaction for the parent. Validate, run on a throwaway copy, picks at most one
 * input item and one output item. Extract builds the subflow from a reversed copy of the
 * transaction, adds SfIn and SfOut stubs for the chosen items, rewires the parent's maps to the
 * Subflow action and saves the subflow. Validate must run before the Add methods because it sets
 * StartingItem and EndingItem.
 */
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public class SubflowExtractor
{
    readonly DataflowChain Chain;
    readonly FlowDocument Document;
    readonly FlowDocumentTransaction DocumentTransaction;
    FlowDocumentItemAction EndingItem;
    FlowDocumentItemAction StartingItem;
    SubDataflowDocument Subflow;
    FlowDocumentItemAction SubflowAction;
    FlowDocumentTransaction SubflowTransaction;

    public SubflowExtractor(FlowDocument document, FlowDocumentTransaction selectedItems)
    {
        Document = document;

        // This starts as the removal of the selected items and their dependencies. Later steps add
        // the Subflow action and the rewired maps to it, so applying it updates the parent in one
        // step.
        DocumentTransaction = document.GetWithDependencies(
            selectedItems, TransactionActionType.Remove).CloneWithXmlSerialization();
        DocumentTransaction.Description = Strings.SubflowExtraction;

        // Built over the whole parent, so the eligibility checks can see set transformations
        // outside the selection.
        Chain = new DataflowChainBuilder(document, null).Build();
    }

    public (SubDataflowDocument Subflow, FlowDocumentTransaction UpdatedParentDoc) Extract(string filePath)
    {
        Subflow = new SubDataflowDocument
        {
            Name = filePath, AutoLayoutOnNextLoad = true
        };

        // The copy is toggled so that applying it to the empty subflow adds the selected items,
        // while DocumentTransaction stays a removal for the parent.
        SubflowTransaction = DocumentTransaction.CloneWithXmlSerialization();
        SubflowTransaction.ToggleForUndo();

        Validate();

        AddSubflowActionToDataflow();
        AddInputAction();
        AddOutputAction();
        Subflow.ApplyChanges(SubflowTransaction);

        Subflow.Save(Subflow.Name);

        return (Subflow, DocumentTransaction);
    }

    /// <summary>
    /// Only a TransferException becomes a (false, message) result; other exceptions propagate. A
    /// passing check also sets StartingItem and EndingItem.
    /// </summary>
    public (bool canExtract, string message) CanExtract()
    {
        try
        {
            Validate();
            return (true, null);
        }
        catch (TransferException ex)
        {
            return (false, ex.Message);
        }
    }

    void AddSubflowActionToDataflow()
    {
        // Named from the file name without its extension, made unique among the parent's actions.
        SubflowAction = new FlowDocumentItemAction(
            "Subflow", Document.Actions.GetUniqueName(FilePath.GetFileNameWithoutExtension(Subflow.Name)));

        var subflowItemData = (SubflowAction.ItemData as DataflowItemDataSubflow)!;
        subflowItemData.SubflowFilePath.SetPath(Subflow.Name);

        DocumentTransaction.Items.Add(SubflowAction, TransactionActionType.Add);
    }

    void AddInputAction()
    {
        if (StartingItem == null)
        {
            return;
        }

        var subflowInputAction = new FlowDocumentItemAction(
            "SubflowInput", "SfIn");

        var obj = StartingItem.InboundMeta;
        var target = new ObjectPath(subflowInputAction.Name);

        FlowDocument.AutoCreateLayout(obj, subflowInputAction, target, true, true);

        Subflow.AddAction(subflowInputAction);

        // replacing input stub with subflow input action in subflow maps

        var maps = SubflowTransaction.Items.Maps.Where(item => item.TopEndNode == StartingItem.Name);

        // Each subflow map that ended on the input item now starts at the same path on the stub
        // with only the first node changed. For example, an end of X.B.C, where X is the input
        // item, gives a start of SfIn.B.C.
        foreach (var map in maps)
        {
            map.Start = map.End.ReplaceNode(0, subflowInputAction.Name);
        }

        // drawing maps from parent document into subflow stub 

        var incomingMaps = Document.Maps.GetAllIncomingForAction(StartingItem.Name);

        // The action node is dropped, and so is a leading Input node when more nodes follow. With
        // a Subflow action named Orders, an end of Load.Input.Id becomes Orders.SfIn.Id, while
        // Load.Input keeps its Input node and becomes Orders.SfIn.Input.
        foreach (var map in incomingMaps)
        {
            var end = map.End.RemoveNode(0);

            if (end.GetFirstNode() == "Input" && end.GetNodeCount() > 1)
            {
                end = end.RemoveNode(0);
            }

            var newMap = new FlowDocumentItemMap(map)
            {
                End = $"{SubflowAction.Name}.{subflowInputAction.Name}." + end
            };

            DocumentTransaction.Items.Add(newMap, TransactionActionType.Add);
        }
    }

    void AddOutputAction()
    {
        if (EndingItem == null)
        {
            return;
        }

        var subflowOutputAction = new FlowDocumentItemAction(
            "SubflowOutput", "SfOut");

        FlowDocument.AutoCreateLayout(
            EndingItem.OutboundMeta, subflowOutputAction, new ObjectPath(subflowOutputAction.Name), true, true);

        Subflow.AddAction(subflowOutputAction);

        // replacing output stub with subflow output action in subflow maps

        var maps = SubflowTransaction.Items.Maps.Where(item => item.TopStartNode == EndingItem.Name);

        foreach (var map in maps)
        {
            map.End = map.End.ReplaceNode(0, subflowOutputAction.Name);
        }

        // drawing maps from subflow stub into parent document

        var outgoingMaps = Document.Maps.GetAllOutgoingForAction(EndingItem.Name);

        // This mirrors the input case. With a Subflow action named Orders, a start of
        // Save.Output.Total becomes Orders.SfOut.Total.
        foreach (var map in outgoingMaps)
        {
            var start = map.Start.RemoveNode(0);

            if (start.GetFirstNode() == "Output" && start.GetNodeCount() > 1)
            {
                start = start.RemoveNode(0);
            }

            var newMap = new FlowDocumentItemMap(map)
            {
                Start = $"{SubflowAction.Name}.{subflowOutputAction.Name}." + start
            };

            DocumentTransaction.Items.Add(newMap, TransactionActionType.Add);
        }
    }

    void Validate()
    {
        // trying extraction on a cloned document so that it doesn't affect the original document

        var clonedDocument = new DataflowDocument();
        // Reversing a copy of the removal gives an addition of just the selected items, so the
        // chain below treats the selection as a flow of its own.
        var transaction = DocumentTransaction.CloneWithXmlSerialization();
        transaction.ToggleForUndo();
        clonedDocument.ApplyChanges(transaction);
        clonedDocument = clonedDocument.CloneWithXmlSerialization();

        var clonedChain = new DataflowChainBuilder(clonedDocument, null).Build();

        // Input candidates are starting items that are not context parameters or singletons and
        // have inbound metadata.
        var nonCpItems = clonedChain!.StartingItems
            .Where(item => !item.Action.IsContextParameterOrSingleton && item.InboundMeta != null)
            .ToArray();

        if (nonCpItems.Length > 1)
        {
            throw new TransferException(
                string.Format(Messages.CannotExtractASubflow_OnlyOneInputItemCanBeSelected_YouHaveSelectedP0.Text,
                    nonCpItems.Select(item => item.Name).ToDelimitedString()));
        }

        // each selected (non-set) action must output either to a set transformation or be the last action

        var outputItems = clonedChain.AllItems
            .Where(item => !item.Action.IsContextParameterOrSingleton
                           && item.OutboundMeta != null
                           && item.FollowingSetProcessors.Count == 0)
            .ToArray();

        // Output candidates have outbound metadata and feed no set transformation. A selection
        // with neither an input nor an output candidate is rejected below.
        if (outputItems.Length > 1)
        {
            throw new TransferException(
                string.Format(Messages.CannotExtractASubflow_OnlyOneOutputItemIsAllowed_YouHaveSelectedP0.Text,
                    outputItems.Select(item => item.Name).ToDelimitedString()));
        }

        if (nonCpItems.Length == 0 && outputItems.Length == 0)
        {
            throw new TransferException(
                Messages.CannotExtractASubflow_YouMustSelectAtLeastOneEligibleInputOrOutputItem.Text);
        }

        // Either item may be null, in which case the matching Add method adds no stub.
        StartingItem = nonCpItems.FirstOrDefault()?.Action;
        ValidateStartingItemEligibility(StartingItem);

        EndingItem = outputItems.FirstOrDefault()?.Action;
        ValidateEndingItemEligibility(EndingItem);
    }


    void ValidateEndingItemEligibility(FlowDocumentItemAction endingItem)
    {
    }

    /// <summary>
    /// Checked against the parent chain: a scoped action, or one fed by more than one set
    /// transformation, is rejected as the input item.
    /// </summary>
    void ValidateStartingItemEligibility(FlowDocumentItemAction startingItem)
    {
        if (StartingItem == null)
        {
            return;
        }

        if (Document.IsScopedAction(startingItem.Name))
        {
            throw new TransferException(
                $"{startingItem.Name} cannot be a input item for subflow. Scoped actions are not allowed.");
        }

        var chainItem = Chain.AllItems[startingItem.Name];

        if (chainItem.PrecedingSetProcessors.Count > 1)
        {
            var actions = chainItem.PrecedingSetProcessors.Select(item => item.Name).ToDelimitedString();

            throw new TransferException(
                $"{startingItem.Name} receives input from <{actions}>. Items receiving input from multiple set transformations cannot be subflow input items.");
        }
    }
}
