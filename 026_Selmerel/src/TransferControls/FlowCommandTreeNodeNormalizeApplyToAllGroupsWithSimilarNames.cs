using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to apply a mapping transformation to all groups with similar names in a flow.
/// </summary>
internal class FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames"/>
    ///     class.
    /// </summary>
    /// <param name="flowTreeNode"> The tree node that represents the flow. </param>
    public FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;
        Descriptor = Localizable.Commands.FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        // Offered only for normalize item data and only when a map exists at this path to copy to
        // the similarly named groups.
        get { return base.PopupEnabled && Tree.ItemData is DataflowItemDataNormalize && Document.Maps[ObjectPath] != null; }
    }

    /// <summary>
    ///     Performs the action to apply a mapping transformation to all groups with similar names.
    /// </summary>
    protected override void Perform()
    {
        Document.ApplyMapToAllGroups(ObjectPath, FlowDocument.ApplyToAllGroupsType.ApplyStartSimilar);
    }
}
