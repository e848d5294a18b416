/*
 * Dockable browser that shows each loaded REST API set in its own navigation pane, with an
 * ApiBrowserTree, and keeps the tree and the underlying RestApiSet changing together. Setting
 * ApiFilePathToLoad starts a load: a path already recorded in _ApiFilePathAndTitle only selects
 * its pane, otherwise ApiPersistor reads the file later on the UI thread and a new pane is added.
 * Commands reach the selected pane through GetSelectedPaneApiSet and GetSelectedNode, which assume
 * a pane is selected and that its panel's first child is the tree. As a project observer it
 * reloads a capi file's pane when the item is moved or renamed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Rest;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class ApiBrowserControl : BaseDockableControlWithBanner, ICleanable, IProjectObserver
    {
        /// <summary>
        /// Backing value of ApiFilePathToLoad. RestoreApiTree reads it and then resets it to empty.
        /// </summary>
        private string _apiFilePathToLoad;
        /// <summary>
        /// Maps each file path loaded by RestoreApiTree to its API set title. A path found here is
        /// already shown, so loading it again only selects its pane.
        /// </summary>
        private Dictionary<string, string> _ApiFilePathAndTitle;

        protected Project Project => Project.Current;

        public ApiBrowserControl()
        {
            InitializeComponent();
            // The designer sets the interval to 1000 ms, so toolbar command states are refreshed
            // about once a second until Clean detaches this handler.
            Timer.Tick += Timer_Tick;
            SetupToolbar();
            _ApiFilePathAndTitle = new Dictionary<string, string>();
            Timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(Toolbar.CommandLinks);
        }

        public void Clean()
        {
            Timer.Tick -= Timer_Tick;
        }

        public string ApiFilePathToLoad
        {
            get => _apiFilePathToLoad;
            // A non-empty path starts a load. Null or empty only stores the value, which is how
            // RestoreApiTree resets it without starting another load.
            set
            {
                _apiFilePathToLoad = value;

                if (!String.IsNullOrEmpty(value))
                {
                    LoadApiSet();
                }
            }
        }

        public SelmerelToolbar Toolbar { get; private set; }

        /// <summary>
        /// The builder fills the toolbar with this control's commands. The toolbar is then bound to
        /// the IDE bar manager and added to its toolbar list.
        /// </summary>
        private void SetupToolbar()
        {
            var ideManager = IdeManager.Instance;
            var toolbarBuilder = new ApiBrowserMenuBuilder();

            toolbarBuilder.BuildApiBrowserToolBar(Toolbar, this);

            Toolbar.BarManager = ideManager.BarManager;
            ideManager.ToolBars.Add(Toolbar);
        }

        private void LoadApiSet()
        {
            string restApiTitle;

            // A recorded path means its pane already exists, so that pane is brought forward
            // instead of the file being read again.
            if (_ApiFilePathAndTitle.TryGetValue(ApiFilePathToLoad, out restApiTitle))
            {
                SelectApiSetPanel(ApiFilePathToLoad);
                return;
            }

            RestoreApiTreeAsync();
        }

        public bool IsCapiFile(string path)
        {
            // The comparison ignores letter case, so an extension that differs only in case still
            // counts as a capi file.
            return string.Compare(FilePath.GetExtension(path), FileTypes.capi.GetExtention(), true) == 0;
        }

        public bool IsRemoveTreeCommandApplicable => navigationBar1.SelectedPane != null;

        public void GenerateAllTestCases(string configPath)
        {
            // A new generator is created for each path and given all of that path's operations.
            // Every call receives the same configPath.
            var apiSet = GetSelectedPaneApiSet();

            foreach (RestPath apiSetPath in apiSet.Paths)
                new TestCaseDocumentGenerator(apiSet)
                .Generate(apiSetPath.Operations, configPath);
        }

        public void GenerateSelectedTestCase(string configPath)
        {
            // The selected node must be an operation node. Its parent's text is matched against
            // UrlTemplate, and its own text against the operation's Summary.
            var selectedNode = GetSelectedNode();
            var apiSet = GetSelectedPaneApiSet();
            var restPath = FindPathInApiSet(apiSet, selectedNode.Parent.Text);
            var selectedOperation = FindOperationInPath(restPath, selectedNode.Text);
            Generate(selectedOperation, apiSet, configPath);
        }

        private void Generate(RestOperation operation, RestApiSet apiSet, string configPath)
        {
            new TestCaseDocumentGenerator(apiSet)
                .Generate(operation, configPath);
        }

        public void RemoveCurrentApiTree()
        {
            if (navigationBar1.SelectedPane != null)
            {
                var filePath = GetSelectedPaneApiSet().Fullpath;
                RemoveApiTree(filePath);
            }
        }

        public bool RemoveApiTree(string filePath)
        {
            // Panes are looked up by file path, which CreateNewPanel passes as each pane's first
            // constructor argument. An unknown path returns false and changes nothing.
            var existingPane = this.navigationBar1.Panes[filePath];
            if (existingPane == null)
            {
                return false;
            }
            var keyValuePair =
                _ApiFilePathAndTitle.FirstOrDefault(x => x.Key == filePath);
            // When nothing matches, FirstOrDefault returns a default pair whose Key is null; the
            // empty check stops that pair from being removed.
            if(!string.IsNullOrEmpty(keyValuePair.Key) && keyValuePair.Key == filePath)
                _ApiFilePathAndTitle.Remove(keyValuePair.Key);
            this.navigationBar1.Panes.Remove(existingPane);
            return true;
        }

        private bool RemoveApiTree(ProjectItem item, ProjectItemFolder container)
        {
            // Rebuilds the item's full path inside the given folder. For Moved, this is the folder
            // the item left.
            string filePath = FilePath.Combine(Project.GetPath(container), item.Name);
            return RemoveApiTree(filePath);
        }

        public void RemoveAllApis()
        {
            _ApiFilePathAndTitle.Clear();
            this.navigationBar1.Panes.Clear();
        }

        public RestApiSet GetSelectedPaneApiSet()
        {
            // The pane's first control is the ApiBrowserNavigationPanel added in CreateNewPanel,
            // and that panel's first child is cast to the tree. This needs a selected pane.
            return ((navigationBar1.SelectedPane.Controls[0].Controls[0]) as ApiBrowserTree).ApiSet;
        }

        public void UpdateOperationNode(TreeNode treeNode, RestApiSet apiSet)
        {
            // The node's Tag holds the edited operation. It replaces the operation whose path
            // UrlTemplate equals the parent node's text and whose Name equals this node's text.
            // Only the first match is replaced, and with no match nothing changes.
            var restOperation = treeNode.Tag as RestOperation;

            foreach (RestPath restPath in apiSet.Paths)
            {
                if (restPath.UrlTemplate != treeNode.Parent.Text)
                    continue;

                foreach (RestOperation operation in restPath.Operations)
                {
                    if (operation.Name != treeNode.Text)
                        continue;

                    apiSet.Paths[apiSet.Paths.IndexOf(restPath)].Operations[restPath.Operations.IndexOf(operation)] = restOperation;
                    return;
                }
            }
        }

        public TreeNode GetSelectedNode()
        {
            return (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).SelectedNode;
        }

        public void RemoveOperationNode()
        {
            var selectedNode = GetSelectedNode();
            var apiSet = GetSelectedPaneApiSet();

            // When the operation is its path's only child, the whole path node and its RestPath
            // are removed instead of leaving an empty path behind.
            if (selectedNode.Parent.Nodes.Count == 1)
            {
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(selectedNode.Parent);

                var restPathInApiSet = FindPathInApiSet(apiSet, selectedNode.Parent.Text);
                if (restPathInApiSet == null) return;

                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths.Remove(restPathInApiSet);
                return;
            }

            // Here operations are matched by Summary against the node text.
            var restPath = FindPathInApiSet(apiSet, selectedNode.Parent.Text);
            var restOpInApiSet = FindOperationInPath(restPath, selectedNode.Text);
            if (restOpInApiSet == null)
            {
                return;
            }
            (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(selectedNode);
            (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths
                [apiSet.Paths.IndexOf(restPath)].Operations.Remove(restOpInApiSet);
        }

        /// <summary>
        /// Returns the first path whose UrlTemplate equals the text exactly. It returns null for a
        /// null set or when nothing matches.
        /// </summary>
        private RestPath FindPathInApiSet(RestApiSet apiSet, string template)
        {
            if (apiSet == null)
                return null;

            foreach (RestPath restPath in apiSet.Paths)
            {
                if (restPath.UrlTemplate == template)
                    return restPath;
            }

            return null;
        }

        /// <summary>
        /// Returns the first operation whose Summary equals the text exactly. It returns null for a
        /// null path or when nothing matches.
        /// </summary>
        private RestOperation FindOperationInPath(RestPath restPath, string template)
        {
            if (restPath == null)
                return null;

            foreach (RestOperation restOp in restPath.Operations)
            {
                if (restOp.Summary == template)
                    return restOp;
            }

            return null;
        }

        public void RemovePathNode()
        {
            var selectedNode = GetSelectedNode();
            var apiSet = GetSelectedPaneApiSet();

            (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(selectedNode);
            // The tree's ApiSet is the same object that GetSelectedPaneApiSet returned, so
            // removing from it updates apiSet. Returning right after the Remove keeps the loop
            // from advancing over the changed collection.
            foreach (RestPath restPath in apiSet.Paths)
            {
                if (restPath.UrlTemplate != selectedNode.Text)
                    continue;

                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths.Remove(restPath);
                return;
            }
        }

        private void RestoreApiTreeAsync()
        {
            // The path is captured now and put back inside the delegate, so the load uses the
            // value that was in effect when it was scheduled.
            var pathToLoad = ApiFilePathToLoad;
            // The task only passes the work back through Invoke, so the file is read and the pane
            // built later, on the UI thread.
            Task.Factory.StartNew(() =>
                this.Invoke((MethodInvoker)delegate {
                    _apiFilePathToLoad = pathToLoad;
                    RestoreApiTree();
                })
            );
        }

        private void RestoreApiTree()
        {
            // A null result adds and records nothing. Either way the path is then reset to empty,
            // which does not start another load.
            var restApiSet = ApiPersistor.Load(ApiFilePathToLoad);
            if (restApiSet != null)
            {
                AddRestApiSet(restApiSet);
                _ApiFilePathAndTitle.Add(ApiFilePathToLoad, restApiSet.Title);
            }
            ApiFilePathToLoad = string.Empty;
        }

        public ApiBrowserTree SelectedControlTree =>
            (ApiBrowserTree)navigationBar1.SelectedPane?.Controls[0].Controls[0];

        public void AddRestApiSet(RestApiSet restApiSet)
        {
            try
            {
                // Loading a file that already has a pane replaces that pane instead of adding a
                // second one.
                var pane = GetExistingPane(restApiSet.Fullpath);
                if (pane != null)
                {
                    this.navigationBar1.Panes.Remove(pane);
                }
                CreateNewPanel(restApiSet.Title, restApiSet);

                SelectedControlTree?.RefreshView();

                // Refreshes toolbar command states at once instead of waiting for the next timer
                // tick.
                Timer_Tick(null, null);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void SelectApiSetPanel(string apiSetFullPath)
        {
            var existingPane = GetExistingPane(apiSetFullPath);
            if (existingPane != null)
            {
                this.navigationBar1.SelectedPane = existingPane;
            }

            // This runs even when no pane matched, refreshing whichever pane is currently
            // selected, if any.
            SelectedControlTree?.RefreshView();
        }

        private void CreateNewPanel(string restApiSetName, RestApiSet restApiSet)
        {
            var navigationPane = new NavigationPane(restApiSet.Fullpath, restApiSetName, -1);
            var apiBrowserNavigationPanel = new ApiBrowserNavigationPanel();

            navigationPane.LargeImage = IconManager.GetImage(Localizable.Images.ApiSet);
            navigationPane.SmallImage = IconManager.GetImage(Localizable.Images.ApiSet);

            apiBrowserNavigationPanel.AddApiSource(restApiSetName, restApiSet);
            apiBrowserNavigationPanel.Dock = DockStyle.Fill;
            navigationPane.Controls.Add(apiBrowserNavigationPanel);

            // The new pane is selected so the newly loaded set is shown at once.
            var count = this.navigationBar1.Panes.Add(navigationPane);
            this.navigationBar1.SelectedIndex = count;
            this.navigationBar1.SelectedPane = navigationPane;
        }

        private NavigationPane GetExistingPane(string restApiSetFullPath)
        {
            foreach (NavigationPane pane in this.navigationBar1.Panes)
            {
                try
                {
                    // Panes without the expected panel and tree are skipped. Any exception while
                    // inspecting a pane is swallowed and the scan continues.
                    if (pane.Controls[0].Controls.Count > 0 &&
                        pane.Controls[0].Controls[0] is ApiBrowserTree &&
                        ((ApiBrowserTree)pane.Controls[0].Controls[0]).ApiSet.Fullpath == restApiSetFullPath)
                    {
                        return pane;
                    }
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the pane registered under the item's old folder. If one existed and the item is
        /// a capi file, the file is reloaded from its new path. It returns true in every case.
        /// </summary>
        public bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            var removed = RemoveApiTree(item, previousContainer);
            var path = Project.GetPath(item);
            if (removed && IsCapiFile(path))
            {
                ApiFilePathToLoad = path;
            }
            return true;
        }

        /// <summary>
        /// These notifications accept the change without touching the browser, and Excluded reuses
        /// Deleted.
        /// </summary>
        public bool Modified(ProjectItem item)
        {
            return true;
        }

        public bool Opened(ProjectItemFile item)
        {
            return true;
        }

        public bool Closed(ProjectItemFile item)
        {
            return true;
        }

        public bool Saved(ProjectItemFile item)
        {
            return true;
        }

        /// <summary>
        /// The old path is rebuilt from the folder and the previous name. The file is reloaded only
        /// if a pane was removed and the new name still has the capi extension.
        /// </summary>
        public bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            var previousPath = FilePath.Combine(Project.GetPath(container), previousName);
            var removed = RemoveApiTree(previousPath);
            if (removed)
            {
                if (IsCapiFile(item?.Name))
                {
                    ApiFilePathToLoad = Project.GetPath(item);
                }
            }
            return true;
        }

        public bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            return true;
        }

        public bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            return true;
        }

        public bool Excluded(ProjectItem[] item, ProjectItemFolder container)
        {
            return Deleted(item, container);
        }

        public bool Unexcluded(ProjectItem[] item, ProjectItemFolder container)
        {
            return true;
        }

        public bool StatusChanged(ProjectItem[] items, ProjectItemFolder container)
        {
            return true;
        }

        public void ProjectChanged(Project newProject)
        {
        }

        public bool SuspendAutoSave { get; set; }

        public bool ProjectClosing()
        {
            return true;
        }

        public void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
        {
        }

        public void CheckDelete(ProjectItem[] items)
        {
        }

        public void CheckRename(ProjectItem item)
        {
        }
    }
}
