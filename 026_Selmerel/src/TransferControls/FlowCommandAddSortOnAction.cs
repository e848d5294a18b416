/*
 * Adds a sort action whose single sort key is taken from the element path of the chosen tree node.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

internal class FlowCommandAddSortOnAction : FlowCommandAddActionElementNode
{
    private readonly string ElementPath;

    public FlowCommandAddSortOnAction(IFlowTreeNode flowTreeNode, string actionTemplate) : base(flowTreeNode, actionTemplate)
    {
        ElementPath = flowTreeNode.ObjectPath;
        Descriptor = Commands.FlowCommandElementSortOn;
    }

    protected override void Perform()
    {
        FlowDocumentItemAction action = CreateNewAction();
        // The action is placed relative to the element path with its last '.'-separated node
        // removed. Unlike the base Perform, this passes no view name and does not refresh the
        // view.
        Document
            .InsertAction(action, ElementPath.RemoveNode(ElementPath.GetNodeCount('.') - 1, '.'), DropAction.InsertAfter)
            .Wait();
    }

    protected override FlowDocumentItemAction CreateNewAction()
    {
        FlowDocumentItemAction action = base.CreateNewAction();
        var sortAction = (DataflowItemDataSort)action.ItemData;

        // The sort key uses only the last '.'-separated node of the stored element path.
        string path = ElementPath.GetLastNode('.');
        sortAction.SortKeys.Add(new SortKey(path));

        return action;
    }
}
