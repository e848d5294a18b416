using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to mark mapped source in the flow diagram.
/// </summary>
/// <remarks>
///     This command is used to locate the mapped source of a flow node by marking it in diagram.
/// </remarks>
internal class FlowCommandTreeNodeLocateMappedSource : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeLocateMappedSource"/> class.
    /// </summary>
    /// <param name="flowTreeNode"> The tree node that represents the flow. </param>
    public FlowCommandTreeNodeLocateMappedSource(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        // This command has no menu or toolbar icon.
        MenuImage    = null;
        ToolbarImage = null;
        Descriptor   = Localizable.Commands.FlowCommandTreeNodeLocateMappedSource;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        // The command is offered only when the document holds a map keyed by this node's object
        // path, so there is a source to mark.
        get { return base.PopupEnabled && Document.Maps[ObjectPath] is not null; }
    }

    /// <summary>
    ///     Performs the action to mark mapped source in diagram.
    /// </summary>
    protected override void Perform()
    {
        ((DiagramViewFlowBaseWpf)DiagramView).FindMapSource(ObjectPath);
    }
}
