using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to remove all maps in a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeRemoveAllMaps : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRemoveAllMaps"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing the flow.</param>
    public FlowCommandTreeNodeRemoveAllMaps(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;
        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveAllMaps;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Maps cannot be cleared on nodes of validate actions or on paths containing "Output",
            // and on analytics summary nodes as well.
            return base.PopupEnabled &&
                   FlowTreeNode.IsHeader &&
                   SelectedAction.TemplateType != FlowActionTemplateType.Validate &&
                   !FlowTreeNode.ObjectPath.Contains("Output") &&
                   IsAnalyticsSummaryNode();
        }
    }

    /// <summary>
    /// Despite its name, this returns true when the node is not an analytics summary node.
    /// </summary>
    private bool IsAnalyticsSummaryNode()
    {
        return !(SelectedAction.ItemData is DataflowItemDataAnalytics) ||
               !FlowTreeNode.ObjectPath.Contains("Summary");
    }


    /// <summary>
    ///     Performs the action to remove all maps in the tree node.
    /// </summary>
    protected override void Perform()
    {
        // The object path is taken from the tree rather than the cached ObjectPath.
        Document.RemoveAllMaps(Tree.GetObjectPath(FlowTreeNode));
    }
}
