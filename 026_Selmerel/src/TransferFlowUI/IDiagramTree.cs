/*
 * Contract for moving through a diagram tree: focusing and unfocusing nodes, stepping to the next
 * or previous node, scrolling, and getting a node's object path as a string.
 */
namespace Selmerel.TransferFlowUI
{
    public interface IDiagramTree
    {
        void FocusNode(IDiagramTreeNode treeNode);

        void UnfocusNode(IDiagramTreeNode treeNode);

        /// <summary>
        /// searchElements defaults to true for both GetNextNode and GetPreviousNode.
        /// </summary>
        IDiagramTreeNode GetNextNode(IDiagramTreeNode selectedTreeNode, bool searchElements = true);

        IDiagramTreeNode GetPreviousNode(IDiagramTreeNode selectedTreeNode, bool searchElements = true);

        void ScrollDown();

        void ScrollUp();

        string GetObjectPath(IDiagramTreeNode treeNode);
    }
}
