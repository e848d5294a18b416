using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using System.Linq;

namespace Selmerel.TransferControls;

/// <summary>
///     Represents a command to transform a meta layout of a flow tree node.
/// </summary>
internal class FlowCommandTreeNodeMetaTransfomLayout : FlowCommandTreeNodeMetaTransform
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeMetaTransfomLayout"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing the flow.</param>
    public FlowCommandTreeNodeMetaTransfomLayout(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMetaTransformLayout;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    ///     Gets a value indicating whether the popup command is enabled.
    /// </summary>
    public override bool PopupEnabled
    {
        get
        {
            var itemData = ItemData;

            // Unlike the other tree-node commands, this one does not check the base enabled state.
            // It needs unshared item data that supports an inbound or an outbound meta transform.
            return itemData != null
                && !itemData.IsShared
                && (itemData is ISupportsOutboundMetaTransform || itemData is ISupportsInboundMetaTransform);
        }
    }

    /// <summary>
    ///     Performs the action to transform the meta layout of the flow tree node.
    /// </summary>
    protected override void Perform()
    {
        // The dialog edits a clone, so the document changes only when the user confirms.
        var action = SelectedAction.Clone();
        var itemData = action.ItemData;

        var designerContext = new DesignerContext
        {
            DocumentContext = new Transfer.Dataflow.FlowDocumentContext(Document)
        };

        var form = new FormMetaFilterWPF
        {
            DesignerContext = designerContext,
            ItemData = itemData
        };

        // A valid path is preselected directly; otherwise the last underscore-separated part is
        // dropped and the remaining prefix is selected instead.
        if (Document.IsValidPath(action.Name, ObjectPaths, itemData))
        {
            form.SelectPath(ObjectPaths.FirstOrDefault());
        }
        else
        {
            // For a path "X_Y_Z" the prefix is "X_Y". A path with no underscore gives an empty
            // string.
            var nodes = ObjectPaths.First().Split('_');

            form.SelectPath(string.Join("_", nodes.Take(nodes.Length - 1)));
        }

        // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
        if (form.ShowDialog() == true)
        {
            // Only a confirmed dialog writes the edited clone back into the document.
            Document.Update(action);
        }
    }
}
