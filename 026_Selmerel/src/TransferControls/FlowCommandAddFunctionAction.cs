/*
 * Adds a 'Function' action after an element node, preset to one function. CreateNewAction records
 * the function name in the user's 'FunctionMru' recent list, builds the action through the base
 * class, then sets that function on its function-map item data.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

internal class FlowCommandAddFunctionAction : FlowCommandAddActionElementNode
{
    private readonly string FunctionName;

    public FlowCommandAddFunctionAction(IFlowTreeNode flowTreeNode, IMetaFunction function)
        : base(flowTreeNode, "Function")
    {
        FunctionName = function.Display;
        Descriptor = new LocalizableCommand { MenuItemText = FunctionName, TooltipText = function.Description };
    }

    protected override FlowDocumentItemAction CreateNewAction()
    {
        JaldaLinContext.Client.UserContext.AddMruInstance("FunctionMru", FunctionName, FunctionName);
        FlowDocumentItemAction action = base.CreateNewAction();
        ((DataflowItemDataFunctionMap)action.ItemData).Function = FunctionName;
        return action;
    }
}
