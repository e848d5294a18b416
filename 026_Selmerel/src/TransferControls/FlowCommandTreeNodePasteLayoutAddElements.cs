using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to add elements when pasting a layout in a tree node.
/// </summary>
internal class FlowCommandTreeNodePasteLayoutAddElements : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodePasteLayoutAddElements"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodePasteLayoutAddElements(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Paste16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodePasteLayoutAddElements;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the paste layout command is enabled in the popup menu.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Adds elements, so the check is for element-level add and remove permission rather
            // than object-level.
            return base.PopupEnabled &&
                   FlowTreeNode.IsHeader &&
                   Document.CanPasteLayout &&
                   Tree.ItemData.CanAddRemoveElement(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
        }
    }

    /// <summary>
    ///     Performs the paste layout command to add elements to the specified tree node.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // Pasted elements are added alongside the existing ones.
            Document.PasteLayout(ObjectPath,FlowDocument.LayoutPasteType.AddElements);
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
