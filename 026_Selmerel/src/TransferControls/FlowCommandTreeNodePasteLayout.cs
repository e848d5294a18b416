using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to replace a tree node with a pasted layout.
/// </summary>
internal class FlowCommandTreeNodePasteLayout : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodePasteLayout"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodePasteLayout(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Paste16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodePasteLayout;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Replaces the whole layout, so it needs permission to add and remove objects on a
            // header node, and a layout available to paste.
            return base.PopupEnabled &&
                   FlowTreeNode.IsHeader &&
                   Document.CanPasteLayout &&
                   Tree.ItemData.CanAddRemoveObjects(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
        }
    }

    /// <summary>
    ///     Performs the paste operation to replace the tree node with the pasted layout.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // Document errors from the paste are shown to the user instead of being thrown.
            Document.PasteLayout(ObjectPath, FlowDocument.LayoutPasteType.Replace);
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
