using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to locate the parent of a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeLocateParent : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeLocateParent"/> class.
    /// </summary>
    /// <param name="flowTreeNode"> The tree node that represents the flow. </param>
    public FlowCommandTreeNodeLocateParent(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        MenuImage    = null;
        ToolbarImage = null;
        Descriptor   = Localizable.Commands.FlowCommandTreeNodeLocateParent;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Depth 1 is a top-level node with no parent to locate, so the command needs depth 2
            // or more.
            return base.PopupEnabled &&
                FlowTreeNode.Depth > 1;
        }
    }

    /// <summary>
    ///     Performs the action to locate the parent node in diagram.
    /// </summary>
    protected override void Perform()
    {
        // Only port tree items carry the object path needed to build the parent path; any other
        // node type, or a missing path, does nothing.
        if (FlowTreeNode is not TreeViewItemPort node || node.ObjectPath == null)
        {
            return;
        }

        // The parent path is the object path with its last segment removed, e.g. "A.B.C" gives
        // "A.B" once the trailing dot is trimmed.
        // Only the final occurrence of the last segment is removed, so a repeated name in an
        // earlier segment stays intact.
        var parentNodePath = node.ObjectPath.RemoveLastNode().TrimEnd('.');

        // A top-level path leaves nothing after trimming, and then there is no parent node to
        // find.
        if (string.IsNullOrWhiteSpace(parentNodePath))
        {
            return;
        }

        ((DiagramViewFlowBaseWpf)DiagramView).FindNode(parentNodePath);
    }
}
