/*
 * Hosts the server browser tree with its toolbar, search box and loading overlay, and keeps them
 * in step. OnLoad builds the toolbar, restores the saved view, and then awaits RefreshAsync, which
 * shows the overlay while the tree rebuilds. Search text, view changes and node clicks feed the
 * tree and then rebuild toolbar commands through the toolbar builder and
 * ServerBrowserToolbarManager. A timer tick re-evaluates command enablement from the tree's node
 * count, and the chosen view is saved under one user-context key when the IDE form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    using DataContracts;
    using Element = QuaneniaSoftware.UI.WinForms.Controls.Bars.Element;

    public partial class ServerBrowserControl : BaseDockableControlWithBanner, IHasTree
    {
        #region Constants

        /// <summary>
        /// The same key is used to write the view on form closing and to read it back in
        /// RestoreView, so the two must match.
        /// </summary>
        private const string BrowserView = "BrowserView";
        /// <summary>
        /// Halving both the container and the child size centres the child, as used by
        /// SetPanelPosition and SetMessagePosition.
        /// </summary>
        private const int LocationDivisor = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Created in InitializeEvents with this control and used by RaiseNodeClicked to add
        /// commands for the clicked node.
        /// </summary>
        private ServerBrowserToolbarManager _Manager;

        #endregion

        #region Delegates

        /// <summary>
        /// Matches RefreshAsync's signature so the refresh can be re-invoked on the UI thread.
        /// </summary>
        private delegate Task RefreshDelegate(bool loadLatest);

        /// <summary>
        /// Takes object so that SetLoadingMessage and RefreshVisiblity can each pass themselves to
        /// Invoke with one boxed argument.
        /// </summary>
        private delegate void SingleParamCallback(object value);

        #endregion

        #region UI Properties

        /// <summary>
        /// Recomputed on every timer tick as "the tree has at least one node".
        /// </summary>
        public bool EnableBrowserCommands { get; set; }

        /// <summary>
        /// When true and the clicked node is not a deployment config node, the manager adds the
        /// view commands.
        /// </summary>
        public bool ViewMode { get; set; }

        /// <summary>
        /// Forwards to the tree, so reading it returns whatever view the tree currently holds.
        /// </summary>
        public DeploymentBrowserView View
        {
            get => serverBrowserTree.CurrentView;
            set => serverBrowserTree.CurrentView = value;
        }

        /// <summary>
        /// Set-only; writing it changes the caption shown next to the view icon.
        /// </summary>
        private string _ViewDescription
        {
            set => currentView.Text = value;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Designer controls must exist before events and the timer attach to them, and the tree
        /// needs BuildUi before the first refresh in OnLoad.
        /// </summary>
        public ServerBrowserControl()
        {
            InitializeComponent();

            InitializeEvents();
            InitializeTimer();

            BuildUi();
        }

        #endregion

        #region UI related stuff

        public void BuildUi()
        {
            serverBrowserTree.View       = this;
            serverBrowserTree.MultiSelect = false;
            serverBrowserTree.LabelEdit  = false;
        }

        private void InitializeTimer()
        {
            // The Tick handler is attached after Start, so any tick raised before that line would
            // not be handled.
            Timer.Enabled = true;
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }



        private void InitializeEvents()
        {
            _Manager = new ServerBrowserToolbarManager(this);
            serverBrowserTree.OnGetPopUpMenu += GetPopupMenu;
            searchTextBox.StartTyping += SearchTextBoxKeyword_StartTyping;
            searchTextBox.DelayedTextChanged += SearchTextBoxKeyword_DelayedTextChanged;
            // Ties the saving of the view to the IDE main form closing rather than to this
            // control's own lifetime.
            IdeManager.Instance.FormClosing += Instance_FormClosing;
            loadingPanel.Paint += LoadingPanel_Paint;
            currentServerName.BackColorChanged += HeadingOfDepBrowser_BackColorChanged;

        }

        private void HeadingOfDepBrowser_BackColorChanged(object sender, EventArgs e)
        {
            // Pins the heading colour: any other colour set later is put back at once. Setting the
            // same value raises no further change event, so this does not loop.
            currentServerName.BackColor = Color.WhiteSmoke;
        }
        private void Instance_FormClosing(object sender, CancelEventArgs e)
        {
            // Stores the enum description and not the number; RestoreView maps that description
            // back to a value.
            JaldaLinContext.UserContext.DepositDefault(BrowserView, EnumProcessor.GetDescription(View));
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            EnableBrowserCommands = serverBrowserTree.Nodes.Count != 0;
            // Refreshes the enabled or disabled state of the toolbar links on every tick,
            // regardless of whether anything changed.
            IdeManager.Instance.RefreshEnabledDisabled(serverBrowserToolbar.CommandLinks);
        }

        public void ClearBrowserOnLogout()
        {
            // Clears only after logout, and only when there is something to clear.
            if (!JaldaLinContext.IsUserLoggedIn && serverBrowserTree.Nodes.Count != 0)
            {
                serverBrowserTree.Clear();
            }
        }

        public void RefreshBrowserOnLogin()
        {
            if (JaldaLinContext.IsUserLoggedIn)
            {
                // Starts the refresh without awaiting it, so the caller returns before the tree is
                // rebuilt.
                RefreshAsync().ConfigureAwait(false);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The cast gives null here because resize arguments are not paint arguments; the
            // handler ignores the argument and only re-centres the overlay.
            LoadingPanel_Paint(this, e as PaintEventArgs);
            base.OnResize(e);
        }

        private void LoadingPanel_Paint(object sender, PaintEventArgs e)
        {
            if (loadingPanel != null)
            {
                LabelReposition();
            }
        }

        private PopupMenuBase GetPopupMenu(IProvidesPopupMenu node)
        {
            return node?.GetPopupMenu(this);
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Order matters: the toolbar exists before the view is restored, and View is set
            // before RefreshAsync builds the tree for that view.
            BuildToolbar();
            RestoreView();
            BuildLorlaviaResource();

            await RefreshAsync();
        }

        private void RestoreView()
        {
            var viewDesc = JaldaLinContext.UserContext.Retrieve(BrowserView);

            // An empty or missing stored description falls back to All.
            View = string.IsNullOrEmpty(viewDesc ) ? DeploymentBrowserView.All : (DeploymentBrowserView)EnumProcessor.GetValueForDescription(typeof(DeploymentBrowserView), viewDesc, false);
            RefreshFilterDetails();
        }

        private void RefreshFilterDetails()
        {
            _ViewDescription          = EnumProcessor.GetDescription(View);
            // The filter icon is scaled to 20×20 to fit the filter panel.
            pictureView.Image = IconManager.ResizeImage(IconManager.GetImage(TreeImageManager.GetDeploymentFilterImage(View)), 20, 20);
         }

        private void BuildLorlaviaResource()
        {
            if (Server != null)
            {
                RoleResourceFactory.CreateInstance().BuildResources();
            }
        }

        private async System.Threading.Tasks.Task ShowSecurityView()
        {
            View = DeploymentBrowserView.Security;
            await RefreshAsync();
            RefreshFilterDetails();
            // Expands the Security root after the rebuild; nothing happens if that root is not
            // found.
            serverBrowserTree.GetViewRootNode("Security")?.Expand();
        }

        public async System.Threading.Tasks.Task ShowUser()
        {
            await ShowSecurityView();
            var node  = serverBrowserTree.GetNode("Security", "User");
            var node1 = serverBrowserTree.GetNode("Security", "Roles");
            // Opens User and closes Roles; ShowRoles does the reverse. Either node may be missing,
            // so both calls are null-safe.
            node1?.Collapse();
            node?.Expand();
        }

        public async System.Threading.Tasks.Task ShowRoles()
        {
            await ShowSecurityView();
            var node  = serverBrowserTree.GetNode("Security", "User");
            var node1 = serverBrowserTree.GetNode("Security", "Roles");
            node1?.Expand();
            node?.Collapse();
        }

        public async System.Threading.Tasks.Task RefreshAsync(bool loadLatest = false)
        {
            try
            {
                // Called from another thread, the refresh is sent to the UI thread and this call
                // returns without awaiting that work.
                if (InvokeRequired)
                {
                    Invoke(new RefreshDelegate(RefreshAsync), loadLatest);
                    return;
                }

                currentServerName.Text = Server?.Name ?? string.Empty;

                ClearSearch();
                // Must run before BuildTree, because loadLatest switches the view back to All
                // first.
                ChangeView(loadLatest);

                ShowLoading(true);

                RefreshFilterDetails();
                await serverBrowserTree.BuildTree(loadLatest);
            }
            catch (Exception ex)
            {
               // Any failure while rebuilding is shown to the user and not rethrown; the finally
               // block still hides the overlay.
               InfoBox.ShowError(ex, ex?.Message);
            }
            finally
            {
                ShowLoading(false);
            }
        }

        private void ChangeView(bool loadLatest)
        {
            if(loadLatest)
                View = DeploymentBrowserView.All;
        }

        #endregion

        public void RemoveDeploymentNode(Deployment deployment)
        {
            // Matches by node text equal to the deployment name and takes only the first
            // TreeNodeDeployment found among the top-level nodes.
            var node = AllNodes.Cast<TreeNode>().ToList().Cast<TreeNode>().OfType<TreeNodeDeployment>().FirstOrDefault(node => node.Text == deployment.Name);
            if (node is null)
                return;

            AllNodes.Remove(node);
        }

        private void BuildToolbar()
        {
            var tb = new ServerBrowserToolbarBuilder();
            tb.BuildDeploymentTreeToolbar(serverBrowserToolbar, this);
        }

        public void ClearSearch()
        {
            // Clearing the keyword on the tree as well means the next build is not filtered by an
            // old search.
            searchTextBox.Clear();
            serverBrowserTree.KeywordForSearch = String.Empty;
        }

        private void SearchTextBoxKeyword_StartTyping(object sender, EventArgs e)
        {
            // Marquee runs while the user types; DelayedTextChanged stops it once typing pauses
            // (500 ms in the designer setup).
            searchProgressBar.Style = ProgressBarStyle.Marquee;
            searchProgressBar.MarqueeAnimationSpeed = 10;
        }

        private void SearchTextBoxKeyword_DelayedTextChanged(object sender, EventArgs e)
        {
            serverBrowserTree.KeywordForSearch = searchTextBox.Text;
            serverBrowserTree.PopulateView();

            searchProgressBar.Style = ProgressBarStyle.Continuous;
            searchProgressBar.MarqueeAnimationSpeed = 0;

            if (!string.IsNullOrEmpty(serverBrowserTree.KeywordForSearch))
            {
                // Expands everything only when a keyword is set, so matches deep in the tree can
                // be seen.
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

        public void ExpandTree()
        {
            serverBrowserTree.CollapseAll();
        }

        public void CollapseTree()
        {
            serverBrowserTree.ExpandAll();
        }

        internal void RemoveFromDictionary(Deployment key)
        {
            serverBrowserTree.RemoveFromResource(key);
        }

        internal void RemoveFromTree(TreeNode treeNode)
        {
            serverBrowserTree.RemoveNode(treeNode);
        }

        internal TreeNode SelectedNode => serverBrowserTree.GetSelectedNode();

        internal TreeNode ClickedNode => serverBrowserTree.GetClickedNode();

        public TreeNodeCollection AllNodes => serverBrowserTree.Nodes;

        internal int GetSiblingsCount(TreeNode node)
        {
            // Requires a node with a parent; a root node has a null Parent, so this line would
            // throw.
            return node.Parent.Nodes.Count;
        }

        internal bool HasDeployments => serverBrowserTree.TreeDataSource.Count > 0; 

        internal bool IsRelyServer => serverBrowserTree.TreeDataSource.IsRelyServer;

        internal void RemoveAllDeployments()
        {
            serverBrowserTree.RemoveDeployments();
        }

        public void RaiseNodeClicked()
        {
            // In PackageNodes and Settings views the toolbar is left exactly as it is.
            if (!CanRefreshCommands())
                return;

            var builder = AddBasicCommands();

            _Manager.GetSelectedDepConfigType(builder, serverBrowserToolbar);
        }

        private ServerBrowserToolbarBuilder AddBasicCommands()
        {
            var builder = new ServerBrowserToolbarBuilder();
            // Clearing first stops the base commands from being added twice when the toolbar is
            // rebuilt.
            serverBrowserToolbar.CommandLinks.Clear();
            builder.BuildDeploymentTreeToolbar(serverBrowserToolbar, this);
            return builder;
        }

        public void RefreshToolbar()
        {
            IdeManager.Instance.ResetImage(serverBrowserToolbar.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(serverBrowserToolbar.CommandLinks);
        }

        public void RaiseToolbarChanged()
        {
            var builder = AddBasicCommands();

            // Base commands first, then the commands for the current view, then the images and
            // enabled state are refreshed.
            builder.AddViewSpecificCommands(serverBrowserToolbar, View, this);
            RefreshToolbar();
        }

        internal void LabelReposition()
        {
            SetPanelPosition();
            SetMessagePosition();
        }

        private void SetPanelPosition()
        {
            // Example: control 250×855 and panel 244×35 give X = 125 − 122 = 3 and Y = 427 − 17 =
            // 410, using integer division.
            loadingPanel.Location = new Point
            {
                X = Width / LocationDivisor - loadingPanel.Width / LocationDivisor,
                Y = Height / LocationDivisor - loadingPanel.Height / LocationDivisor
            };
        }

        private void SetMessagePosition()
        {
            // Example: panel 244×35 and label 127×17 give X = 122 − 63 = 59 and Y = 17 − 8 = 9.
            labelLoadingMessage.Location = new Point
            {
                X= loadingPanel.Width / LocationDivisor - labelLoadingMessage.Width / LocationDivisor,
                Y= loadingPanel.Height / LocationDivisor - labelLoadingMessage.Height / LocationDivisor
            };
        }

        public void ShowLoading(bool isLoading)
        {
            if (isLoading)
            {
                // Showing always resets the text to the refreshing message; hiding leaves the text
                // as it is.
                SetLoadingMessage(Localizable.Strings.RefreshingDeployment);
                RefreshVisiblity(true);
                return;
            }

            RefreshVisiblity(false);
        }

        private void SetLoadingMessage(object message)
        {
            if (labelLoadingMessage.InvokeRequired)
            {
                var cb = new SingleParamCallback(SetLoadingMessage);
                // Re-enters this same method on the label's UI thread with the same argument.
                labelLoadingMessage.Invoke(cb, message);
            }
            else
            {
                labelLoadingMessage.Text = Convert.ToString(message);
            }
        }

        private void RefreshVisiblity(object isVisible)
        {
            if (loadingPanel.InvokeRequired)
            {
                SingleParamCallback cb = new SingleParamCallback(RefreshVisiblity);
                loadingPanel.Invoke(cb, isVisible);
            }
            else
            {
                // The panel and the label are switched together, so the label never shows without
                // its panel.
                loadingPanel.Visible = Convert.ToBoolean(isVisible);
                labelLoadingMessage.Visible = Convert.ToBoolean(isVisible);
            }
        }

        internal bool CanRefreshCommands()
        {
            return View != DeploymentBrowserView.PackageNodes && View != DeploymentBrowserView.Settings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
