/*
 * Mirrors a UriTreeNode hierarchy as WinForms tree nodes and keeps a permit or prohibit colour on
 * each node. PopulateSubTree copies path children and their methods recursively, keeping only
 * branches whose names match a search string. AssignColor paints a node and its whole subtree,
 * then walks up the ancestors. Each ancestor recomputes its colour from its direct children, so a
 * parent turns green or red only when its children agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Transfer.Descriptions;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Common base class for node types in <see cref="ResourceTreeView"/>.
    /// Introduces HTTP method to a parent <see cref="UriTreeNode"/> where applicable.
    /// </summary>
    public class ResourceTreeNodeBase :TreeNode
    {
        /// <summary>
        /// Set once by the constructor; ResourceTreeView.BuildUri reads it to append method nodes
        /// as a "?METHOD=" query rather than a path segment.
        /// </summary>
        public readonly NodeType NodeType;

        public string Description { get; set; }

        public ResourceTreeNodeBase(NodeType nt)
        {
            NodeType = nt;
        }

        public ResourceTreeNodeBase(string text, NodeType nt,string desc) : base(text)
        {
            NodeType = nt;
            ToolTipText = desc;
        }
        public static readonly Color PermittedResourceColor = Color.Green;
        public static readonly Color ProhibitedResourceColor = Color.Red;
        public static readonly Color DefaultResourceColor = Color.Black;

        /// <summary>
        /// Holds the logical permission colour apart from ForeColor, because ForeColor can be
        /// overwritten for display (the view paints the selected node white) while the colour
        /// roll-up reads only this value.
        /// </summary>
        private Color _CurrentForeColor;
        public Color CurrentForeColor
        {
            get { return _CurrentForeColor; }
            set
            {
                _CurrentForeColor = value;
                ForeColor = value;
            }
        }

        /// <summary>
        /// Builds up a tree structure using the given <see cref="UriTreeNode"/>
        /// </summary>
        /// <param name="treeNode"><see cref="UriTreeNode"/> as top level node</param>
        /// <param name="searchText">Text that node names must contain to be shown</param>
        public bool PopulateSubTree(UriTreeNode treeNode, string searchText)
        {
            bool flag = true;
            bool change = false;
            if (treeNode == null)
                return false;
            this.Nodes.Clear();
            foreach (var pair in treeNode.Nodes)
            {
                bool b = false;
                // The description becomes the tooltip only when the child has no templates or none
                // of its templates carry methods; otherwise the tooltip is empty.
                bool  uriNodeVisible = pair.Value.Templates== null || pair.Value.Templates.All(x => x.Methods == null || x.Methods.Count() == 0);//if node has no method it is uri node
                ResourceTreeNodeBase subTN = new ResourceTreeNodeBase(pair.Value.Text,
                    NodeType.path, uriNodeVisible? pair.Value.Description : string.Empty);
                // Every new node starts red; the view applies role colours afterwards.
                subTN.CurrentForeColor = ResourceTreeNodeBase.ProhibitedResourceColor;
                // The child is filled before the match test, so b reports whether any descendant
                // survived the filter; an empty searchText matches every name.
                b |= subTN.PopulateSubTree(pair.Value, searchText);
                // A path node is kept if its own name matches the search or any descendant
                // matched; the name and searchText are both lower-cased before comparing.
                if (pair.Value.Text.ToLower().Contains(searchText.ToLower()) | b)
                {
                    b = true ;
                    this.Nodes.Add(subTN);
                }
                else
                    b = false;

                change |= b;
            }

            foreach (var temp in treeNode.Templates)
            {
                foreach (var method in temp.Methods)
                {
                    // Each method of each template becomes a leaf, with Item1 as its text and
                    // Item2 as its tooltip.
                    ResourceTreeNodeBase temp2 = new ResourceTreeNodeBase(method.Item1, NodeType.method, method.Item2);
                    temp2.CurrentForeColor = ProhibitedResourceColor;
                    if (method.Item1.ToLower().Contains(searchText.ToLower()))
                    {
                        this.Nodes.Add(temp2);
                        change |= flag;
                    }
                }
            }

            return change;
        }
        /// <summary>
        /// For checking children with no nodes(leaf nodes) recursively
        /// </summary>
        public List<ResourceTreeNodeBase> GetLeafNodes
            (List<ResourceTreeNodeBase> list = null)
        {

            // One list is passed through the recursion, so a call with no argument returns all
            // childless nodes in depth-first order, including this node when it has none.
            if (list == null)
                list = new List<ResourceTreeNodeBase>();

            if (this.Nodes.Count <= 0)
                list.Add(this);

            foreach (ResourceTreeNodeBase i in this.Nodes)
            {
                i.GetLeafNodes(list);
            }
            return list;

        }
        //called via resourceTree
        public void AssignColor(Color color)
        {
            // The subtree is painted first, so the parent's recomputation reads the new colour
            // before it passes the roll-up on towards the root.
            AssignColorTillBotom(color);
            (this.Parent as ResourceTreeNodeBase)?.AssignColorTillTop();
        }

        private void AssignColorTillTop()
        {
            bool p = false;
            bool pe = false;
            bool d = false;
            foreach (ResourceTreeNodeBase node in Nodes)
            {
                if (node.CurrentForeColor == ResourceTreeNodeBase.PermittedResourceColor)
                    pe = true;
                else if (node.CurrentForeColor == ResourceTreeNodeBase.ProhibitedResourceColor)
                    p = true;
                else if (node.CurrentForeColor == ResourceTreeNodeBase.DefaultResourceColor)
                    d = true;
            }

            if (p)
                CurrentForeColor = ResourceTreeNodeBase.ProhibitedResourceColor;
            if (pe)
                CurrentForeColor = ResourceTreeNodeBase.PermittedResourceColor;
            // p, pe and d flag a red, green and black child. Black overrides the earlier
            // assignments when any child is black or the red and green flags agree: green plus red
            // children give black, all green gives green, all red gives red, and no children gives
            // black.
            if (d || (p==pe))
                CurrentForeColor = Color.Black;

            (this.Parent as ResourceTreeNodeBase)?.AssignColorTillTop();

        }

        private void AssignColorTillBotom(Color color)
        {
            CurrentForeColor = color;
            foreach (ResourceTreeNodeBase node in Nodes)
            {
                node.CurrentForeColor = color;
                node.AssignColorTillBotom(color);
            }
        }
    }
}
