/*
 * A WinForms tree view that shows a project as one root ProjectNode and keeps folder icons and the
 * saved expand state in step with user actions. RefreshView saves the old root's expand state,
 * rebuilds the root from Project and restores that state. RefreshExistingTreeState rebuilds
 * without saving first. FilterTreeAsync rebuilds, then walks the nodes on a worker thread: it
 * expands and marks the ancestors of matching nodes through Invoke and collects unmatched nodes,
 * which are removed on the UI thread. IsSaveTreeState is shared by these paths and is switched off
 * around programmatic expansion so those expansions are not recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;

namespace Selmerel.TransferControls
{
    internal class ProjectTreeBase : TreeViewBase
    {
        public string FilterKeyword { get; set; }
        private object _Locker = new object();
        /// <summary>
        /// While false, the AfterExpand and AfterCollapse handlers still update folder icons but
        /// skip SaveTreeState.
        /// </summary>
        public bool IsSaveTreeState = true;

        private Dictionary<VcActionType, Icon> VcIcons = new Dictionary<VcActionType, Icon>();

        public ProjectTreeBase()
        {
            AfterExpand += ProjectTree_AfterExpand;
            AfterCollapse += ProjectTree_AfterCollapse;
            KeyDown += ProjectTree_KeyDown;

            // NodeSorter puts folders before files; FullPath values are joined with "/".
            TreeViewNodeSorter = new NodeSorter();
            PathSeparator = "/";
            DrawMode = TreeViewDrawMode.Normal;
        }

        /// <summary>
        /// Null when the tree is empty or its first root is not a ProjectNode.
        /// </summary>
        public ProjectNode ProjectNode => Nodes.Count > 0 ? Nodes[0] as ProjectNode : null;
        public virtual Project Project { get; set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (!DesignMode)
            {

                // Skipped in the designer, so ProjectIconManager.Instance is only read at run
                // time.
                ImageList = ProjectIconManager.Instance.ImageList;
                StateImageList = ProjectIconManager.Instance.StateImageList;
            }
        }

        private void ProjectTree_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are handled only when the selection is a ProjectBaseNode; Enter and Delete go
            // to virtual hooks that do nothing in this class.
            if (!(SelectedNode is ProjectBaseNode))
                return;

            var node = (ProjectBaseNode)SelectedNode;

            switch (e.KeyCode)
            {
                case Keys.Enter:

                    EnterKeyPressed();
                    break;
                case Keys.F2:
                    BeginEdit();
                    break;
                case Keys.Space:
                    SelectedNode.Toggle();
                    break;
                case Keys.Delete:
                    DeleteItem(node);
                    break;
            }
        }

        protected virtual void EnterKeyPressed()
        {

        }

        protected virtual void DeleteItem(ProjectBaseNode node)
        {

        }

        private void ProjectTree_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // The icon is updated before the flag check, so folders change image even while state
            // saving is off.
            SetFolderImage(e.Node);

            if (!IsSaveTreeState) return;

            SaveTreeState(e.Node, false);
        }

        private void ProjectTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            SetFolderImage(e.Node);

            if (!IsSaveTreeState) return;

            SaveTreeState(e.Node, false);
        }

        private void SetFolderImage(TreeNode node)
        {
            if (!(node is FolderNode)) return;

            // UpdateState(false) refreshes only this node: it sets the VC state image and
            // re-applies ImageKeyName, which for a FolderNode depends on IsExpanded, adding
            // "_Missing" when the item is missing on disk.
            node.ImageKey = node.SelectedImageKey = ProjectIconManager.Instance.GetFolderImageKey(node.IsExpanded);

            ((ProjectBaseNode)node).UpdateState(false);
        }

        public virtual void RefreshView()
        {
            // The order matters: the old root's state must be saved before Nodes.Clear discards
            // it, and LoadTreeState runs after RefreshView has put the new root at Nodes[0].
            ClearTreeState();
            SaveTreeState(ProjectNode, true);

            Nodes.Clear();
            if (Project == null) return;

            ProjectNode root = new ProjectNode(Project);

            RefreshView(root);
            LoadTreeState(ProjectNode);
        }

        public void RefreshExistingTreeState()
        {
            // The rebuild neither clears nor saves state, and the flag stays off while
            // LoadTreeState expands nodes, so those expansions are not written back.
            IsSaveTreeState = false;
            Nodes.Clear();
            if (Project == null) return;

            ProjectNode root = new ProjectNode(Project);

            RefreshView(root);
            LoadTreeState(ProjectNode);
            IsSaveTreeState = true;
        }

        private delegate void RemoveNodesDelegate(TreeNode[] nodesToBeRemoved);

        public async Task FilterTreeAsync(string keyword)
        {
            if (Project == null) return;

            RefreshExistingTreeState();

            var node = await FindNodeOnBaseTreeAsync(keyword).ConfigureAwait(false);
            // After ConfigureAwait(false) this may run off the UI thread, so removal is marshalled
            // with Invoke. The cast to object passes the array as one argument instead of
            // spreading it over the params array.
            Invoke(new RemoveNodesDelegate(RemoveNodes), node.ToArray() as object);
           
        }

        private async Task<TreeNode[]> FindNodeOnBaseTreeAsync(string keyword)
        {
            // Runs on a thread-pool thread; ExpandNode marshals each expansion back with Invoke.
            return await Task.Run(() => FindNodeOnBaseTree(keyword));
        }

        private TreeNode[] FindNodeOnBaseTree(string keyword)
        {
            var nodesToBeRemove = new List<TreeNode>();

            // Each top-level child is handled by CompareNode, which visits its descendants first.
            // The IsChildMatched flag set there decides whether AddToRemoveList keeps the child.
            foreach (TreeNode node in ProjectNode?.Nodes)
            {
                CompareNode(keyword, node, nodesToBeRemove);

                var eTxt = node.Text.ToLower();
                AddToRemoveList(keyword, node, nodesToBeRemove, eTxt);
            }

            return nodesToBeRemove.ToArray();
        }

        /// <summary>
        /// Post-order walk: children are compared before the node itself, so matches below have
        /// already marked it. Example with keyword "map": file "Mapping.flow" in folder "src"
        /// matches, so "src" and the root are expanded and marked; "src" lacks "map" but is kept
        /// because IsChildMatched is true.
        /// </summary>
        private void CompareNode(string keyword, TreeNode node, List<TreeNode> nodesToBeRemove)
        {
            var txt = node.Text.ToLower();

            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    CompareNode(keyword, childNode, nodesToBeRemove);
                }
            }

            var containsKeyword = txt.Contains(keyword.ToLower());
            if (containsKeyword)
            {
                // Climbs to the nearest ProjectBaseNode, since children filled from an ActionNode
                // can be other node types. The walk then marks every ancestor up to the root,
                // where Parent is null.
                while (!(node is ProjectBaseNode))
                {
                    node = node.Parent;
                }

                ProjectBaseNode parentNode = (ProjectBaseNode)node;

                while (parentNode != null)
                {
                    ExpandNode(parentNode);
                    parentNode.IsChildMatched = true;
                    parentNode = (ProjectBaseNode)parentNode.Parent;
                }
            }
            else
            {
                AddToRemoveList(keyword, node, nodesToBeRemove, txt);
            }
        }

        private void ExpandNode(TreeNode node)
        {
            // Turned off so the AfterExpand handler does not save state for expansions made by the
            // filter.
            IsSaveTreeState = false;

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(node.Expand));
            }
            else
            {
                node.Expand();
            }

            IsSaveTreeState = true;
        }

        private static void AddToRemoveList(string keyword, TreeNode node, List<TreeNode> nodesToBeRemove, string eTxt)
        {
            // Only unmatched ProjectBaseNodes are collected; other node types are never removed by
            // the filter.
            if (!eTxt.Contains(keyword.ToLower()))
            {
                if (node is ProjectBaseNode projectBaseNode && !projectBaseNode.IsChildMatched)
                {
                    nodesToBeRemove.Add(node);
                }
            }
        }

        private void RemoveNodes(TreeNode[] nodesToBeRemoved)
        {
            foreach (TreeNode node in nodesToBeRemoved)
            {
                // TreeNodeCollection.Remove detaches the node from its own parent, so nested nodes
                // are removed even though this is the root collection.
                Nodes.Remove(node);
            }
        }

        protected void RefreshView(FolderNode node)
        {
            // Repainting is suspended while the root is replaced. UpdateState(true) then sets
            // state images and image keys across the whole new tree.
            BeginUpdate();
            Nodes.Clear();
            Nodes.Add(node);
            node.UpdateState(true);
            EndUpdate();
        }

        class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                // ProjectNode counts as a folder. Two folders, two files or any other pair are
                // ordered by text without regard to case. Example: file "a.txt" against folder "Z"
                // returns 1, so the folder comes first.
                if (x is FolderNode && y is FileNode)
                {
                    return -1;
                }
                else if (x is FileNode && y is FolderNode)
                {
                    return 1;
                }
                return JaldaLinContext.CaseInsensitiveComparer.Compare(((TreeNode)x).Text, ((TreeNode)y).Text);
            }
        }

        private void AddImage(ImageList list, FileTypes fileType, string imageName)
        {
            list.Images.Add(fileType.ToString(), IconManager.GetImage(imageName));
        }

        private void AddImage(ImageList list, string imageKey, string imageName)
        {
            list.Images.Add(imageKey, IconManager.GetImage(imageName));
        }

        internal ProjectBaseNode GetNode(ProjectItem item)
        {
            // Returns null on an empty tree. Otherwise it searches the first root and its
            // descendants depth first and returns the first node whose Item equals the given item.
            if (Nodes.Count == 0) return null;

            return GetNode(Nodes[0] as ProjectBaseNode, item);
        }

        private ProjectBaseNode GetNode(ProjectBaseNode parent, ProjectItem item)
        {
            if (parent.Item == item) return parent;

            foreach (var node in parent.Nodes)
            {
                var pbNode = node as ProjectBaseNode;

                // Children that are not ProjectBaseNodes are skipped along with their whole
                // subtrees.
                if (pbNode != null)
                {
                    if (pbNode.Item == item) return pbNode;

                    ProjectBaseNode child = GetNode(pbNode, item);
                    if (child != null) return child;
                }
            }
            return null;
        }

        internal ProjectBaseNode GetNode(string name)
        {
            // Looks only at direct children of the first root, by item name, and requires at least
            // one root node.
            foreach (ProjectBaseNode node in Nodes[0].Nodes)
            {
                if (node.Item.Name == name) return node;
            }
            return null;
        }

        private void ProjectTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Custom drawing is used only for version-controlled projects; otherwise the control
            // draws the node itself.
            if (Project == null || !Project.IsVersionControlled)
            {
                e.DrawDefault = true;
            }
            else
            {
                Draw(e);
            }
        }

        private void Draw(DrawTreeNodeEventArgs e)
        {
            if (!(e.Node is ProjectBaseNode))
            {
                e.DrawDefault = true;
                return;
            }

            Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;

            ProjectItem item = (e.Node as ProjectBaseNode).Item;

            // The icon only decides whether the node is custom drawn: when it is null, default
            // drawing is used, and it is not painted here.
            var image = GetIcon(item);
            if (image == null)
            {
                e.DrawDefault = true;
                return;
            }

            e.Node.ToolTipText = item.TooltipText;

            Color foreColor = e.Node.ForeColor;
            if (foreColor == Color.Empty)
            {
                foreColor = e.Node.TreeView.ForeColor;
            }

            var rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            // The fill is 10 pixels wider than the text bounds, so the highlight or window
            // background reaches past the text.
            var fillRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width + 10, e.Bounds.Height);

            if (e.Node == e.Node.TreeView.SelectedNode)
            {
                foreColor = SystemColors.HighlightText;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, fillRect);

                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, rect, foreColor);
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, fillRect);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, rect, foreColor);
            }
        }

        private Image GetIcon(ProjectItem item)
        {
            // A node without an item yields no icon, which makes Draw fall back to default
            // drawing.
            if (item == null)
            {
                return null;
            }

            return ProjectIconManager.Instance.GetVcIcon(item.VcAction,
                item.MissingOnDisk);
        }
    }
}
