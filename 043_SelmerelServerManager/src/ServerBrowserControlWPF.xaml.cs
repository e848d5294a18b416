/*
 * Hosts the server browser panel: a deployment tree with a delayed search box, a view filter, a
 * loading overlay and a toolbar. The constructor wires events and starts a timer that enables
 * browser commands while the tree has nodes. The first Loaded event builds the toolbar, restores
 * the saved view, starts building role resources and loads the tree after login. Refreshes come
 * from callers and from the two repository monitor controllers. Each refresh hops to the UI thread
 * if needed, records which security nodes are expanded, rebuilds the tree and re-expands them. The
 * view is saved by its description when the IDE form closes, and ServerBrowserCommandsManager
 * changes the tree through the internal members.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ItemCollection = System.Windows.Controls.ItemCollection;

namespace Selmerel.ServerManager
{
    public partial class ServerBrowserControlWPF : BaseDockableControlWithBannerWPF, IHasTree
    {
        /// <summary>
        /// Lets RefreshVisibility re-enter itself through Dispatcher.Invoke with its boxed
        /// argument.
        /// </summary>
        private delegate void SingleParamCallback(object value);

        private delegate Task RefreshDelegate(bool loadLatest);

        private const string BrowserView = "BrowserView";
        private const int LocationDivisor = 2;
        /// <summary>
        /// WPF can raise Loaded more than once, for example when the control re-enters the visual
        /// tree, so this flag limits OnLoad's work to the first time.
        /// </summary>
        private bool HasLoadedOnce;
        public RepositoryMonitorController RepositoryMonitorRefreshEventHandler = RepositoryMonitorController.GetInstance();
        public ServerBrowserRepositoryMonitorController ServerBrowserRepositoryMonitorRefreshEventHandler = ServerBrowserRepositoryMonitorController.GetInstance();
        /// <summary>
        /// Maps a security node name to whether that node was expanded before the last rebuild.
        /// Entries are removed as they are restored.
        /// </summary>
        Dictionary<string, bool> _SecurityNodeOldState = new();

        public ServerBrowserControlWPF()
        {
            InitializeComponent();
            InitializeEvents();
            InitializeTimer();
            BuildUi();
        }

        #region properties
        public bool EnableBrowserCommands { get; set; }

        public bool ViewMode { get; set; }

        public DeploymentBrowserView View
        {
            get => serverBrowserTree.CurrentView;
            set => serverBrowserTree.CurrentView = value;
        }

        public bool IsActive => IsVisible;
        #endregion

        #region display
        /// <summary>
        /// Write-only: assigning it sets the currentView label text.
        /// </summary>
        private string _ViewDescription { set => currentView.Content = value; }
        #endregion

        #region public methods

        public void RefreshToolbar()
        {
            IdeManager.Instance.ResetImage(serverBrowserToolbar.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(serverBrowserToolbar.CommandLinks);
        }
        #endregion

        #region private methods
        private void BuildUi()
        {
            serverBrowserTree.View = this;
            serverBrowserTree.PreviewMouseDoubleClick += ServerBrowserTree_PreviewMouseDoubleClick;
        }

        private void ServerBrowserTree_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void InitializeTimer()
        {
            Timer.IsEnabled = true;
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }

        private void InitializeEvents()
        {
            Loaded += (_, _) => OnLoad();
            serverBrowserTree.OnGetPopUpMenu += GetPopupMenu;
            this.searchTextBox.StartTyping += SearchTextBoxKeyword_StartTyping;
            this.searchTextBox.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
            IdeManager.Instance.FormClosing += Instance_FormClosing;
            RepositoryMonitorRefreshEventHandler.OnChange += TableMonitorRefreshLogic_OnChange;
            ServerBrowserRepositoryMonitorRefreshEventHandler.OnChange += RepositoryRefresh_OnChange;
        }

        private void Instance_FormClosing(object sender, CancelEventArgs e)
        {
            // The description text is what RestoreView maps back to the enum on the next load.
            JaldaLinContext.UserContext.DepositDefault(BrowserView, View.GetDescription());
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Commands are enabled only while the tree has at least one root item, and the toolbar
            // state is re-evaluated on every tick.
            EnableBrowserCommands = serverBrowserTree.Nodes.Count != 0;
            IdeManager.Instance.RefreshEnabledDisabled(serverBrowserToolbar.CommandLinks);
        }

        private async void RepositoryRefresh_OnChange()
        {
            await RefreshAsync();
        }

        private async void TableMonitorRefreshLogic_OnChange()
        {
            // This runs on a pool thread, and RefreshServerBrowserAsync then marshals back to the
            // dispatcher because it touches controls.
            await Task.Run(() => RefreshAsync());
        }

        public int GetNodesCount()
        {
            return serverBrowserTree.Nodes.Count;
        }

        public void ClearBrowserOnLogout()
        {
            // The tree is cleared only once the user is logged out and only when it actually holds
            // items.
            if (JaldaLinContext.IsUserLoggedIn || serverBrowserTree.Nodes.Count == 0)
                return;

            serverBrowserTree.Clear();
        }

        /// <summary>
        /// Builds the ui. UI can't be built before user logs in because of web service call timeout.
        /// </summary>
        public  void RefreshBrowserOnLogin()
        {
            // ReSharper disable once MethodHasAsyncOverload
            this.RefreshBrowserOnLoginAsync().ConfigureAwait(false);
        }

        public async Task RefreshBrowserOnLoginAsync()
        {
            try
            {
                // Preview mode is on when the license allows client preview, or when it allows an
                // embedded server and the product type is Express; in that mode the tree is not
                // loaded.
                var showClientPreview = JaldaLinContext.Client?.LicenseManager?.AllowClientPreview == true ||
                                    (JaldaLinContext.Client?.LicenseManager?.AllowEmbeddedServer == true &&
                                     JaldaLinContext.ProductType == ProductType.Express);

                if (JaldaLinContext.IsUserLoggedIn && !showClientPreview)
                    await RefreshServerBrowserAsync();
            }
            catch (ServiceException) { }
            catch (ActiveTenantRequiredException) { }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                // The overlay is hidden on every path, including the two exception types that are
                // swallowed silently.
                ShowLoading(false);
            }
        }

        private PopupMenuBase GetPopupMenu(IProvidesPopupMenu node)
        {
            if (node == null)
                return null;
            // Each node builds its own menu, given this control; a null node yields no menu.
            return node.GetPopupMenu(this);
        }

        protected void OnLoad()
        {
            if (HasLoadedOnce)
            {
                return;
            }

            BuildToolbar();
            RestoreView();
            BuildLorlaviaResource();
            RefreshBrowserOnLogin();
            HasLoadedOnce = true;
        }

        private void RestoreView()
        {
            var viewString = JaldaLinContext.UserContext.Retrieve(BrowserView);

            // An empty stored value falls back to All. Otherwise the stored text is
            // mapped back to the enum by its description.
            View = string.IsNullOrEmpty(viewString)
                ? DeploymentBrowserView.All
                : (DeploymentBrowserView)EnumProcessor.GetValueForDescription(typeof(DeploymentBrowserView),
                    viewString);
            // The label and icon are updated so they match the restored view.
            RefreshFilterDetails();
        }

        private void RefreshFilterDetails()
        {
            _ViewDescription = View.GetDescription();
            // The filter icon is always resized to 20 by 20.
            pictureView.Source = IconManager.ResizeImage(IconManager.GetImage(TreeImageManager.GetDeploymentFilterImage(View)), 20, 20);
        }

        private void BuildLorlaviaResource()
        {
            try
            {
                // With no server there is nothing to build.
                if (Server == null)
                    return;

                var roleResource = RoleResourceFactory.CreateInstance();
                // BuildResources runs on a pool thread and is not awaited, so the catch below only
                // sees exceptions from the Server check or from CreateInstance.
                Task.Run(() => roleResource.BuildResources());
            }
            catch (ActiveTenantRequiredException)
            {
                //ignored
            }

        }

        private async Task ShowSecurityView()
        {
            View = DeploymentBrowserView.Security;
            await RefreshAsync();
            RefreshFilterDetails();
            // The Security root is looked up after the rebuild so the lookup searches the new
            // nodes.
            serverBrowserTree.GetViewRootNode("Security")?.Expand();
        }

        public async Task ShowUser()
        {
            // In cloud deployments the view is not switched; the lookups run against whatever tree
            // is shown, and the null-conditionals cover missing nodes.
            if (!JaldaLinContext.IsCloudDeployment)
            {
                await ShowSecurityView();
            }
            var node = serverBrowserTree.GetNode("Security", "User");
            serverBrowserTree.GetNode("Security", "Roles")?.Collapse();
            node?.Expand();
        }

        public async Task ShowRoles()
        {
            // Unlike ShowUser, this always switches to the Security view, and then it expands
            // Roles while collapsing User.
            await ShowSecurityView();
            var node = serverBrowserTree.GetNode("Security", "User");
            serverBrowserTree.GetNode("Security", "Roles")?.Expand();
            node?.Collapse();
        }

        public async Task RefreshAsync(bool loadLatest = false)
        {
            try
            {
                await RefreshServerBrowserAsync(loadLatest);
            }
            catch (ServiceException)
            {
                // I don't have to do anything because at the time user is refreshing (may be after change design), deployment could not be there.
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                ShowLoading(false);
            }
        }

        public async Task RefreshServerBrowserAsync(bool loadLatest = false)
        {
            // When this is called off the UI thread, for example from
            // TableMonitorRefreshLogic_OnChange, the whole refresh is rerun through RefreshAsync
            // on the dispatcher and its task is awaited. That RefreshAsync call then handles any
            // errors.
            if (!Dispatcher.CheckAccess())
            {
                await Dispatcher.Invoke(() => RefreshAsync(loadLatest));
                return;
            }

            currentServerName.Content = GetServerName();
            ClearSearch();
            // When loadLatest is true the view is reset to All before the tree is built.
            ChangeView(loadLatest);
            ShowLoading(true);
            RefreshFilterDetails();
            // The expansion state must be captured before BuildTree replaces the nodes, otherwise
            // it would be read from the rebuilt tree.
            SaveSecurityNodesOldState();
            await serverBrowserTree.BuildTree(loadLatest);
            ShowLoading(false);
            LoadSecurityNodeOldState(serverBrowserTree.Items);
        }

        private string GetServerName()
        {
            // Cloud deployments show the tenant name; otherwise the server's name is shown, or an
            // empty string when there is no server.
            return !JaldaLinContext.IsCloudDeployment ? Server?.Name ?? string.Empty : JaldaLinContext.Client.TenantName;
        }

        private void LoadSecurityNodeOldState(ItemCollection nodeCollection)
        {
            // The parameter only decides whether to recurse, because every lookup searches the
            // whole tree from serverBrowserTree.
            if (serverBrowserTree.Items.Count <= 0)
            {
                return;
            }

            // The loop runs over a copy because entries are removed inside it. For example, with
            // Security and User saved as expanded, Security is expanded and removed first, and the
            // recursive call then expands User.
            foreach (var node in new Dictionary<string, bool>(_SecurityNodeOldState))
            {
                var item = FindTreeViewItem(serverBrowserTree, node.Key);
                // Entries saved as collapsed are skipped and stay in the dictionary until the next
                // save clears it.
                if (item != null && node.Value)
                {
                    item.IsExpanded = true;
                    _SecurityNodeOldState.Remove(node.Key);

                    if (item.Items.Count > 0)
                    {
                        LoadSecurityNodeOldState(item.Items);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first: each item is compared by Name before its own children are searched. The
        /// first match is returned, or null when nothing matches.
        /// </summary>
        private TreeViewNode FindTreeViewItem(ItemsControl parentItemsControl, string key)
        {
            foreach (var item in parentItemsControl.Items)
            {
                if (item is TreeViewNode treeViewItem)
                {
                    if (treeViewItem.Name?.ToString() == key)
                    {
                        return treeViewItem;
                    }
                }

                if (item is ItemsControl itemsControl)
                {
                    var foundTreeViewItem = FindTreeViewItem(itemsControl, key);
                    if (foundTreeViewItem != null)
                    {
                        return foundTreeViewItem;
                    }
                }
            }

            return null;
        }

        private void SaveSecurityNodesOldState()
        {
            // With an empty tree the previous snapshot is kept, so a refresh that starts from an
            // empty tree still restores the earlier expansion.
            if (serverBrowserTree.Nodes.Count <= 0)
            {
                return;
            }
            // Clearing first keeps the four Add calls below from throwing on keys that already
            // exist.
            _SecurityNodeOldState.Clear();
            _SecurityNodeOldState.Add("Security", IsRowExpanded("Security"));
            _SecurityNodeOldState.Add("User", IsRowExpanded("User"));
            _SecurityNodeOldState.Add("Roles", IsRowExpanded("Roles"));
            _SecurityNodeOldState.Add("API Products", IsRowExpanded("API Products"));
        }

        bool IsRowExpanded(string nodeName)
        {
            var selectedNode = FindTreeViewItem(serverBrowserTree, nodeName);
            return (selectedNode != null && selectedNode.IsExpanded);
        }

        private void ChangeView(bool loadLatest)
        {
            if (loadLatest)
                View = DeploymentBrowserView.All;
        }

        public void RemoveDeploymentNode(Deployment deployment)
        {
            // Deployment nodes are matched by display text equal to the deployment name, and only
            // the items held directly in AllNodes are searched.
            var deploymentNode = AllNodes.Cast<TreeViewNode>()
                .ToList()
                .OfType<TreeNodeDeployment>()
                .FirstOrDefault(node => node.Text == deployment.Name);
            if (deploymentNode != null)
                RemoveFromTree(deploymentNode);
        }
        
        private void BuildToolbar()
        {
            var builder = new ServerBrowserToolbarBuilder();
            builder.BuildDeploymentTreeToolbar(serverBrowserToolbar, this);
        }

        public void ClearSearch()
        {
            searchTextBox.Clear();
            serverBrowserTree.KeywordForSearch = string.Empty;
        }
        #endregion

        #region event handlers
        private void SearchTextBoxKeyword_StartTyping(object sender, EventArgs e)
        {
            searchProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// This fires after typing pauses. The view is rebuilt with the keyword, and when the
        /// keyword is not empty every node is expanded so matches are visible.
        /// </summary>
        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, EventArgs e)
        {
            serverBrowserTree.KeywordForSearch = searchTextBox.Text;
            serverBrowserTree.PopulateView();
            searchProgressBar.IsIndeterminate = false;

            if (!string.IsNullOrEmpty(serverBrowserTree.KeywordForSearch))
            {
                serverBrowserTree.ExpandAll();
            }
        }

        public void RefreshView()
        {
            ShowLoading(true);
            serverBrowserTree.PopulateView();
            ShowLoading(false);
            RefreshFilterDetails();
        }

        public void UpdateEndpointDeploymentDictionary(Endpoint endpoint)
        {
            serverBrowserTree.UpdateStatusOfEndpointInDeployment(endpoint);
        }

        public void ExpandTree()
        {
            serverBrowserTree.CollapseAll();
        }

        public void CollapseTree()
        {
            serverBrowserTree.ExpandAll();
        }
        #endregion

        #region internal methods / properties

        public void ClickPictureView()
        {
            RaiseToolbarChanged();
        }

        internal void RemoveFromDictionary(Deployment key)
        {
            serverBrowserTree.RemoveFromResource(key);
        }

        internal void RemoveFromTree(TreeViewNode treeNode)
        {
            serverBrowserTree.RemoveNode(treeNode);
        }

        internal void AddUserToTree(User userNode)
        {
            serverBrowserTree.AddNode(userNode);
        }

        internal TreeViewNode SelectedNode => serverBrowserTree.GetSelectedNode();
        internal TreeViewNode ClickedNode => serverBrowserTree.GetClickedNode();

        public ItemCollection AllNodes => serverBrowserTree.Items;

        internal int GetSiblingsCount(TreeViewNode node)
        {
            return ((node.Parent as TreeViewNode).Items.Count);
        }

        internal bool HasDeployments => serverBrowserTree.TreeDataSource.Count > 0;

        internal bool IsRelyServer => serverBrowserTree.TreeDataSource.IsRelyServer;

        internal void RemoveAllDeployments()
        {
            serverBrowserTree.RemoveDeployments();
        }

        #endregion
        
        public void RaiseNodeClicked()
        {
            // In the two monitored-job views the toolbar is left unchanged when a node is clicked.
            if (!CanRefreshCommands())
                return;

            AddBasicCommands();
        }

        /// <summary>
        /// The base toolbar is cleared and rebuilt, and the builder is returned so
        /// RaiseToolbarChanged can append commands for the current view.
        /// </summary>
        private ServerBrowserToolbarBuilder AddBasicCommands()
        {
            var builder = new ServerBrowserToolbarBuilder();
            serverBrowserToolbar.CommandLinks.Clear();
            builder.BuildDeploymentTreeToolbar(serverBrowserToolbar, this);
            return builder;
        }

        public void RaiseToolbarChanged()
        {
            AddBasicCommands()
                .AddViewSpecificCommands(serverBrowserToolbar, View, this);

            RefreshToolbar();
        }

        private void ShowLoading(bool isLoading)
        {
            if (isLoading)
            {
                // Only showing the overlay sets the message; hiding it only changes visibility.
                SetLoadingMessage(Strings.RefreshingDeployment);
                RefreshVisibility(true);
            }
            else
                RefreshVisibility(false);
        }

        private void SetLoadingMessage(object message)
        {
            if (!labelLoadingMessage.Dispatcher.CheckAccess())
            {
                // The call is made synchronously on the label's dispatcher, so the text is set
                // before this method returns.
                labelLoadingMessage.Dispatcher.Invoke(() => SetLoadingMessage(message));
                return;
            }

            labelLoadingMessage.Content = Convert.ToString(message);
        }

        /// <summary>
        /// The parameter is typed object so the method matches SingleParamCallback for
        /// Dispatcher.Invoke. The panel and its label always share the same visibility.
        /// </summary>
        private void RefreshVisibility(object isVisible)
        {
            if (loadingPanel.Dispatcher.CheckAccess())
            {
                loadingPanel.Visibility = (bool)isVisible ? Visibility.Visible : Visibility.Collapsed;
                labelLoadingMessage.Visibility = (bool)isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                SingleParamCallback d = RefreshVisibility;
                loadingPanel.Dispatcher.Invoke(d, isVisible);
            }
        }
        private bool CanRefreshCommands()
        {
            // Node clicks refresh the toolbar in every view except MonitoredJobs and
            // MonitoredJobsAdmin.
            return View != DeploymentBrowserView.MonitoredJobs
                   && View != DeploymentBrowserView.MonitoredJobsAdmin;
        }
    }
}
