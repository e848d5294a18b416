using Selmerel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.Windows;
using Infragistics.Controls.Primitives;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to make a tree node a collection.
/// </summary>
internal class FlowCommandTreeNodeMakeCollection : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeMakeCollection"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing a flow.</param>
    public FlowCommandTreeNodeMakeCollection(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMakeCollection;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // The command is offered only for a header object node with a parent, whose tree
            // allows adding and removing objects and changing collections, on a valid path. The
            // cardinality check blocks it only when the item data explicitly refuses; item data
            // without that capability does not block it.
            return base.PopupEnabled &&
                FlowTreeNode.ParentNode != null &&
                FlowTreeNode.IsHeader &&
                FlowTreeNode.MemberType == MemberType.Object &&
                Tree.ItemData.CanAddRemoveObjects(ObjectPath) &&
                    Tree.ItemData.CanModifyCollection() &&
                Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData) &&
                    (ItemData as ISupportsChangeCardinality)?.CanChangeCardinality(ObjectPath) != false;
        }
    }

    /// <summary>
    ///     Performs the action to make the tree node a collection.
    /// </summary>
    protected override void Perform()
    {
        // Errors from the document during the cardinality change are shown to the user instead of
        // propagating out of the command.
        try
        {
            // Passing true turns the single object into a collection.
            Document.ChangeCardinality(SelectedAction.Name, ObjectPath, true);
        }
        catch (Exception err)
        {
            InfoBoxWPF.ShowError(err);
        }
    }
}
