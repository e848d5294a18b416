/*
 * Lists project items in a tree under a search box and progress bar, all inside BrowserPane's
 * expander. Typing marks the bar busy, and the delayed text change passes the keyword to the tree
 * and rebuilds it. Node add, remove and rename calls map project files to tree nodes through
 * SharedItemInfo.Create and rebuild the tree afterwards. The search box is enabled only while a
 * project is open. AddDataSource creates the tree, and AddTree builds it and places it in the
 * panel.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.Transfer;
using Selmerel.Versioning;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Page = System.Windows.Controls.Page;

namespace Selmerel.QueryEditor
{
    public partial class ProjectSourcePaneWPF : BaseUserControlWPF, IDataSourcePane
    {
        /// <summary>
        /// True only when a controller exists and its current project path is not blank.
        /// </summary>
        public bool IsProjectOpen => JaldaLinContext.ProjectController is not null
            && !string.IsNullOrWhiteSpace(JaldaLinContext.ProjectController.CurrentProjectPath);

        /// <summary>
        /// Reads ProjectController with no null check, so the node methods need a controller to be
        /// present.
        /// </summary>
        private static IProjectContext Context =>
            JaldaLinContext.ProjectController.GetProjectContext();

        public ProjectSourcePaneWPF()
        {
            InitializeComponent();
            InitializeControls();
            InitializeEvents();
        }

        private void InitializeControls()
        {
            TreePanel = new DockPanel();
            searchTextBox = new SearchTextBoxWPF() { };
            searchTextBox.IncreaseHeight= true;
            searchTextBox.IsImageOnLeft= false;
            searchTextBox.BorderThick = 1;
            searchProgressBar = new ProgressBar() { };

            TreePanel.Children.Add(searchTextBox);
            TreePanel.Children.Add(searchProgressBar);
            // With LastChildFill, the tree added last by AttachTreeToPanel takes the space below
            // the two controls docked at the top.
            TreePanel.LastChildFill = true;
            DockPanel.SetDock(searchTextBox, Dock.Top);
            DockPanel.SetDock(searchProgressBar, Dock.Top);
        }

        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, System.EventArgs e)
        {
            // The keyword goes to the tree before BuildTree so the rebuild uses it; the bar stops
            // only after the rebuild.
            Tree.KeywordForSearch = searchTextBox.Text;
            Tree.BuildTree();
            searchProgressBar.IsIndeterminate = false;
        }

        private void SearchTextBoxKeyword_StartTyping(object sender, System.EventArgs e)
        {
            // The busy indicator runs from the first keystroke until DelayedTextChanged finishes
            // the rebuild.
            searchProgressBar.IsIndeterminate = true;
        }

        public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnTileSelected
        {
            add => BrowserPane.RaiseEventOnTileSelected += value;
            remove => BrowserPane.RaiseEventOnTileSelected -= value;
        }

        public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnCollapseTile
        {
            add => BrowserPane.RaiseEventOnCollapseTile += value;
            remove => BrowserPane.RaiseEventOnCollapseTile -= value;
        }

        public bool IsExpanded
        {
            get
            {
                return BrowserPane.IsExpanded;
            }
            set
            {
                BrowserPane.IsExpanded = value;
            }
        }

        public string Text
        {
            get { return BrowserPane.Text; }
            set
            {
                BrowserPane.Text = value;
            }
        }

        public string ScriptLabel
        {
            get { return BrowserPane.ScriptLabel; }
            set
            {
                BrowserPane.ScriptLabel = value;
            }
        }

        public DataSourceTreeBaseWPF Tree { get; set; }

        private void InitializeEvents()
        {
            BrowserPane.Click += BrowserPane.ToolboxTile_Click;
            searchTextBox.StartTyping += SearchTextBoxKeyword_StartTyping;
            searchTextBox.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
        }

        internal DockPanel TreePanel { get; set; }

        internal SearchTextBoxWPF searchTextBox { get; set; }

        internal ProgressBar searchProgressBar { get; set; }

        private void AttachTreeToPanel()
        {
            // When Tree is not yet in the panel, the first other TreeViewWPF child is removed and
            // Tree added, so a tree from an earlier AddDataSource is swapped out rather than
            // stacked.
            if (!TreePanel.Children.Contains(Tree))
            {
                foreach (var control in TreePanel.Children)
                    if (control is TreeViewWPF existingTree)
                    {
                        TreePanel.Children.Remove(existingTree);
                        // Stops right after removing, since the Children collection changed during
                        // the enumeration.
                        break;
                    }

                TreePanel.Children.Add(Tree);
            }

            // The whole panel, search controls included, becomes the expander content, not the
            // tree alone.
            BrowserPane.expander.Content = TreePanel;
        }
        public void AddTree()
        {
            Tree.BuildTree();
            AttachTreeToPanel();
        }

        public void RemoveTree()
        {
            BrowserPane.IsExpanded = false;
        }

        public void RefreshTree()
        {
            // Calls from another thread are re-run synchronously on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(RefreshTree);
                return;
            }

            Tree.BuildTree();
            EnableOrDisableSearchBar();
        }

        protected override void RefreshView()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(RefreshView);
                return;
            }

            Tree.BuildTree();
            EnableOrDisableSearchBar();
        }

        private void EnableOrDisableSearchBar()
        {
            // Ties the search box to project state on every rebuild.
            if (IsProjectOpen)
            {
                searchTextBox.IsEnabled = true;
            }
            else
            {
                searchTextBox.IsEnabled= false;
            }
        }

        public void ResetSearchBarText()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(ResetSearchBarText);
                return;
            }
            searchTextBox.Text = string.Empty;
            // Clears any keyword and sets the inactive text shown while the box is empty.
            searchTextBox.InactiveText = "Search...";
        }

        public void AddDataSource()
        {
            // Creates and builds the tree only; it is not placed in the panel until AddTree runs.
            Tree = new DataSourceTreeBaseWPF();
            RefreshView();
        }

        public void AddNode(ProjectItemFile item)
        {
            // Create can return null; then the tree is left as is but still rebuilt.
            var node = SharedItemInfo.Create(item, Context);
            if (node != null)
            {
                Tree.AddNode(node);
            }
            RefreshView();
        }

        /// <summary>
        /// Rebuilds once after the whole list instead of once per item.
        /// </summary>
        public void AddNodes(List<ProjectItemFile> items)
        {
            foreach (var item in items)
            {
                var node = SharedItemInfo.Create(item, Context);
                if (node != null)
                {
                    Tree.AddNode(node);
                }
            }
            RefreshView();
        }

        public void RemoveNode(ProjectItemFile item)
        {
            var node = SharedItemInfo.Create(item, Context);
            if (node != null)
            {
                Tree.RemoveNode(node);
            }
            RefreshView();
        }

        public void RemoveNodes(List<ProjectItemFile> items)
        {
            foreach (var item in items)
            {
                var node = SharedItemInfo.Create(item, Context);
                if (node != null)
                {
                    Tree.RemoveNode(node);
                }
            }
            RefreshView();
        }

        public void RenameNode(ProjectItemFile item, string oldName)
        {
            var node = SharedItemInfo.Create(item, Context);
            // oldName is converted by SharedItemsManager.GetKey before being passed to RenameNode;
            // the rebuild happens only when a node was created.
            var nodeString = SharedItemsManager.GetKey(oldName);
            if (node != null)
            {
                Tree.RenameNode(node, nodeString);
                RefreshView();
            }
        }

        /// <summary>
        /// Updates one node by its ItemName without a full rebuild.
        /// </summary>
        public void RefreshSelectedNode(ProjectItemFile item)
        {
            var node = SharedItemInfo.Create(item, Context);
            if (node != null)
            {
                Tree.UpdateNode(node.ItemName);
            }
        }

        public SharedActionNode GetSelectedNode()
        {
            // Returns null when nothing is selected or the selection is not a SharedActionNode.
            return Tree.SelectedNode as SharedActionNode;
        }

        /// <summary>
        /// Walks every item in TreeItems, collapsing those whose name differs and selecting and
        /// expanding matches; with several matches the last stays selected, and with none all are
        /// collapsed and the selection is left as it was.
        /// </summary>
        public void SetActiveNode(string nodeName)
        {
            foreach (var item in Tree.TreeItems)
            {
                if (!item.Name.Equals(nodeName))
                {
                    item.Collapse();
                    continue;
                }

                Tree.SelectedNode = item;
                Tree.SelectedNode.Expand();
            }
        }
    }
}
