using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to rename an element in a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeRenameElement : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRenameElement"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeRenameElement(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        Descriptor = Localizable.Commands.FlowCommandTreeNodeRenameElement;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
          // Renaming works on a single node, so it is disabled when more than one node is
          // selected.
          return base.PopupEnabled &&
                 Tree.ItemData is not IDateTimeDimension &&
                 Tree.ItemData.CanRenameElement(ObjectPath) &&
                 SelectedTreeNodes.Count() <= 1;
        }
    }

    /// <summary>
    ///     Performs the rename operation.
    /// </summary>
    protected override void Perform()
    {
        // The rename runs through the node against the diagram view.
        FlowTreeNode.Rename((DiagramViewFlowBaseWpf)DiagramView);
    }
}
