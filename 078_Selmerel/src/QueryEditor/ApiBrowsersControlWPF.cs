/*
 * Dockable WPF panel that shows one navigation pane per loaded REST API set, each pane holding an
 * ApiBrowserTree. Loading goes through ApiFilePathToLoad: a non-empty path either brings an
 * already-open pane forward, using NavigationPanelManager keyed by full path, or queues
 * RestoreApiTree on the dispatcher, which loads every path in FilePathsToLoad and adds a pane for
 * each. Edits mark the selected set dirty. Saving copies the shared connection settings into the
 * set and writes it while the IDE file monitor is paused. Closing panes or the IDE prompts about
 * unsaved sets, and a timer keeps toolbar command states current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Progress;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.ServerManager;
using Selmerel.Transfer.Rest;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using QuaneniaIconHelpers = QuaneniaSoftware.Windows.Controls.IconHelpers;
namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for ApiBrowsersContolWPF.xaml
    /// </summary>
    public sealed partial class ApiBrowsersControlWPF : BaseDockableControlWithBannerWPF, ICleanable, IHasTree
    {
        /// <summary>
        /// Progress bar values used while a search is pending (max) and after the filtered view has
        /// been redrawn (min).
        /// </summary>
        private const int ProgressMaxSpeed = 30;
        private const int ProgressMinSpeed = 0;

        /// <summary>
        /// Maps each open set's full file path to its title; used to detect sets that are already
        /// open and kept in step when panes are removed or renamed.
        /// </summary>
        private Dictionary<string, string> NavigationPanelManager;

        #region Members
        /// <summary>
        /// Backing field for ApiFilePathToLoad; only assigning through the property triggers a
        /// load.
        /// </summary>
        private string CapiFileToLoad;
        private ApiBrowserPopupManager Popups;
        private DiagramControl _DiagramControl;
        /// <summary>
        /// Handles a dropped OpenAPI item. It returns early when the popup manager rejects the item
        /// or the dialog yields no set. Otherwise it defaults the item's shared connection name to
        /// the set title when empty, then builds and saves the set on a worker task while the modal
        /// progress dialog is shown.
        /// </summary>
        private void CreateNewRestApiSet(DataflowItemDataRestOpenApi itemData)
        {
            if (!Popups.CanAdd(itemData))
                return;

            //create set manually
            var dialogManager = new DragDropVoidControlHelper();
            var restApiSet = dialogManager.CreateNewSet(itemData);
            if (restApiSet == null) return;

            if(string.IsNullOrEmpty(itemData.SharedConnectionName))
                itemData.SharedConnectionName = restApiSet.Title;

            restApiSet.ApiSharedConnection = itemData.SharedConnectionName;

            // Task.Run returns at once so ShowDialog below can start; Perform ends by calling
            // SetDone on the same form.
            System.Threading.Tasks.Task.Run(() => PerformWithProgress(itemData, restApiSet));

            if(!ProgressForm.IsClosed)
                ProgressForm.ShowDialog();
        }

        private delegate void NoParamDelegate();
        private delegate void ProgressDelegate(DataflowItemDataRestOpenApi itemData,RestApiSet restApiSet);
        /// <summary>
        /// Paths consumed by the next RestoreApiTree; LoadApiSets fills it, and RestoreApiTree
        /// clears it in its finally block once past its empty-path check.
        /// </summary>
        public List<string> FilePathsToLoad= new List<string>();
        #endregion Members


        #region CTOR
        /// <summary>
        /// InitializeComponent must run first so the named controls exist before InitializeEvents
        /// attaches handlers to them.
        /// </summary>
        public ApiBrowsersControlWPF()
        {
            InitializeComponent();
            InitializeEvents();
            Builder();
        }
        private void InitializeEvents()
        {
            searchTextBoxKeyword.StartTyping += SearchTextBoxKeyword_StartTyping;
            searchTextBoxKeyword.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
            navigationBar1.SelectionChanged += NavigationBar1_SelectionChanging;
            IdeManager.Instance.FormClosing += Instance_FormClosing;
        }

        /// <summary>
        /// In design mode the timer, toolbar, NavigationPanelManager and popup manager are not set
        /// up, so NavigationPanelManager stays null there.
        /// </summary>
        private void Builder()
        {
            AllowDrop = true;
            if (DesignMode)
                return;

            Timer.Tick += Timer_Tick;
            SetupToolbar();
            NavigationPanelManager = new Dictionary<string, string>();
            Popups = new ApiBrowserPopupManager(this);
            Timer.Start();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Project object from the Project Model.
        /// </summary>
        private Project Project { get { return Project.Current; } }

        /// <summary>
        /// Setting a non-empty path loads it at once through LoadApiSet. Setting null or empty only
        /// stores the value, which LoadApiSetsFromFilePaths relies on when it resets the path after
        /// loading.
        /// </summary>
        public string ApiFilePathToLoad
        {
            get { return CapiFileToLoad; }
            set
            {
                CapiFileToLoad = value;
                if (!string.IsNullOrEmpty(value))
                {
                    LoadApiSet();
                }

            }
        }

        public bool IsRemoveTreeCommandApplicable => (navigationBar1.SelectedPane != null);

        public RestApiSet SelectedPaneApiSet => SelectedControlTree?.ApiSet;

        public TreeViewNode SelectedNode => SelectedControlTree?.SelectedNode;

        /// <summary>
        /// Null when no pane is selected or the selected item is not an ApiBrowserNavigationPanel;
        /// the ?. chains in SelectedPaneApiSet and SelectedNode carry that null through.
        /// </summary>
        public ApiBrowserTree SelectedControlTree => SelectedPane?.TreeControl;

        public ApiBrowserNavigationPanel SelectedPane => (navigationBar1.SelectedPane as ApiBrowserNavigationPanel);

        #endregion

        #region Builder Function
        /// <summary>
        /// Single progress dialog: CreateNewRestApiSet shows it, and Perform updates its text and
        /// marks it done.
        /// </summary>
        private readonly FormShowProgressTextWPF ProgressForm = new FormShowProgressTextWPF(null);
        private void PerformWithProgress(DataflowItemDataRestOpenApi itemData, RestApiSet restApiSet)
        {
            if (Dispatcher.CheckAccess())
            {
                var progressDelegate = new ProgressDelegate(PerformWithProgress);
                Dispatcher.Invoke(progressDelegate, itemData, restApiSet);
                return;
            }
            Perform(itemData, restApiSet);
        }

        /// <summary>
        /// Builds a new set on the UI thread. It creates the capi and sact files, opens the capi as
        /// a pane, adds the dropped item to the new tree and then saves. Progress messages from the
        /// helper are routed into the shared progress form.
        /// </summary>
        private void Perform(DataflowItemDataRestOpenApi itemData, RestApiSet restApiSet)
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(() => Perform(itemData,restApiSet));
                return;
            }

            //create set manually
            var dialogManager = new DragDropVoidControlHelper();
            dialogManager.Progress += (s, e) => ProgressForm.SetLoadingText(e.Message);
            dialogManager.CreateNewCapi(restApiSet);

            dialogManager.CreateNewSact(restApiSet);

            //add manually
            dialogManager.RaiseMessage(string.Format(Strings.AddingActionToCapi, itemData.Name));
            ApiFilePathToLoad = restApiSet.Fullpath;
            // This direct call loads the pane synchronously, so SelectedControlTree is the new
            // tree on the next line. It also empties ApiFilePathToLoad, so the restore queued by
            // the property setter above returns early.
            RestoreApiTree();
            SelectedControlTree?.AddToApiSet(itemData, true,false);
            dialogManager.RaiseMessage(string.Format(Strings.SavingCapi, restApiSet.Title));

            //save done
            restApiSet.IsDirty = true;
            SaveCurrentApiSet(restApiSet);
            ProgressForm.SetDone();
        }

        /// <summary>
        /// Detaches only the timer handler; the subscriptions made in InitializeEvents stay
        /// attached.
        /// </summary>
        public void Clean()
        {
            Timer.Tick -= Timer_Tick;
        }

        public System.Windows.Controls.ItemCollection AllNodes => SelectedControlTree.Items;

        public void ExpandTree()
        {
            SelectedControlTree.CollapseAll();
        }
        public void CollapseTree()
        {
            SelectedControlTree.ExpandAll();
        }

        public void RefreshToolbar()
        {
            IdeManager.Instance.ResetImage(toolBar1.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(toolBar1.CommandLinks);
        }
        #endregion

        #region Control Builder
        /// <summary>
        /// Acts only when a project is open and no pane is selected. The dropped item is read from
        /// the selected tree node, not from the drag event args.
        /// </summary>
        protected override void OnDrop(System.Windows.DragEventArgs drgevent)
        {
            if (!ApiBrowserBuilder.CheckIfProjectOpen() || navigationBar1.SelectedPane != null)
                return;

            if (SelectedControlTree.GetSelectedNodeControl()?.Item?.ItemData is DataflowItemDataRestOpenApi itemData)
                CreateNewRestApiSet(itemData);
        }

        protected override void OnDragEnter(System.Windows.DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Move is offered only while the selected tree node carries OpenAPI item data; anything
        /// else shows the no-drop effect.
        /// </summary>
        protected override void OnDragOver(System.Windows.DragEventArgs evt)
        {
            var nodeControl = SelectedControlTree.GetSelectedNodeControl();
            var itemData = nodeControl?.Item?.ItemData as DataflowItemDataRestOpenApi;
            evt.Effects = itemData == null ? System.Windows.DragDropEffects.None : System.Windows.DragDropEffects.Move;
            base.OnDragOver(evt);
        }

        /// <summary>
        /// On a pane switch, an active filter is cleared and the newly selected tree is redrawn
        /// unfiltered; with an empty search box nothing happens.
        /// </summary>
        private void NavigationBar1_SelectionChanging(object sender, SelectionChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(searchTextBoxKeyword.Text))
                return;
            ClearSearch();
            SelectedControlTree?.RefreshView(null);
        }

        /// <summary>
        /// Runs only when the REST API browser window is registered and has panes. SafelyRemoveall
        /// prompts for each set, and a Cancel on any of them cancels the IDE closing.
        /// </summary>
        private void Instance_FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IdeManager.Instance.DockableWindows.ContainsKey("RESTApiBrowser") && navigationBar1.Items.Count > 0)
            {
                e.Cancel = SafelyRemoveall(false);
            }
        }

        /// <summary>
        /// Shows an indeterminate bar while the user types; DelayedTextChanged resets it after
        /// filtering.
        /// </summary>
        private void SearchTextBoxKeyword_StartTyping(object sender, EventArgs e)
        {
            progressBar1.IsIndeterminate = true;
            progressBar1.Value = ProgressMaxSpeed;
        }

        /// <summary>
        /// Clear search text box
        /// </summary>
        public void ClearSearch() => searchTextBoxKeyword.Clear();
        /// <summary>
        /// Applies the keyword to the selected tree, or clears the filter by passing null when the
        /// box is empty. With no selected tree nothing is redrawn, but the bar is still reset.
        /// </summary>
        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(searchTextBoxKeyword.Text) && SelectedControlTree != null)
                SelectedControlTree.RefreshView(searchTextBoxKeyword.Text);
            else
                SelectedControlTree?.RefreshView(null);

            progressBar1.IsIndeterminate = false;
            progressBar1.Value = ProgressMinSpeed;
        }
        /// <summary>
        /// Re-evaluates each toolbar command's enabled state on every tick.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolBar1.CommandLinks);
        }

        /// <summary>
        /// Builds the toolbar commands against this control and registers the toolbar with the
        /// IDE's bar manager and toolbar list.
        /// </summary>
        private void SetupToolbar()
        {
            var ideManager = IdeManager.Instance;
            var apiBrowserMenuBuilder = new ApiBrowserMenuBuilder();
            apiBrowserMenuBuilder.BuildApiBrowserToolBar(toolBar1, this);
            toolBar1.BarManager = ideManager.BarManager;
            ideManager.ToolBars.Add(toolBar1);
        }

        /// <summary>
        /// Each path is queued and also assigned to ApiFilePathToLoad. Example on the UI thread
        /// with new sets A and B: two restores get queued. The first sees FilePathsToLoad = [A, B],
        /// loads both and empties ApiFilePathToLoad, so the second returns immediately.
        /// </summary>
        public void LoadApiSets(List<RestApiSet> apiSets)
        {
            foreach (var restApiSet in apiSets)
            {
                FilePathsToLoad.Add(restApiSet.Fullpath);
                ApiFilePathToLoad = restApiSet.Fullpath;
            }
        }
        /// <summary>
        /// A path already in NavigationPanelManager just brings its pane forward; otherwise loading
        /// is deferred to the dispatcher.
        /// </summary>
        private void LoadApiSet()
        {
            if (NavigationPanelManager.TryGetValue(ApiFilePathToLoad, out string apiSetName))
            {
                SelectApiSetPanel(ApiFilePathToLoad);
                return;
            }

            RestoreApiTreeAsync();
        }

        /// <summary>
        /// TryDirty runs first with saving off, so a changed shared connection marks the set dirty
        /// before the prompt. Yes saves and closes, No closes without saving, and Cancel keeps the
        /// pane open.
        /// </summary>
        public void RemoveCurrentApiTree()
        {
            TryDirty(SelectedPaneApiSet, false);
            if (navigationBar1.SelectedPane == null) return;
            var result = Popups.CanSave(SelectedPaneApiSet);
            if (result == System.Windows.MessageBoxResult.Yes)
                SaveCurrentApiSet(SelectedPaneApiSet);
            if (result != System.Windows.MessageBoxResult.Cancel)
            {
                RemoveApiTree(SelectedPaneApiSet.Fullpath);
            }
               
        }

        /// <summary>
        /// Closes the pane whose path equals filePath, drops it from NavigationPanelManager and
        /// selects the first remaining pane, if any. Returns false when no pane has that path.
        /// </summary>
        public bool RemoveApiTree(string filePath)
        {
            var apiBrowser = this.navigationBar1.Items.OfType<ApiBrowserNavigationPanel>().FirstOrDefault(item => item.path == filePath);

            if (apiBrowser == null)
                return false;

            // FirstOrDefault on a dictionary yields a default pair with a null Key when nothing
            // matches, hence the empty-key check.
            var apiSet = NavigationPanelManager.FirstOrDefault(x => x.Key == filePath);

            if (!string.IsNullOrEmpty(apiSet.Key))
            {
                NavigationPanelManager.Remove(apiSet.Key);
            }

            this.navigationBar1.Items.Remove(apiBrowser);
            var item = this.navigationBar1.Items.OfType<ApiBrowserNavigationPanel>().FirstOrDefault();
            if (item != null)
                SelectPane(item);
            return true;

        }

        private void SelectPane(ApiBrowserNavigationPanel pane)
        {
            navigationBar1.SelectedItem = pane;
        }

        /// <summary>
        /// Retargets an open pane after its file is renamed by updating the pane path, the set's
        /// Fullpath and the NavigationPanelManager key. Returns true when no pane had the old path
        /// or the update succeeded, and false when the pane content has no tree or no set.
        /// </summary>
        public bool RefreshRenameDepdents(string oldpath, string newPath)
        {

            ApiBrowserNavigationPanel apiBrowserPanel = null;
            // If several panes share the old path, the last one wins.
            foreach (ApiBrowserNavigationPanel ApiSetpanel in navigationBar1.Items)
            {
                if (ApiSetpanel.path == oldpath)
                {
                    apiBrowserPanel = ApiSetpanel;
                }
            }

            if (apiBrowserPanel == null)
                return true;

            var apiBrowser = apiBrowserPanel.Content as ApiBrowserTree;
            if (apiBrowser != null && apiBrowser.ApiSet != null)
            {
                apiBrowserPanel.path = newPath;
                apiBrowser.ApiSet.Fullpath = newPath;

                NavigationPanelManager.Remove(oldpath);
                NavigationPanelManager.Add(newPath, apiBrowser.ApiSet.Title);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the full file path from the project folder and item name, then closes the
        /// matching pane.
        /// </summary>
        public bool RemoveApiTree(ProjectItem item, ProjectItemFolder container)
        {
            var path = FilePath.Combine(Project.GetPath(container), item.Name);
            return RemoveApiTree(path);
        }
        /// <summary>
        /// Walks panes from last to first so RemoveAt(i) doesn't shift the indexes still to visit.
        /// Each set is checked for a changed shared connection, then the user is asked about it.
        /// Cancel keeps that pane and the loop moves on; any other answer closes it. Returns true
        /// if any pane was kept.
        /// </summary>
        public bool SafelyRemoveall(bool fromProject)
        {
            bool iscancel = false;
            for (int i = navigationBar1.Items.Count-1 ; i >= 0 ; i--)
            {
                var apiBrowser = this.navigationBar1.Items[i] as ApiBrowserNavigationPanel;
                var apiSet = ((ApiBrowserTree)apiBrowser.Content).ApiSet;
                TryDirty(apiSet, false);
                var result = Popups.CanSaveFile(apiSet, fromProject);
                if (result == System.Windows.MessageBoxResult.Cancel)
                {
                    iscancel = true;
                    continue;
                }
                else if (result == System.Windows.MessageBoxResult.Yes)
                    SaveCurrentApiSet(((ApiBrowserTree) apiBrowser.Content).ApiSet);
                
                NavigationPanelManager.Remove(apiSet.Fullpath);
                this.navigationBar1.Items.RemoveAt(i);
            }
            return iscancel;
        }

        /// <summary>
        /// The operation is removed from the set's model first. Only if that succeeds is the node
        /// removed from the tree, the view redrawn and the set marked dirty.
        /// </summary>
        public void RemoveOperationNode()
        {
            if (!ApiBrowserPersister.RemoveOperationNode(SelectedPaneApiSet, SelectedNode))
                return;
            SelectedControlTree.RemoveNode(SelectedNode);
            SelectedControlTree.RefreshView(null);
            ApiSetChanged();
        }

        /// <summary>
        /// Marks the selected set as having unsaved changes; does nothing when no pane is selected.
        /// </summary>
        public void ApiSetChanged()
        {
            if (SelectedPaneApiSet != null)
                SelectedPaneApiSet.IsDirty = true;
        }

        #endregion

        #region Actions

        internal void CopyPath()
        {
            ApiBrowserCommandsHandler.CopyPathToClipBoard(SelectedPaneApiSet, SelectedNode);
        }

        /// <summary>
        /// StartNew only moves to a pool thread, which then blocks in Dispatcher.Invoke.
        /// RestoreApiTree itself therefore runs on the UI thread, once the dispatcher reaches it.
        /// </summary>
        private void RestoreApiTreeAsync() => System.Threading.Tasks.Task.Factory.StartNew(() => Dispatcher.Invoke(RestoreApiTree));
        /// <summary>
        /// Loads the set file, adds a pane for it and records its path and title in
        /// NavigationPanelManager; a null load result is skipped.
        /// </summary>
        private void AddApiSetToPanel(string FilePath)
        {
            var apiset = ApiPersistor.Load(FilePath);
            if (apiset != null)
            {
                AddRestApiSet(apiset);
                NavigationPanelManager.Add(FilePath, apiset.Title);
            }
        }
        /// <summary>
        /// Load errors are shown as a toast. The queue is cleared in finally, so a failed path
        /// isn't loaded again by the next restore.
        /// </summary>
        private void RestoreApiTree()
        {
            if (string.IsNullOrWhiteSpace(ApiFilePathToLoad))
                return;

            try
            {
                HandleFilePaths();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
            finally
            {
                ClearFilePathsToLoad();
            }
        }

        private void HandleFilePaths()
        {
            PrepareFilePathsToLoad();
            LoadApiSetsFromFilePaths();
        }

        /// <summary>
        /// Paths already queued by LoadApiSets are used as they are; otherwise the single
        /// ApiFilePathToLoad is queued.
        /// </summary>
        private void PrepareFilePathsToLoad()
        {
            if (FilePathsToLoad.Any())
                return;

            FilePathsToLoad.Add(ApiFilePathToLoad);
        }

        private void LoadApiSetsFromFilePaths()
        {
            foreach (var path in FilePathsToLoad)
            {
                AddApiSetToPanel(path);
            }

            // Assigning empty through the property stores it without starting another load, and
            // makes any restore queued later return early.
            ApiFilePathToLoad = string.Empty;
        }

        private void ClearFilePathsToLoad()
        {
            FilePathsToLoad.Clear();
        }


        /// <summary>
        /// Writes only a dirty set. It copies the shared connection settings into the set, resets
        /// stored credentials, clears IsDirty and saves the file. The IDE file monitor is disabled
        /// during this and re-enabled in finally, even on error. A clean set goes through TryDirty
        /// instead, which saves only if its shared connection changed.
        /// </summary>
        internal void SaveCurrentApiSet(RestApiSet SelectedPaneApiSet)
        {
            try
            {
                if (SelectedPaneApiSet.IsDirty)
                {
                    IdeManager.Instance.FileMonitor.DisableAll();
                    SaveConnection(SelectedPaneApiSet);

                    ApiBrowserAuthHandler.ResetCredentials(SelectedPaneApiSet);
                    SelectedPaneApiSet.IsDirty = false;

                    ApiPersistor.Save(SelectedPaneApiSet);
                }
                else
                    TryDirty(SelectedPaneApiSet);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
            }

        }

        /// <summary>
        /// Needs an open project path and a resolvable connection. Only when the set's shared
        /// connection differs does it call ApiSetChanged, which marks the selected pane's set
        /// dirty, and then it saves unless callSave is false.
        /// </summary>
        private void TryDirty(RestApiSet apiset, bool callSave = true)
        {
            if (string.IsNullOrEmpty(IdeManager.Instance.ProjectController?.CurrentProjectPath)) return;
            var conn = ApiBrowserCommandsHandler.GetConnectionInfo(apiset);
            if (conn == null) return;
            if (!ApiBrowserAuthHandler.IsSharedConnectionChanged(apiset, conn)) return;
            ApiSetChanged();
            if (callSave)
                SaveCurrentApiSet(apiset);
        }

        /// <summary>
        /// Replaces any pane already showing the same file, then creates and selects a new pane. It
        /// subscribes to the tree's modification event so edits mark the set dirty, draws the tree
        /// unfiltered and refreshes toolbar states at once. Errors are shown in a dialog, not
        /// rethrown.
        /// </summary>
        public void AddRestApiSet(RestApiSet restApiSet,bool changelabel = false)
        {
            try
            {
                var existingPane = GetExistingPane(restApiSet.Fullpath);
                if (existingPane != null)
                {
                    this.navigationBar1.Items.Remove(existingPane);
                }

                CreateNewPanel(restApiSet.Title, restApiSet);

                SelectedControlTree.ApiSetModifiedEvent += SelectedControlTree_ApiSetModifiedEvent;
                SelectedControlTree?.RefreshView(null);
                Timer_Tick(null, null);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void SelectedControlTree_ApiSetModifiedEvent()
        {
            ApiSetChanged();
        }

        private void SelectApiSetPanel(string apiSetFullPath)
        {
            var existingPane = GetExistingPane(apiSetFullPath);
            if(existingPane != null)
                navigationBar1.SelectedItem = existingPane;
            
            SelectedControlTree?.RefreshView(null);
        }

        /// <summary>
        /// Both SelectedIndex and SelectedItem are set so the new pane becomes SelectedPane, which
        /// AddRestApiSet reads right after.
        /// </summary>
        private void CreateNewPanel(string restApiSetName, RestApiSet restApiSet)
        {
            var pane = ApiBrowserPersister.GetNewPanel(restApiSetName, restApiSet);
            pane.Header = restApiSetName;
            pane.Title = restApiSetName;
            var index = navigationBar1.Items.Add(pane);
            navigationBar1.SelectedIndex = index;
            navigationBar1.SelectedItem = pane;
        }

        private ApiBrowserNavigationPanel GetExistingPane(string apiSetPath)
        {
            return this.navigationBar1.Items.OfType<ApiBrowserNavigationPanel>().FirstOrDefault(x => IsMatchedPanel(apiSetPath, x));
        }
        /// <summary>
        /// A pane matches only if its content is an ApiBrowserTree whose set has exactly this
        /// Fullpath; the string comparison is case-sensitive.
        /// </summary>
        private static bool IsMatchedPanel(string restApiSetFullPath, ApiBrowserNavigationPanel pane)
        {
            if (pane != null)
            {
                if (pane.Content is ApiBrowserTree tree)
                    return tree.ApiSet.Fullpath == restApiSetFullPath;
            }
            return false;
        }

        internal void OpenRestApiConnection()
        {
            ApiBrowserCommandsHandler.OpenConnection(SelectedPaneApiSet);
        }

        internal void AddNewOperation(ApiBrowserRequestType type)
        {
            if (ApiBrowserPersister.AddNewOperation(SelectedPaneApiSet, type))
            {
                ApiSetChanged();
                SelectedControlTree?.RefreshView(null);
            }
        }

        /// <summary>
        /// Runs on the UI thread, re-dispatching itself when called from elsewhere; errors from
        /// editing are shown in a dialog.
        /// </summary>
        internal void EditOperationNode()
        {
            try
            {
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(new NoParamDelegate(EditOperationNode));
                    return;
                }
                EditEndpoint();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }


        /// <summary>
        /// Edits selected node
        /// </summary>
        private void EditEndpoint()
        {
            // Editing is refused, with the deleted-connection error popup, when CanEdit rejects
            // the set.
            if (!ApiBrowserApiSetHandler.CanEdit(SelectedPaneApiSet))
            {
                Popups.PopErrorForDeletedConnection();
                return;
            }

            new EditEndpointManager(this).RaiseEditProperties();
        }

        /// <summary>
        /// Copies base URL, timeout, parameters and auth info from the project's shared connection
        /// named by the set. Nothing changes when no project is open or no such connection exists.
        /// </summary>
        internal void SaveConnection(RestApiSet apiset)
        {
            if (!ApiBrowserBuilder.CheckIfProjectOpen())
                return;

            var conn = JaldaLinContext.ProjectController.GetApiSharedConnection(apiset?.ApiSharedConnection);

            if (conn != null)
            {
                apiset.BaseUrl = conn.BaseUrl;
                apiset.Timeout = conn.Timeout;
                apiset.SharedConnectionParams = conn.Parameters;
                apiset.AuthInfo = conn.AuthenticationInfo;
            }
        }

        /// <summary>
        /// An empty returned name ends the method with nothing marked. Otherwise the set is marked
        /// dirty and its pane header is set to the returned oldname.
        /// </summary>
        internal void EditProperties()
        {
            var oldname = ApiBrowserCommandsHandler.EditProperties(SelectedPaneApiSet);
            if (string.IsNullOrEmpty(oldname)) return;

            ApiSetChanged();
            GetExistingPane(SelectedPaneApiSet.Fullpath).Header = oldname;
        }

        #endregion

    }
}
