using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to replace a tree node with a pasted layout.
/// </summary>
internal class FlowCommandTreeNodePasteLayoutReplace : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodePasteLayoutReplace"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodePasteLayoutReplace(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Paste16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodePasteLayoutReplace;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The enabled check matches the add-elements paste; only the paste mode in Perform
            // differs.
            return base.PopupEnabled &&
                   FlowTreeNode.IsHeader &&
                   Document.CanPasteLayout &&
                   Tree.ItemData.CanAddRemoveElement(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
        }
    }

    /// <summary>
    ///     Performs the replace layout operation.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // Existing elements are replaced by the pasted ones.
            Document.PasteLayout(ObjectPath, FlowDocument.LayoutPasteType.Replace);
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
