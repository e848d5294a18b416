using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to remove an object node from the flow diagram.
/// </summary>
internal class FlowCommandTreeNodeRemoveObjectNode : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRemoveObjectNode"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeRemoveObjectNode(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveObjectNode;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The checks run in three stages, so the message-meta test and the path validation run
            // only when the earlier stages pass.
            var result = base.PopupEnabled && FlowTreeNode.IsHeader && Tree.ItemData.CanAddRemoveObjects(ObjectPath);

            if (result)
            {
                // Message and messages meta objects are never removable.
                result = !(FlowTreeNode.Meta is MessagesMetaObject or MessageMetaObject);
            }

            if (result)
            {
                return Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData) &&
                       Tree.ItemData.CommandRemoveObjectEnabled(ObjectPath);
            }

            return false;
        }
    }

    /// <summary>
    ///     Perform the command to remove an object node from the flow diagram.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // The flag tells the document whether the node is the inbound meta; only CPException
            // is caught and shown.
            Document.RemoveObject(ObjectPath, FlowTreeNode.Meta == Tree.ItemData.GetInboundMeta());
        }
        catch (CPException exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }
}
