/*
 * Base for commands that add a new action next to a node of a flow tree view. The constructor
 * loads the named action template and takes its description and image for the menu entry. Perform
 * builds the action through the overridable CreateNewAction and inserts it after the tree node's
 * object path. It waits for the insert to finish and then refreshes the view.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

internal abstract class FlowCommandAddActionBase : FlowCommandTreeNodeBase
{
    private readonly IFlowActionTemplate ActionTemplate;

    protected FlowCommandAddActionBase(IFlowTreeNode flowTreeNode, string actionTemplate)
        : base(flowTreeNode)
    {
        ActionTemplate = FlowTemplateLoader.Instance.Get(actionTemplate);
        Name = actionTemplate;
        Descriptor = new LocalizableCommand { MenuItemText = ActionTemplate.Description, TooltipText = ActionTemplate.Description };
        Description = ActionTemplate.Description;
        ToolbarImage = ActionTemplate.Image;
    }

    protected override void Perform()
    {
        FlowDocumentItemAction action = CreateNewAction();
        Document
            .InsertAction(action, FlowTreeNode.ObjectPath, DropAction.InsertAfter, FlowView.Name)
            .Wait();
        FlowView.Refresh();
    }

    protected virtual FlowDocumentItemAction CreateNewAction()
    {
        string actionName = Document.GetNextTaskName(ActionTemplate);
        var action = new FlowDocumentItemAction(ActionTemplate, actionName);

        // The new node goes at the parent node's top edge, shifted right by its width, with
        // coordinates truncated to whole numbers; e.g. bounds at (100, 40) with width 200 give
        // (300, 40).
        NodeBounds parentBounds = ((FlowTreeNode as TreeViewItemPort).DataContext as TreeItem).Action.NodeBounds.NormalBounds;
        var docPoint = new System.Windows.Point((int)parentBounds.X, (int)parentBounds.Y);

        docPoint.X += (int)parentBounds.Width;
        action.NodeBounds = action.GetBoundsInfo(docPoint.X, docPoint.Y, ActionTemplate);

        return action;
    }
}
