/*
 * Dockable panel that hosts the deployment tree and its toolbar, and carries out what the toolbar,
 * popup menus and double-click ask for. On load it builds the toolbar and starts a refresh that
 * titles the panel with the server name and reloads the tree. Most actions pair a Can... check on
 * the selected node's type with a method that acts on it: removing a deployment, opening a
 * deployed config document, or opening an API report for a REST operation. Document windows are
 * opened through a helper and then filled in task continuations.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.NavigationBar;

namespace Selmerel.ServerManager
{
    public partial class DeploymentBrowserControl : BaseDockableControlWithBanner
    {
        /// <summary>
        /// Passes straight through to the tree, whose setter stores the value and calls
        /// RefreshView.
        /// </summary>
        public bool ViewMode
        {
            get { return deploymentBrowserTree1.ViewMode; }
            set { deploymentBrowserTree1.ViewMode = value; }
        }

        public DeploymentBrowserControl()
        {
            InitializeComponent();
            // Single selection keeps every action working on one SelectedNode, and turning off
            // label editing stops users from renaming nodes.
            deploymentBrowserTree1.MultiSelect = false;
            deploymentBrowserTree1.LabelEdit = false;
            deploymentBrowserTree1.OnGetPopUpMenu += GetPopupMenu;
            deploymentBrowserTree1.NodeMouseDoubleClick += DeploymentBrowserTree1_NodeMouseDoubleClick;
        }

        private void DeploymentBrowserTree1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only deployment config nodes open a document on double-click.
            if (!(e.Node is TreeNodeDepConfig)) return;


            ViewDeploymentConfig();
        }

        private PopupMenuBase GetPopupMenu(IProvidesPopupMenu node)
        {
            // A node that offers no menu yields null, and the tree then shows nothing.
            if (node == null) return null;
            return node.GetPopupMenu(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BuildToolbar();
            RefreshAsync().ConfigureAwait(false);
        }

        public async Task RefreshAsync()
        {
            navigationBarPanel1.Text = Server.Name;
            await deploymentBrowserTree1.RefreshTreeAsync();
        }
        
        private void BuildToolbar()
        {
            var builder = new DeploymentBrowserToolbarBuilder();
            builder.BuildDeploymentTreeToolbar(selmerelToolbar1, this);
        }

        public void ShowInWindow(Core.Deployment2 deployment)
        {
            ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowDepDeployedConfig), Server.ClusterInfo)
                .ContinueWith(t => ((DocumentWindowDepDeployedConfig)t.Result).ShowDataAsync());
        }

        /// <summary>
        /// The null-conditional check makes this false while the tree does not exist, since a null
        /// node is never a TreeNodeDeployment.
        /// </summary>
        public bool CanRemove()
        {
            return deploymentBrowserTree1?.SelectedNode is TreeNodeDeployment;
        }

        public async Task RemoveSelcted()
        {
            // Does nothing unless a deployment node is selected.
            if (!(deploymentBrowserTree1.SelectedNode is TreeNodeDeployment selectedNode))
                return;

            // The tree is reloaded only after the delete call succeeds; a failure reaches the
            // caller.
            await ServerAsync.DeleteDeployment2Async(selectedNode.Deployment.Id);
            await RefreshAsync();
        }

        public bool CanViewDeploymentConfig()
        {
            return deploymentBrowserTree1.SelectedNode is TreeNodeDepConfig;
        }

        public void ViewDeploymentConfig()
        {
            ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowDepDeployedConfig), Server.ClusterInfo)
                .ContinueWith(t =>
                {
                    var dw = t.Result as DocumentWindowDepDeployedConfig;
                    // This continuation runs off the UI thread, so the selection is read through
                    // GetSelectedNode, which marshals to the UI thread when needed.
                    dw.AssignDeploymentConfig((deploymentBrowserTree1.GetSelectedNode() as TreeNodeDepConfig).DepConfig);
                    return dw;
                })
                .ContinueWith(t => t.Result.ShowDataAsync());
        }

        public bool CanShowReport()
        {
            return deploymentBrowserTree1.GetSelectedNode() is TreeNodeRestOperation;
        }

        public void ShowReport()
        {
            var node = deploymentBrowserTree1.GetSelectedNode() as TreeNodeRestOperation;
            var detail = node.EndpointDetail;
            // For a GET operation on the prefix /orders, the title becomes "GET /orders".
            var title = detail.RestMethod.ToString().ToUpper() + " " + detail.ApiPath.Prefix;
            // Blocks the calling thread until the subscriber id for the endpoint is loaded; the
            // same id goes to the window helper and to the window's SubscriberId.
            var id = Task.Run(() => {
                return JaldaLinContext.Servers.CurrentAsync.LoadIdForEndpointPath(detail); 
                
            }).Result;
            ServerDocumentWindowHelper.OpenClusterDocumentForApiReport(typeof(DocumentWindowApiReporting), Server.ClusterInfo, id, title)
               .ContinueWith(t =>
               {
                   var dw = t.Result as DocumentWindowApiReporting;
                   dw.SubscriberId = id;
                   return dw;
               })
                   .ContinueWith(t => t.Result.ShowDataAsync());

        }

    }
}
