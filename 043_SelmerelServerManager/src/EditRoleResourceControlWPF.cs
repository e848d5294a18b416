/*
 * Edits which securable resources a role has, using a checkbox tree of all resources and a grid of
 * the role's resources. The constructor adds the grid columns, hooks events, builds both toolbars
 * and restores the last view filter from the user context; the filter is stored again when the IDE
 * form closes. Assigning _CurrentRole runs InitData, which on the UI thread rebuilds the tree from
 * the resource provider, reloads the role's resources, has the persister fill the grid and then
 * checks the tree nodes of the assigned resources. Checking or unchecking a node cascades to its
 * descendants, recomputes its ancestors, updates the grid through the persister and reapplies the
 * grid filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class EditRoleResourceControlWPF : BaseUserControlWPF
    {
        #region Variable/Constant Declarations

        /// <summary>
        /// Key in the user context under which the view filter is stored as its description text.
        /// </summary>
        private const string RoleResourceView = "RoleResourceView";
        /// <summary>
        /// The role's assigned resources, replaced by BuildResources on every InitData and used to
        /// check the matching tree nodes.
        /// </summary>
        public List<SecurableResource> _CurrentRoleResources;
        private EditRoleResourceGridPersister _Persister;
        public string KeywordSearchForGrid { get; set; } = string.Empty;
        public string PermissionFilter { get; set; } = "All";
        public string ResourceTypeFilter { get; set; } = RoleResourceContants.ResourceTypes.All.GetDescription();
        private Role _RoleInstance;
        /// <summary>
        /// True while CheckParentNodes sets a parent's state; if that change raises AfterCheck, the
        /// handler skips cascading and only updates the grid.
        /// </summary>
        private bool IsUpdating;

        #endregion
        #region Constructors

        public EditRoleResourceControlWPF()
        {
            InitializeComponent();
            // Columns and the persister are created before the toolbars; RestoreView runs last and
            // sets the tree filter.
            InitalizeObjects();
            AddEvents();
            BuildGridToolbar();
            BuildTreeToolbar();
            RestoreView();
        }

        #endregion
        #region Public Properties

        public RoleResourceContants.ResourceTypes ViewFilter { get => roleResourceTree.Filter; set => roleResourceTree.Filter = value; }
        private string _ViewDescription { set => labelViewName.Text = value; }

        /// <summary>
        /// Every assignment, even of the same role or null, rebuilds the tree and the grid; a null
        /// role yields an empty resource list.
        /// </summary>
        public Role _CurrentRole
        {
            get => _RoleInstance;
            set
            {
                _RoleInstance = value;
                InitData();
            }
        }
        public IReadOnlyList<ResourceTreeNode> AllNodes => roleResourceTree.Nodes;

        internal IList SelectedRows => currentDataGrid.SelectedItems;

        internal List<DataGridRow> DataGridRows => GetAllRows();

        internal ItemCollection GridRows => currentDataGrid.Items;
        #endregion 
        #region Control Methods
        /// <summary>
        /// One entry per grid item; ContainerFromIndex gives null for items whose row container has
        /// not been generated, so the list can hold nulls.
        /// </summary>
        private List<DataGridRow> GetAllRows()
        {
            List<DataGridRow> list = new List<DataGridRow>();

            for (int i = 0; i < currentDataGrid.Items.Count; i++)
            {
                DataGridRow row = (DataGridRow)currentDataGrid.ItemContainerGenerator.ContainerFromIndex(i);
                list.Add(row);
            }

            return list;
        }

        protected virtual void RestoreView()
        {
            string value = JaldaLinContext.UserContext.Retrieve(RoleResourceView);

            // The stored description is converted back to the enum; a missing or empty value falls
            // back to All.
            ViewFilter = string.IsNullOrEmpty(value) ? RoleResourceContants.ResourceTypes.All :
                    (RoleResourceContants.ResourceTypes)EnumProcessor
                        .GetValueForDescription(typeof(RoleResourceContants.ResourceTypes), value);

            AddFilterGuide();
        }

        protected void AddFilterGuide()
        {
            _ViewDescription = ViewFilter.GetDescription();
            pictureView.Source = IconManager.GetImage(TreeImageManager.GetResourceFilterImage(ViewFilter));
        }
        #region Control Initialization
        private void InitalizeObjects()
        {
            currentDataGrid.AddTextColumn("URL", "Url", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
            // Added but collapsed, so the column exists in the grid without being shown.
            currentDataGrid.AddTextColumn("URLComplete", "URLComplete", true, DataType.String, UpdateSourceTrigger.PropertyChanged).Visibility = System.Windows.Visibility.Collapsed;
            currentDataGrid.AddTextColumn("Description", "Description", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
            currentDataGrid.AddImageColumn(GetMethodColOptions());
            currentDataGrid.AddImageColumn(GetPermissionColOptions());
            currentDataGrid.RowHeaderWidth = 0;
            _CurrentRoleResources = new List<SecurableResource>();
            _Persister = new EditRoleResourceGridPersister(this);
            UiBuilder();
        }

        private AsterDataGridOptions GetMethodColOptions()
        {
            return new AsterDataGridOptions
            {
                Header = "Method",
                BindingPath = "Method",
                IsReadOnly = true,
                ImageWidth = 35
            };
        }
        private AsterDataGridOptions GetPermissionColOptions()
        {
            return new AsterDataGridOptions
            {
                Header = "Permission",
                BindingPath = "Permission",
                IsReadOnly = true,
                IsLastColumn = true,
                ImageWidth = 35
            };
        }

        private void UiBuilder()
        {
            currentDataGrid.CanUserAddRows = false;
            currentDataGrid.CanUserDeleteRows = false;
            currentDataGrid.CanUserResizeColumns = true;
            foreach (DataGridColumn col in currentDataGrid.Columns)
            {
                // Each column starts sized to its cell content and can still be resized by the
                // user.
                col.Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
            }
            currentDataGrid.SelectionMode = DataGridSelectionMode.Single;
        }

        public void CheckAlreadyAssignedResource()
        {
            // Iterates over a copy of the list rather than the list itself.
            _CurrentRoleResources.ToList().ForEach(CheckResource);
        }

        private void CheckResource(SecurableResource resource)
        {
            // Resources without a matching node in the current tree are skipped.
            var treeNode = RoleResourceHelper.FindByUri(roleResourceTree.Nodes, resource.Uri);
            if (treeNode != null)
            {
                HandleNodeCheck(treeNode, true);
                // The node itself is passed, so its own state is recomputed: a leaf has 0 children
                // and 0 matching, so it becomes checked; a parent was just checked below by
                // HandleNodeCheck, so all its children match. The walk then continues to the root.
                CheckParentNodes(treeNode, true);
            }
        }
        private void AddEvents()
        {
            roleResourceTree.AfterCheck += RoleResourceTree_AfterCheck;
            searchTextBoxKeyword.TextChanged += SearchTextBoxKeyword_StartTyping;
            searchTextBoxKeyword.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
            // Subscribes to an IDE-wide event so the current filter is stored as the default when
            // the form closes.
            IdeManager.Instance.FormClosing += Instance_FormClosing1;
        }

        private void Instance_FormClosing1(object sender, CancelEventArgs cancelEventArgs)
        {
            JaldaLinContext.UserContext.DepositDefault(RoleResourceView,
                ViewFilter.GetDescription());
        }
        #endregion
        private delegate void NoParamDelegate();
        public void InitData()
        {
            // Callers off the UI thread are marshalled onto it with a synchronous Invoke; the
            // original call then returns without rebuilding again.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new NoParamDelegate(InitData), new object[] { });
                return;
            }

            BuildTree();
            BuildGrid();
        }

        private void BuildGridToolbar()
        {
            ResourceGridToolbarBuilder resourceToolbar = new ResourceGridToolbarBuilder();
            resourceToolbar.BuildEditRoleResource(ToolbarForGrid, this);
            ToolbarForGrid.Visible = true;
        }

        protected virtual void BuildTreeToolbar()
        {
            ResourceTreeToolbarBuilder resourceToolbar = new ResourceTreeToolbarBuilder();
            resourceToolbar.BuildToolbar(TreeToolbar, this);
            TreeToolbar.Visible = true;
        }

        public virtual void BuildTree()
        {
            RoleResourceProvider provider = RoleResourceFactory.CreateInstance();
            roleResourceTree.SecurableResources = provider.GetAllResource();
            AddFilterGuide();
        }

        private void BuildGrid()
        {
            // The grid is emptied before the persister refills it from the freshly loaded
            // resources.
            currentDataGrid.Items.Clear();
            BuildResources();

            _Persister.FillGrid();
            CheckAlreadyAssignedResource();
        }

        private void RoleResourceTree_AfterCheck(object sender, RoutedEventArgs e)
        {
            // The checkbox that raised the event carries its tree node as DataContext; any other
            // source is ignored.
            var checkBox = e.OriginalSource as CheckBox;
            var treeNode = checkBox?.DataContext as ResourceTreeNode;

            if (treeNode == null)
                return;

            if (!IsUpdating)
            {
                HandleNodeCheck(treeNode, treeNode.IsChecked);
                // Here the parent is passed, so the clicked node keeps the state the user gave it.
                CheckParentNodes(treeNode.ParentNode as ResourceTreeNode, treeNode.IsChecked);
            }

            _Persister.UpdateResourceGrid(treeNode, treeNode.IsChecked);
            // Reapplied so that rows the persister just added or removed respect the current
            // search and filters.
            ApplyExistingFilter();
        }

        public void ApplyExistingFilter()
        {
            EditRoleResourceGridFilter filter = new EditRoleResourceGridFilter(this);
            filter.ApplyFilter();
        }

        private void HandleNodeCheck(ResourceTreeNode actionNode, bool action)
        {
            // Children already in the target state are skipped along with their subtrees; each
            // changed child also recomputes its ancestor chain.
            actionNode.Nodes.OfType<ResourceTreeNode>().ForEach(currentNode =>
            {
                if (ResourceTreeNodeExtentionMethods.IsChecked(currentNode) == action)
                    return;

                currentNode.SetChecked(action);
                HandleNodeCheck(currentNode, action);
                CheckParentNodes(currentNode.ParentNode as ResourceTreeNode, action);
            });
        }

        private void CheckParentNodes(ResourceTreeNode parent, bool action)
        {
            if (parent != null)
            {
                IsUpdating = true;
                // A parent becomes checked only when checking and all its children are checked:
                // with 3 children of which 2 are checked, checking the third gives 3 == 3, so it
                // is checked. Unchecking always gives false, so every ancestor is unchecked.
                parent.SetChecked(parent.Nodes.Count == GetChildCheckedCount(parent, action) && action);
                IsUpdating = false;

                // Recurses until a node has no ResourceTreeNode parent.
                CheckParentNodes(parent.ParentNode as ResourceTreeNode, action);
            }
        }

        private int GetChildCheckedCount(ResourceTreeNode actionNode, bool action)
        {
            // Counts children whose state equals action, which means unchecked children when
            // action is false.
            return actionNode.Nodes.OfType<ResourceTreeNode>().Count(x => ResourceTreeNodeExtentionMethods.IsChecked(x) == action);
        }

        private void CheckChildNodes(IReadOnlyList<ResourceTreeNode> nodes, bool action)
        {
            if (nodes == null)
                return;

            nodes.OfType<ResourceTreeNode>().ForEach(x => HandleNodeCheck(x, action));
        }

        private void SearchTextBoxKeyword_StartTyping(object sender, EventArgs e)
        {
            // Shows an indeterminate progress bar while typing, until the delayed text event hides
            // it.
            searchProgressBar.Value = 20;
            searchProgressBar.IsIndeterminate = true;
            searchProgressBar.Visibility = Visibility.Visible;
        }
        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, EventArgs e)
        {
            roleResourceTree.KeywordForSearch = searchTextBoxKeyword.Text;
            // Assigned resources are checked again once the tree has applied the new keyword.
            CheckAlreadyAssignedResource();
            searchProgressBar.IsIndeterminate = false;
            searchProgressBar.Visibility = Visibility.Collapsed;
        }

        private void BuildResources()
        {
            // A null role or a null resource collection both give an empty list.
            _CurrentRoleResources = _RoleInstance?.GetResources()?.ToList() ?? new List<SecurableResource>();
        }
        
        public void RefreshTreeToolbar()
        {
            IdeManager.Instance.ResetImage(TreeToolbar.CommandLinks);
        }

        public void RefreshTree()
        {
            InitData();
        }

        internal void ExpandCollapse(bool expand)
        {
            if (expand)
                roleResourceTree.ExpandAll();
            else
                roleResourceTree.CollapseAll();
        }

        /// <summary>
        /// Returns the index at which the empty row was added.
        /// </summary>
        internal int AddNewRow()
        {
            var row = new ResourceGridRow();
            return currentDataGrid.Items.Add(row);
        }
        #endregion
    }

}
