/*
 * Base for commands tied to one flow tree node, passed in at construction. It exposes that node's
 * path, tree and header or element role, plus the tree nodes found in the diagram selection.
 * Enabled equals PopupEnabled, which only requires a node.
 */
using System.Collections.Generic;
using System.Linq;

using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    abstract class FlowCommandTreeNodeBase : FlowCommandBase
    {
        protected FlowCommandTreeNodeBase(IFlowTreeNode node)
        {
            FlowTreeNode = node;
        }

        protected IFlowTreeNode FlowTreeNode { get; set; }

        /// <summary>
        /// Comes from the selected action, not from Tree.ItemData, so the two can differ.
        /// </summary>
        protected IFlowItemData ItemData 
        {
            get { return SelectedAction?.ItemData; }
        }
        protected string ObjectPath
        {
            get { return FlowTreeNode.ObjectPath; }
        }

        protected string[] ObjectPaths
        {
            get
            {
                // A null diagram selection yields an empty array instead of null.
                return SelectedTreeNodes?.Select(node => node.ObjectPath).ToArray() ?? new string[] { };
            }
        }

        protected IFlowTreeNode[] SelectedTreeNodes
        {
            get
            {
                var selection = DiagramView.Selection;

                if (selection == null)
                    return null;

                var list = new List<IFlowTreeNode>();
                // Tree nodes are taken as they are; for header objects their HeaderNode is used;
                // anything else is skipped. Example: a tree node, a header and a plain shape give
                // two entries.
                foreach (var diagramObject in selection)
                {
                    if (diagramObject is IFlowTreeNode node)
                        list.Add(node);
                    else if (diagramObject is IDiagramHasHeader dialogHeader)
                        list.Add((IFlowTreeNode)dialogHeader.HeaderNode);
                }

                return list.ToArray();
            }
        }
        protected IFlowTree Tree { get { return FlowTreeNode.Tree; } }

        /// <summary>
        /// An element is any node that is not a header.
        /// </summary>
        protected bool IsElement { get { return !FlowTreeNode.IsHeader; } }

        protected bool CanAddRemoveElement
        {
            // Only FlowTreeNode is null-checked; the tree's item data decides for the node's path.
            get { return FlowTreeNode != null && FlowTreeNode.Tree.ItemData.CanAddRemoveElement(FlowTreeNode.ObjectPath); }
        }

        public override bool PopupEnabled
        {
            get
            {
                return FlowTreeNode != null;
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }
    }
}
