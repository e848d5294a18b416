/*
 * Shows REST API sets in a dockable panel, one navigation-bar pane per API file, each pane holding
 * an ApiBrowserTree that the search box filters and the toolbar commands act on. A load starts
 * when ApiFilePathToLoad is set: an already loaded path only reselects its pane, otherwise the
 * file is queued for loading on the UI thread and a new selected pane is built for it. Panes are
 * keyed by the API set's Fullpath, and _ApiFilePathAndTitle keeps the same paths, so the two must
 * be added to and removed from together. As a project observer it reacts only to moves and
 * renames, by dropping the pane under the old path and reloading the file from its new path.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Rest;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
    public partial class ApiBrowsersControl : BaseDockableControlWithBanner, ICleanable, IProjectObserver
    {
        /// <summary>
        /// Backing field that RestoreApiTreeAsync writes directly, so that restoring the captured
        /// path does not run the setter and start a second load.
        /// </summary>
        private string _apiFilePathToLoad;
        /// <summary>
        /// A null or empty value only stores the path; any other value starts LoadApiSet at once.
        /// RestoreApiTree sets it back to string.Empty once it is done, which does not trigger a
        /// load.
        /// </summary>
        public string ApiFilePathToLoad
        {
            get => _apiFilePathToLoad;
            set
            {
                _apiFilePathToLoad = value;

                if (!string.IsNullOrEmpty(value))
                {
                    LoadApiSet();
                }
            }
        }
        public SelmerelToolbar Toolbar { get; private set; }

        /// <summary>
        /// Maps each loaded API file path to its title. LoadApiSet looks paths up here to avoid
        /// loading a file twice. RemoveApiTree and RemoveAllApis keep it in step with the panes.
        /// </summary>
        private Dictionary<string, string> _ApiFilePathAndTitle;

        /// <summary>
        /// Read from Project.Current on every access, so it follows whichever project is current.
        /// </summary>
        protected Project Project => Project.Current;

        public ApiBrowsersControl()
        {
            InitializeComponent();
            // Replaces the designer's 500 with 1000, so DelayedTextChanged waits longer after the
            // last keystroke before the tree is filtered.
            searchTextBoxKeyword.MinimumWaitAfterLastKeystroke = 1000;
            searchTextBoxKeyword.StartTyping += SearchTextBoxKeyword_StartTyping;
            searchTextBoxKeyword.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
            navigationBar1.SelectionChanging += NavigationBar1_SelectionChanging;

            if (base.DesignMode)
                return;

            // The timer, the toolbar and the path dictionary are set up only when not in design
            // mode. The search and selection events above are hooked in every case.
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            SetupToolbar();
            _ApiFilePathAndTitle = new Dictionary<string, string>();
            // Started after Tick is hooked, so every tick re-evaluates which toolbar commands are
            // enabled.
            this.Timer.Start();
            searchTextBoxKeyword.searchImage.Size = new Size(23, 20);
        }

        /// <summary>
        /// Switching panes while a search is active clears the search text and refreshes, without a
        /// filter, whatever tree SelectedControlTree returns at that moment. With an empty search
        /// box nothing is done.
        /// </summary>
        private void NavigationBar1_SelectionChanging(object sender, QuaneniaSoftware.UIStudio.NavigationBar.NavigationPaneCancelEventArgs e)
        {
            if (string.IsNullOrEmpty(searchTextBoxKeyword.Text))
                return;
            else
            {
                ClearSearch();
                SelectedControlTree?.RefreshView();
            }
        }

        /// <summary>
        /// Starts the marquee on the first keystroke. SearchTextBoxKeyword_DelayedTextChanged stops
        /// it again once the delayed search runs.
        /// </summary>
        private void SearchTextBoxKeyword_StartTyping(object sender, EventArgs e)
        {
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 10;
        }

        public void ClearSearch()
        {
            searchTextBoxKeyword.Clear();
        }

        /// <summary>
        /// Non-empty text filters the selected tree, and empty text refreshes it unfiltered. With
        /// no pane selected no tree is touched, but the progress bar is still returned to a stopped
        /// state.
        /// </summary>
        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(searchTextBoxKeyword.Text) && SelectedControlTree != null)
            {
                SelectedControlTree.RefreshView(this.searchTextBoxKeyword.Text);
            }
            else if (SelectedControlTree != null)
                SelectedControlTree.RefreshView();
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.MarqueeAnimationSpeed = 0;
        }

        /// <summary>
        /// AddRestApiSet also calls this directly with null arguments, so it must not rely on
        /// sender or e.
        /// </summary>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.toolBar1.CommandLinks);
        }

        /// <summary>
        /// A new delegate for the same instance method compares equal to the one added in the
        /// constructor, so this removes that handler. The timer itself keeps running.
        /// </summary>
        public void Clean()
        {
            this.Timer.Tick -= new System.EventHandler(this.Timer_Tick);
        }

        /// <summary>
        /// Builds the toolbar commands against this control, binds them to the IDE's shared bar
        /// manager and registers the toolbar with the IDE's list of toolbars.
        /// </summary>
        private void SetupToolbar()
        {
            IdeManager ideManager = IdeManager.Instance;

            ApiBrowserMenuBuilder menuBuilder = new ApiBrowserMenuBuilder();

            menuBuilder.BuildApiBrowserToolBar(this.toolBar1, this);
            this.toolBar1.BarManager = ideManager.BarManager;

            ideManager.ToolBars.Add(toolBar1);
        }

        /// <summary>
        /// A path already in the dictionary only brings its pane to the front. Any other path is
        /// queued for loading.
        /// </summary>
        private void LoadApiSet()
        {
            if (_ApiFilePathAndTitle.TryGetValue(ApiFilePathToLoad, out string title))
            {
                SelectApiSetPanel(ApiFilePathToLoad);
                return;
            }

            RestoreApiTreeAsync();
        }
        /// <summary>
        /// string.Compare returns 0 for equal strings and default(int) is 0, so this is a
        /// case-insensitive test that the file has the REST API template extension.
        /// </summary>
        public bool IsCapiFile(string path) =>
            string.Compare(
                FilePath.GetExtension(path),
                FileTypes.RestApiTemplate.GetExtention(),
                ignoreCase: true) == default;
        public bool IsRemoveTreeCommandApplicable => navigationBar1.SelectedPane != null;
        /// <summary>
        /// Requires a selected pane. A new generator is created for each path and given all of that
        /// path's operations.
        /// </summary>
        public void GenerateAllTestCases(string configPath)
        {
            RestApiSet apiSet = GetSelectedPaneApiSet();

            foreach (RestPath path in apiSet.Paths)
            {
                var generator = new TestCaseDocumentGenerator(apiSet);
                generator.Generate(path.Operations, configPath);
            }
        }
        /// <summary>
        /// Requires a selected pane and node. The node's text and image key are used to find first
        /// the path and then the operation it stands for.
        /// </summary>
        public void GenerateSelectedTestCase(string configPath)
        {
            var node = GetSelectedNode();
            var apiSet = GetSelectedPaneApiSet();
            var path = FindPathInApiSet(apiSet, node.Text,  node.ImageKey);
            var operation = FindOperationInPath(path, node.Text,node.ImageKey);
            Generate(operation, apiSet, configPath);
        }
        private void Generate(RestOperation operation, RestApiSet apiSet, string configPath)
        {
            var generator = new TestCaseDocumentGenerator(apiSet);
            generator.Generate(operation, configPath);
        }
        /// <summary>
        /// Uses the API set's Fullpath, which is the same key CreateNewPanel gave the pane.
        /// </summary>
        public void RemoveCurrentApiTree()
        {
            if (navigationBar1.SelectedPane != null)
            {
                var filePath = GetSelectedPaneApiSet().Fullpath;
                RemoveApiTree(filePath);
            }
        }
        /// <summary>
        /// The Panes indexer looks the pane up by the key it was created with, the API file's full
        /// path. Returns false when no pane has that key, and true after the pane and any
        /// dictionary entry for it are removed.
        /// </summary>
        public bool RemoveApiTree(string filePath)
        {
            var panel = navigationBar1.Panes[filePath];

            if (panel == null)
                return false;

            // FirstOrDefault yields a default pair with a null key when no entry matches, which
            // the check below filters out.
            var selectedApiFileInfo = _ApiFilePathAndTitle.FirstOrDefault(x => x.Key == filePath);

            if (!string.IsNullOrEmpty(selectedApiFileInfo.Key) && selectedApiFileInfo.Key == filePath)
            {
                _ApiFilePathAndTitle.Remove(selectedApiFileInfo.Key);
            }

            navigationBar1.Panes.Remove(panel);

            return true;
        }
        /// <summary>
        /// Rebuilds the path the item had inside the given folder, so a pane can be found under a
        /// location the item has already left.
        /// </summary>
        private bool RemoveApiTree(ProjectItem item, ProjectItemFolder container)
        {
            string filePath = FilePath.Combine(Project.GetPath(container), item.Name);
            return RemoveApiTree(filePath);
        }
        public void RemoveAllApis()
        {
            _ApiFilePathAndTitle.Clear();
            navigationBar1.Panes.Clear();
        }

        /// <summary>
        /// Relies on the pane layout from CreateNewPanel: the pane's first child control holds the
        /// ApiBrowserTree as its own first child. Requires a selected pane.
        /// </summary>
        public RestApiSet GetSelectedPaneApiSet() => (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet;
        public TreeNode GetSelectedNode() => (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).SelectedNode;

        /// <summary>
        /// Removes the selected operation node in one of three ways. (1) The set has a single path
        /// with a single operation and the node is a top-level leaf: the node and that path are
        /// removed. (2) The node is its parent's only child: the parent node and the matching path
        /// are removed. (3) Otherwise the node is removed, together with either its whole path, if
        /// that path has a single operation, or just that operation.
        /// </summary>
        public void RemoveOperationNode()
        {
            var node = this.GetSelectedNode();
            var apiSet = GetSelectedPaneApiSet();

            if (UniqueNodeOpCount(apiSet) == 1 && node.Parent == null && node.Nodes.Count == 0)
            {
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(node);
                var path = FindPathInApiSet(apiSet, node.Text, node.ImageKey);
                if (path is null)
                    return;
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths.Remove(path);
                return;
            }
            if (node?.Parent?.Nodes.Count == 1)
            {
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(node.Parent);
                var path = FindPathInApiSet(apiSet, node.Text, node.ImageKey);
                if (path is null)
                    return;
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths.Remove(path);
                return;
            }
            // apiSet is the same object as the tree's ApiSet, since both are read from the tree.
            // IndexOf below therefore finds restPath in the very list being edited.
            var restPath = FindPathInApiSet(apiSet, node.Text, node.ImageKey);
            var restOp = FindOperationInPath(restPath, node.Text, node.ImageKey);
            if (restOp is null)
                return;
            (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).Nodes.Remove(node);
            if (restPath.Operations.Count == 1)
            {
                (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths.Remove(restPath);
                return;
            }
            (navigationBar1.SelectedPane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Paths[apiSet.Paths.IndexOf(restPath)].Operations.Remove(restOp);
        }
        /// <summary>
        /// Returns 0 when there are several paths, so the first case in RemoveOperationNode cannot
        /// match. Otherwise it returns the operation count of the only path, and it expects at
        /// least one path. Example: one path with 3 operations gives 3, and two paths give 0.
        /// </summary>
        private int UniqueNodeOpCount(RestApiSet apiSet)
        {
            if (apiSet.Paths.Count > 1)
                return 0;
            return apiSet.Paths[0].Operations.Count;
        }

        /// <summary>
        /// Copies the operation's full URL to the clipboard, with each query parameter added as a
        /// placeholder. Example: a query parameter id with DataType integer is added with the value
        /// "&lt;integer&gt;". An empty URL shows the BaseUrlIsEmpty message instead. Any exception
        /// is shown as an error box.
        /// </summary>
        internal void CopyPath()
        {
            try
            {
                var node = GetSelectedNode();
                var apiSet = GetSelectedPaneApiSet();
                var path = FindPathInApiSet(apiSet, node.Text,node.ImageKey);
                var operation = FindOperationInPath(path, node.Text, node.ImageKey);
                if (operation is null)
                    return;

                var completeUrl = DecorateOperationNode.GetCompleteUrl(apiSet.BaseUrl, operation.ResourcePath);
                if (!string.IsNullOrEmpty(completeUrl))
                {
                    var url = new Url { Template = completeUrl };
                    Clipboard.Clear();
                    foreach (var param in operation.RestParameterPropertiesList.ToList())
                    {
                        if (param.ParameterType == RestParameterLocationType.Query)

                            url.AddQueryParameter(param.Name, $"<{param.DataType}>");
                    }
                    Clipboard.SetText(url?.GetFullUrl(true, false));
                }
                else
                {
                    InfoBox.ShowMessage(Localizable.Messages.BaseUrlIsEmpty.Text);
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// Returns the first path that has an operation matching the template by summary, by name
        /// formatted with spaces, or by resource path, and whose HTTP method also matches. Because
        /// CheckMethod returns false for a null method, a call without a method never finds a path.
        /// </summary>
        public RestPath FindPathInApiSet(RestApiSet apiSet, string template, string Method = null)
        {
            if (apiSet == null)
                return null;

            foreach (RestPath restPath in apiSet.Paths)
            {
                
                    foreach (var op in restPath.Operations.ToList())
                    {
                        var isHTTPMethodSame = CheckMethod(Method, op.Method);
                        if ((op.Summary == template && isHTTPMethodSame) ||
                        (op.Name.PascalCaseWithSpace().ReplaceAllSpecialCharWithSpace() == template && isHTTPMethodSame) ||
                        (op.ResourcePath == template && isHTTPMethodSame))
                        {
                            return restPath;
                        }
                    }
            }

            return null;
        }
        /// <summary>
        /// Compares MainMethod, case-sensitively, with the part of Method before its first 'R'.
        /// Example: a Method of "GETR2" gives "GET", which matches an operation whose Method is
        /// "GET". A null Method never matches.
        /// </summary>
        private bool CheckMethod(string Method, string MainMethod)
        {
            if (Method != null)
            {
                if (MainMethod == Method.Split('R')[0])
                    return true;
                return false;
            }
            return false;
        }
        /// <summary>
        /// Uses the same three-way match as FindPathInApiSet, but within one path, and returns the
        /// operation rather than its path. A null path gives null.
        /// </summary>
        public RestOperation FindOperationInPath(RestPath restPath, string template,string method=null)
        {
            if (restPath == null)
                return null;

            foreach (RestOperation restOperation in restPath.Operations)
            {
                var isHTTPMethodSame = CheckMethod(method, restOperation.Method);      
                if ((restOperation.Summary == template &&isHTTPMethodSame) ||
                    (restOperation.Name.PascalCaseWithSpace().ReplaceAllSpecialCharWithSpace() == template && isHTTPMethodSame) ||
                    (restOperation.ResourcePath == template && isHTTPMethodSame))
                {
                    return restOperation;
                }
            }

            return null;
        }

        /// <summary>
        /// Task.Factory.StartNew only hops off the UI thread to call Invoke, which blocks until
        /// RestoreApiTree has run back on the UI thread. The load and the pane creation therefore
        /// both happen on the UI thread, after the current setter call has returned.
        /// ApiFilePathToLoad is captured when the load is queued and restored when it runs.
        /// </summary>
        private void RestoreApiTreeAsync()
        {
            // Taken before queueing, because the property can be set again before the queued
            // delegate runs.
            var pathToLoad = ApiFilePathToLoad;
            System.Threading.Tasks.Task.Factory.StartNew(() => Invoke(new MethodInvoker(() =>
            {
                _apiFilePathToLoad = pathToLoad;
                RestoreApiTree();
            })));
        }

        /// <summary>
        /// A null result from ApiPersistor adds neither a pane nor a dictionary entry. Either way
        /// the path is cleared afterwards, and the empty value does not start another load.
        /// </summary>
        private void RestoreApiTree()
        {
            var restApiSet = ApiPersistor.Load(ApiFilePathToLoad);
            if (restApiSet != null)
            {
                AddRestApiSet(restApiSet);
                _ApiFilePathAndTitle.Add(ApiFilePathToLoad, restApiSet.Title);
            }

            ApiFilePathToLoad = string.Empty;

        }

        /// <summary>
        /// Returns null when no pane is selected, where the other accessors require a selection.
        /// </summary>
        public ApiBrowserTree SelectedControlTree => (navigationBar1.SelectedPane)?.Controls[0].Controls[0] as ApiBrowserTree;
        /// <summary>
        /// Replaces any pane that already shows the same Fullpath, then creates and selects the new
        /// one. Toolbar states are refreshed right away rather than on the next timer tick. It does
        /// not update _ApiFilePathAndTitle. Errors are shown in a message box.
        /// </summary>
        public void AddRestApiSet(RestApiSet restApiSet)
        {
            try
            {
                var existingPane = GetExistingPane(restApiSet.Fullpath);

                if (existingPane != null)
                    navigationBar1.Panes.Remove(existingPane);

                CreateNewPanel(restApiSet.Title, restApiSet);

                SelectedControlTree?.RefreshView();
                Timer_Tick(null, null);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
        /// <summary>
        /// When no pane has this path the selection is left as it is, but the selected tree is
        /// still refreshed.
        /// </summary>
        private void SelectApiSetPanel(string apiSetFullPath)
        {
            var panel = GetExistingPane(apiSetFullPath);
            if (panel != null)
                navigationBar1.SelectedPane = panel;

            SelectedControlTree?.RefreshView();
        }
        /// <summary>
        /// The pane's key is the set's Fullpath and its caption is the set's title.
        /// GetSelectedPaneApiSet and the other accessors expect the first child of the added panel
        /// to be the ApiBrowserTree.
        /// </summary>
        private void CreateNewPanel(string restApiSetName, RestApiSet restApiSet)
        {
            var newPanel = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane(restApiSet.Fullpath, restApiSetName, -1);
            var treeControl = new ApiBrowserNavigationPanel();

            newPanel.LargeImage = IconManager.GetImage(Localizable.Images.ApiSet);
            newPanel.SmallImage = IconManager.GetImage(Localizable.Images.ApiSet);

            treeControl.AddApiSource(restApiSetName, restApiSet);

            treeControl.TreeControl.LabelEdit = false;
            treeControl.Dock = DockStyle.Fill;

            newPanel.Controls.Add(treeControl);

            var index = navigationBar1.Panes.Add(newPanel);

            navigationBar1.SelectedIndex = index;
            navigationBar1.SelectedPane = newPanel;
        }
        /// <summary>
        /// Returns the first pane whose tree shows the given Fullpath, or null. Exceptions from a
        /// pane with no child controls are swallowed, so such panes are simply skipped.
        /// </summary>
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane GetExistingPane(string restApiSetFullPath)
        {
            foreach (QuaneniaSoftware.UIStudio.NavigationBar.NavigationPane pane in navigationBar1.Panes)
            {
                try
                {
                    if (pane.Controls[0].Controls.Count > 0 && pane.Controls[0].Controls[0] is ApiBrowserTree && (pane.Controls[0].Controls[0] as ApiBrowserTree).ApiSet.Fullpath == restApiSetFullPath)
                        return pane;

                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Requires a selected pane. Does nothing when the API set names no shared connection.
        /// Otherwise it compares the name case-sensitively with each shared-connection file the
        /// project controller reports.
        /// </summary>
        internal void OpenRestApiConnection()
        {
            var apiset = GetSelectedPaneApiSet();
            var result = false;

            var apiSharedConnection = apiset.ApiSharedConnection;
            var sharedConnectionFilePaths = JaldaLinContext.ProjectController
                ?.GetAllSharedApiConnections();

            if (!string.IsNullOrEmpty(apiSharedConnection))
            {
                foreach (var sharedConnection in sharedConnectionFilePaths)
                {
                    // A connection matches when its file name is the connection name with the
                    // shared-connection file extension. Every match is opened, and the warning
                    // appears only when none matched.
                    if (System.IO.Path.GetFileNameWithoutExtension(sharedConnection.Path).Equals(apiSharedConnection))
                    {
                        result = true;
                        JaldaLinContext.ProjectController?.OpenFile(sharedConnection.Path);
                    }
                }
                if (!result)
                {
                    string message = string.Format(Localizable.Messages.CannotFindRestConnection.Text, apiset.ApiSharedConnection, apiset.Title);  
                    InfoBox.ShowWarning(this, message);
                }
            }
        }

        /// <summary>
        /// The pane is looked up under the previous folder. Only when one was removed and the item
        /// has the API template extension is it reloaded from the new location, through the setter
        /// and so through a queued load. Always returns true.
        /// </summary>
        public bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            bool apiFileRemoved = RemoveApiTree(item, previousContainer);
            string path = Project.GetPath(item);
            if (apiFileRemoved && IsCapiFile(path))
            {
                ApiFilePathToLoad = path;
            }
            return true;
        }
        /// <summary>
        /// These notifications need no action here and only return true.
        /// </summary>
        public bool Modified(ProjectItem item) => true;
        public bool Opened(ProjectItemFile item) => true;
        public bool Closed(ProjectItemFile item) => true;
        public bool Saved(ProjectItemFile item) => true;
        /// <summary>
        /// The old path is rebuilt from the container and previousName. The file is reloaded under
        /// its new path only when a pane existed and the new name still has the API template
        /// extension.
        /// </summary>
        public bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            var path = FilePath.Combine(Project.GetPath(container), previousName);
            if (RemoveApiTree(path))
            {
                if (IsCapiFile(item?.Name))
                {
                    string newPath = Project.GetPath(item);
                    ApiFilePathToLoad = newPath;

                }
            }
            return true;
        }
        /// <summary>
        /// Added, Deleted, Unexcluded and StatusChanged need no action and return true. Excluded
        /// forwards to Deleted and so also returns true.
        /// </summary>
        public bool Added(ProjectItem[] items, ProjectItemFolder container) => true;

        public bool Deleted(ProjectItem[] items, ProjectItemFolder container) => true;

        public bool Excluded(ProjectItem[] item, ProjectItemFolder container) => Deleted(item, container);

        public bool Unexcluded(ProjectItem[] item, ProjectItemFolder container) => true;

        public bool StatusChanged(ProjectItem[] items, ProjectItemFolder container) => true;

        /// <summary>
        /// The project change and the Check* hooks have no handling here.
        /// </summary>
        public void ProjectChanged(Project newProject) { }

        public bool SuspendAutoSave { get; set; }

        public bool ProjectClosing() => true;

        public void CheckAdd(ProjectItemFolder container, string[] itemsToAdd) { }

        public void CheckDelete(ProjectItem[] items) { }

        public void CheckRename(ProjectItem item) { }

        /// <summary>
        /// Disposes the designer's component container only when disposing is true, then lets the
        /// base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
