/*
 * Contract for a node in a flow tree: its parent, object path, header flag, meta object, depth,
 * member type and port direction. It also covers renaming through a diagram view, port
 * highlighting, drop actions, hiding the bubble tooltip and access to item data.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public interface IFlowTreeNode : IDiagramTreeNode, IFlowTreeNodeWithParent
    {
        /// <summary>
        /// The new keyword hides an inherited Parent member with one typed as IFlowTreeNode, so
        /// callers that use this interface get the narrower type.
        /// </summary>
        new IFlowTreeNode Parent { get; }

        string ObjectPath { get; }

        bool IsHeader { get; }

        IMetaObject Meta { get; }

        int Depth { get; }

        MemberType MemberType { get; }

        PortDirection PortDirection { get; }

        void Rename(DiagramViewFlowBaseWpf diagramView);

        void UnhighlightPorts();

        void HighlightPort(IDiagramViewComponent viewComponent);

        DropAction GetDropAction(IDiagramViewComponent View);

        void HideBubbleToolTip(IDiagramViewComponent view);

        IFlowItemData GetItemData();

        bool IsItemDataDataModel();
    }

    /// <summary>
    /// Exposes only ParentNode, so a type can offer a parent node without implementing all of
    /// IFlowTreeNode.
    /// </summary>
    public interface IFlowTreeNodeWithParent
    {
        IFlowTreeNode ParentNode { get; }
    }
}
