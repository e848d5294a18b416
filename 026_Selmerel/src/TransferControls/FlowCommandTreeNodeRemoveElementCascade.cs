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
///     Represents a command to remove an element from a flow tree node cascade.
/// </summary>
internal class FlowCommandTreeNodeRemoveElementCascade : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeRemoveElementCascade"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeRemoveElementCascade(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        var image = IconManager.GetImage(Localizable.Images.Edit16);

        MenuImage = image;
        ToolbarImage = image;

        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveElementCascade;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The cascade needs the out port to be enabled as well.
            return base.PopupEnabled &&
                   Tree.ItemData.CanAddRemoveElement(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData)
                   && IsOutPortEnabled;
        }
    }

    private bool IsOutPortEnabled
    {
        get
        {
            // Item data that cannot delete elements does not block the command; only item data
            // that can delete elements checks the out port.
            return Tree.ItemData is not ICanDeleteElement itemData || itemData.IsOutPortEnabled(ObjectPath);
        }
    }

    /// <summary>
    ///     Performs the operation to remove the element from the flow tree node cascade.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            Document.RemoveElementCascade(ObjectPath);
        }
        catch (Exception err)
        {
            InfoBoxWPF.ShowError(err);
        }
    }
}
