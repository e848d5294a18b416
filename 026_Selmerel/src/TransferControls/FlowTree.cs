using System;
using Northwoods.Go;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// FlowTree Class
    /// </summary>
    public class FlowTree : GoTree
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlowTree()
        {
        }

        /// <summary>
        /// Constructor. Sets the item data for the tree.
        /// </summary>
        public FlowTree(IFlowItemData itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// Gets or Sets ItemData
        /// </summary>
        public IFlowItemData ItemData { get; set; }

        /// <summary>
        /// Gets or sets whether Input and Output nodes should be ignored or not
        /// </summary>
        public bool IgnoreIONodes { get; set; }

        /// <summary>
        /// Make top tree node
        /// </summary>
        protected override GoTreeTopNode MakeTopNode()
        {
            return new FlowTreeTopNode();
        }

        /// <summary>
        /// Initialize top tree node direction
        /// </summary>
        protected override void InitializeTopNodePortDirection(GoTreeNodeCollection node)
        {
            // The header of the first child node is passed, or null when the collection is empty
            // or the first item is not a GoTreeNode.
            FlowTreeUtility.SetPortdirection(ItemData, node, (node.First as GoTreeNode)?.GetHeaderText(), this.PortDirection, node.Meta);
        }

        /// <summary>
        /// Create node collection
        /// </summary>
        /// <param name="meta">The meta</param>
        protected override GoTreeNodeCollection CreateNodeCollection(IMetaObject meta)
        {
            return new FlowTreeNodeCollection(meta);
        }

        /// <summary>
        /// Gets the object path
        /// </summary>
        /// <param name="goTreeNode">The go tree node</param>
        /// <returns>Object path</returns>
        public virtual string GetObjectPath(GoTreeNode goTreeNode)
        {
            return IgnoreIONodes
                ? goTreeNode.ObjectPath.Replace(".Output", "").Replace(".Input", "")
                : goTreeNode.ObjectPath;
        }

        /// <summary>
        /// Passes IgnoreIONodes on so that searches match the shortened paths GetObjectPath
        /// returns.
        /// </summary>
        protected override ObjectPath CreateObjectSearchPath(string entityPath, TreeSearchType searchType = TreeSearchType.NotSpecified)
        {
            return PathUtility.CreateSearchPath(entityPath, searchType, IgnoreIONodes);
        }
    }
}
