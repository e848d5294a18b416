using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// To show the Role Resource Tree view
    /// </summary>
    public partial class RoleResourceTree : TreeViewXpStyle
    {
        private List<SecurableResource> _Resources;
        public List<SecurableResource> Resources
        {
            get { return _Resources; }

            set
            {
                // Setting null keeps the old nodes on screen; only a non-null list rebuilds the
                // tree.
                _Resources = value;
                if (_Resources == null)
                {
                    return;
                }
                //redraw this tree with new resources.
                BuildTree();
            }
        }

        private string _Keyword = string.Empty;
        public string KeywordForSearch
        {
            get {return _Keyword;}
            set
            {
                // Null is stored as empty so the keyword can always be passed on when populating
                // subtrees.
                _Keyword = value ?? string.Empty;
                if (_Resources == null)
                {
                    return;
                }
                //redraw this tree with keyword.
                BuildTree();
            }
        }

        /// <summary>
        /// Changing the filter does not rebuild the tree by itself; it takes effect on the next
        /// Resources or keyword assignment.
        /// </summary>
        public RoleResourceContants.ResourceTypes Filter { get; set; } = RoleResourceContants.ResourceTypes.All;
        public RoleResourceTree()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a tree out of list of resources grouped by their URL path.
        /// </summary>
        private void BuildTree()
        {
            //clear if we have something in this tree
            Nodes.Clear();

            //put them into a tree structure and sort them in groups and sub groups by their path
            var tree = SecurableUrlTree.Create(_Resources);

            // The filter prunes top-level groups before any tree nodes are created, so filtered
            // groups never appear.
            ApplyFilter(tree);

            //build/fill in our tree view
            tree.TopNode.Nodes.ForEach(node =>
            {
                var treeNode = new ResourceTreeNode(node.Value.Text, ResourceNodeType.PathNode, node.Value.Description);
                Nodes.Add(treeNode);
                treeNode.PopulateSubTree(node.Value, _Keyword);
            });
        }

        private void ApplyFilter(SecurableUrlTree tree)
        {
            // All keeps every top-level group and skips the key lookup.
            if (Filter == RoleResourceContants.ResourceTypes.All) { return;}
            string filter = GetFilterText();
            var removalList = new List<string>();
            // Keys are copied to a list first because removing from the node collection while
            // enumerating it would fail.
            removalList.AddRange(tree.TopNode.Nodes.Keys.Where(x=>x != filter));
            removalList.ForEach(x=>tree.TopNode.Nodes.Remove(x));
        }

        private string GetFilterText()
        {
            string filter;
            switch (Filter)
            {
                case RoleResourceContants.ResourceTypes.DeployedResource:
                    filter = "REST://";
                    break;
                case RoleResourceContants.ResourceTypes.Commands:
                    filter = "Cmd://";
                    break;
                case RoleResourceContants.ResourceTypes.Connection:
                    filter = "Connection://";
                    break;
                default:
                    // Any type not listed, apart from All which returns earlier, is treated as a
                    // plain URL resource.
                    filter = "Url://";
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Color the first level node depending on if it is checked
        /// </summary>
        public void ColorTopNodes()
        {
            // Only first-level nodes are recoloured; checked ones turn black and unchecked ones
            // grey.
            Nodes.OfType<TreeNode>().ToList().ForEach(x => x.ForeColor = x.Checked ? Color.Black : Color.Gray);
        }
    }
}
