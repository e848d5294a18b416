using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to hide the selected object paths in a flow tree node's meta transformation.
/// </summary>
internal class FlowCommandTreeNodeMetaTransformHide : FlowCommandTreeNodeMetaTransform
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeMetaTransformHide"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing the flow.</param>
    public FlowCommandTreeNodeMetaTransformHide(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        // Sets this command's own descriptor in place of the base class default.
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMetaTransformHide;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
     => Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
    /// <summary>
    /// Item data that does not support outbound transforms is treated as inbound, including data
    /// that supports neither.
    /// </summary>
    private bool IsInbound => SelectedAction.ItemData is not ISupportsOutboundMetaTransform;

    /// <summary>
    ///     Performs the action to hide the selected object paths in the meta transformation.
    /// </summary>
    protected override void Perform()
    {
        Document.HideObjectPaths(SelectedAction.Name, ObjectPaths, IsInbound);
    }
}
