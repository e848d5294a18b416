using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Class representing a command to locate mapped destinations in a flow.
/// </summary>
/// <seealso cref="FlowCommandTreeNodeBase"/>
internal class FlowCommandTreeNodeLocateMappedDestinations : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeLocateMappedDestinations"/> class
    /// </summary>
    /// <param name="flowTreeNode"> The tree node that represents the flow. </param>
    public FlowCommandTreeNodeLocateMappedDestinations(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        // No icon is shown for this command in either the context menu or the toolbar.
        MenuImage    = null;
        ToolbarImage = null;
        Descriptor   = Localizable.Commands.FlowCommandTreeNodeLocateMappedDestinations;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The base checks run first so the port lookup below is skipped when the command is
            // already unavailable.
            if (!base.PopupEnabled)
            {
                return false;
            }

            // Only a node with ports whose right port has at least one link offers this command; a
            // null link list or a non-port node counts as nothing to locate.
            return (FlowTreeNode as IDiagramTreeNodeWithPorts)?.RightPort is IHaveLinks haveLinks
                && haveLinks.Links?.Count() > 0;
        }
    }

    /// <summary>
    ///     Performs the action to find map destinations for the text node in the diagram view.
    /// </summary>
    protected override void Perform()
    {
        ((DiagramViewFlowBaseWpf)DiagramView).FindMapDestinations(ObjectPath);
    }
}
