using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.Linq;
using System.Windows;
using Infragistics.Controls.Primitives;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to remove an element from a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeRemoveElement : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRemoveElement"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeRemoveElement(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveElement;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Date-time dimensions cannot lose elements. With a multi-selection, every selected
            // node must belong to this tree, so one tree's item data can approve removing all of
            // them.
            return base.PopupEnabled &&
                   Tree.ItemData is not IDateTimeDimension &&
                   AreAllElementsFromSameTree() &&
                   Tree.ItemData.CanAddRemoveElements(ObjectPaths) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData);
        }
    }

    /// <summary>
    ///     Perform the command operation to remove the element from the flow tree node.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // All selected paths are removed in one call.
            Document.RemoveElements(ObjectPaths);
        }
        catch (Exception err)
        {
            InfoBoxWPF.ShowError(err);
        }
    }

    private bool AreAllElementsFromSameTree()
    {
        // This uses reference equality on item data. An empty selection passes.
        return SelectedNodes.All(node => node.Item.ItemData == Tree.ItemData);
    }
}
