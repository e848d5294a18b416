/*
 * Shows a list of securable resources as a tree of checkable nodes and rebuilds that tree whenever
 * the resource list or the search keyword is set. A rebuild clears the items and groups the
 * resources into a SecurableUrlTree. It then drops every top-level branch other than the one
 * chosen by Filter and expands each remaining branch into a ResourceTreeNode limited by the
 * keyword. Each such node is mirrored into checkbox nodes that keep the source node in Tag.
 * Checkbox clicks anywhere in the tree surface through AfterCheck, and renaming is always
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager;
using System.Windows;
using SecurableResource = Selmerel.Core.SecurableResource;


namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for RoleResourceTreeWPF.xaml
    /// </summary>
    public partial class RoleResourceTreeWPF : BaseUserControlWPF
    {
        #region Variables
        List<SecurableResource> _Resources;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _Keyword = string.Empty;
        #endregion

        /// <summary>
        /// Setting Filter does not rebuild the tree; it applies on the next change to
        /// SecurableResources or KeywordForSearch.
        /// </summary>
        public RoleResourceContants.ResourceTypes Filter { get; set; } = RoleResourceContants.ResourceTypes.All;
        #region C'tor
        public RoleResourceTreeWPF()
        {
            InitializeComponent();
            // The handler is registered on the tree itself, so clicks from every checkbox inside
            // it, including ones added later, reach this one handler.
            RoleResourcesTree.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler(CheckBox_Click));
            RoleResourcesTree.BeforeRenameEdit += RoleResourcesTree_BeforeRenameEdit;
        }

        private void RoleResourcesTree_BeforeRenameEdit(object sender, RenameNodeEventArgs e)
        {
            e.CancelEdit = true;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Builds a new list of the top-level ResourceTreeNode items on every read.
        /// </summary>
        public IReadOnlyList<ResourceTreeNode> Nodes => RoleResourcesTree.TreeItems.OfType<ResourceTreeNode>().ToList();

        public List<Core.SecurableResource> SecurableResources
        {
            get { return _Resources; }
            set
            {
                _Resources = value;
                // A null list is stored but leaves the current tree as it is.
                if (_Resources == null)
                    return;

                BuildTree();
            }

        }

        public void ExpandAll()
        {
            RoleResourcesTree.ExpandAll();
        }

        public void Clear()
        {
            RoleResourcesTree.Items.Clear();
        }

        public string KeywordForSearch
        {
            get { return _Keyword; }
            set
            {
                // Null becomes empty, and the tree is rebuilt only once resources have been set.
                _Keyword = value ?? string.Empty;

                if (_Resources == null)
                {
                    return;
                }

                BuildTree();
            }
        }
        #endregion

        #region Public Methods

        protected void BuildTree()
        {
            RoleResourcesTree.TreeItems.Clear();

            //build tree
            SecurableUrlTree securableUrls = SecurableUrlTree.Create(_Resources);
            // Filtering happens on the URL tree before any UI node is made, so removed branches
            // never reach the control.
            ApplyFilter(securableUrls);
            securableUrls.TopNode.Nodes.ForEach(node =>
            {
                ResourceTreeNode resourceTreeNode = new ResourceTreeNode(node.Value.Text, ResourceNodeType.PathNode, node.Value.Description, RoleResourcesTree);

                resourceTreeNode.PopulateSubTree(node.Value, _Keyword);
                // Passing null makes the mirrored node a top-level tree item.
                AddCheckBoxResourceNode(resourceTreeNode, null);
            });
        }

        private void AddCheckBoxResourceNode(ResourceTreeNode resourceTreeNode, ResourceTreeNode parentNode = null)
        {
            var checkNode = AddCheckboxNode(resourceTreeNode.HeaderText, false, resourceTreeNode, parentNode);
            foreach (var node in resourceTreeNode.Nodes)
            {
                AddCheckBoxResourceNode(node, checkNode);
            }
        }

        public ResourceTreeNode AddCheckboxNode(string text, bool isChecked, ResourceTreeNode tag = null, ResourceTreeNode parentNode = null)
        {
            // Tag keeps the source node, which the GetHeaderText and GetToolTipText extensions
            // fall back on when the copy lacks its own text.
            ResourceTreeNode resourceTreeNode = new ResourceTreeNode(RoleResourcesTree) { HeaderText = text, IsChecked = isChecked, IsCheckable = true, Tag = tag, NodeType = tag.NodeType };
            if (parentNode != null)
            {
                parentNode.Add(resourceTreeNode);
                resourceTreeNode.Expanded += ParentNode_Expanded;
            }
            else
            {
                RoleResourcesTree.TreeItems.Add(resourceTreeNode);
                resourceTreeNode.Expanded += ParentNode_Expanded;
            }
            return resourceTreeNode;
        }

        private void ParentNode_Expanded(Object sender, RoutedEventArgs e)
        {
        }

        public event EventHandler<RoutedEventArgs> AfterCheck;
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            AfterCheck?.Invoke(sender, e);
        }

        private void ApplyFilter(SecurableUrlTree tree)
        {
            if (Filter == RoleResourceContants.ResourceTypes.All)
                return;

            var filter = GetFilterText();
            var removedList = new List<string>();

            removedList.AddRange(tree.TopNode.Nodes.Keys.Where(x => x != filter));
            removedList.ForEach(x => { tree.TopNode.Nodes.Remove(x); });
        }

        private string GetFilterText()
        {
            return Filter switch
            {
                RoleResourceContants.ResourceTypes.DeployedResource => "REST://",
                RoleResourceContants.ResourceTypes.Commands => "Cmd://",
                RoleResourceContants.ResourceTypes.CatalogArtifacts => "Catalog://",
                _ => "Url://",
            };
        }
        internal void CollapseAll()
        {
            foreach (var node in Nodes)
            {
                node.CollapseAll();
            }
        }
    }
    #endregion
}
