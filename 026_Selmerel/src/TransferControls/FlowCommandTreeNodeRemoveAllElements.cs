using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to remove all elements from a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeRemoveAllElements : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRemoveAllElements"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeRemoveAllElements(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveAllElements;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup menu is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The base enabled checks are not applied here, and a null node leaves the command
            // disabled.
            return FlowTreeNode?.IsHeader == true &&
                   Tree.ItemData.CanAddRemoveElement(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
        }
    }

    /// <summary>
    ///     Executes the command to remove all elements from the flow tree node.
    /// </summary>
    protected override void Perform()
    {
        // Any exception from the document propagates out of this command, since there is no error
        // dialog here.
        Document.RemoveAllElements(ObjectPath);
    }
}
