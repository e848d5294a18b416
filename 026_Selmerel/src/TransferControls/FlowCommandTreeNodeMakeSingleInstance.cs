using Selmerel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to make a tree node a single instance.
/// </summary>
internal class FlowCommandTreeNodeMakeSingleInstance : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeMakeSingleInstance"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing the flow.</param>
    public FlowCommandTreeNodeMakeSingleInstance(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMakeSingleInstance;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // This is the reverse of the make-collection command: it applies only to header
            // element nodes with a parent. Paths under "$ModifiedElements" are excluded.
            return base.PopupEnabled &&
                   FlowTreeNode.IsHeader &&
                   FlowTreeNode.ParentNode is not null &&
                   FlowTreeNode.MemberType == MemberType.Element &&
                   Tree.ItemData.CanAddRemoveObjects(ObjectPath) &&
                   Document.IsValidPath(SelectedAction?.Name, ObjectPaths, Tree.ItemData) &&
                   !ObjectPath.Contains("$ModifiedElements");
        }
    }

    /// <summary>
    ///     Performs the action to make the tree node a single instance.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // Passing false turns the collection back into a single instance.
            Document.ChangeCardinality(SelectedAction.Name, ObjectPath, false);
        }
        catch (Exception err)
        {
            InfoBoxWPF.ShowError(err);
        }
    }
}
