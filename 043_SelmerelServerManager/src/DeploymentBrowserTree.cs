/*
 * Tree view that lists what the current server has deployed, in one of two layouts chosen by
 * ViewMode: one node per deployment with its REST API configs beneath, or one node per endpoint
 * path with its REST operations beneath. RefreshTreeAsync loads the deployment list into
 * Deployments and then fills the tree on a worker thread. Node changes go through methods that
 * check InvokeRequired and re-enter themselves on the UI thread. Deployment nodes not yet filled
 * load their configs when first expanded, and popup menus come from the OnGetPopUpMenu callback
 * set by the hosting control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public partial class DeploymentBrowserTree : ApiBrowserTreeBase
    {
        public delegate PopupMenuBase GetNodePopupMenu(IProvidesPopupMenu node);

        /// <summary>
        /// ShowPopupMenu calls this directly, so it has to be set before any popup is requested;
        /// DeploymentBrowserControl sets it in its constructor.
        /// </summary>
        public GetNodePopupMenu OnGetPopUpMenu;

        private bool _ViewMode;
        public bool ViewMode
        {
            get
            {
                return _ViewMode;
            }
            set
            {
                _ViewMode = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Maps an endpoint's full path to its node so that operations sharing a path go under one
        /// node in endpoint view; AddEndpoints clears it together with the nodes.
        /// </summary>
        Dictionary<string, TreeNodeEndpoint> EndpointPaths = new Dictionary<string, TreeNodeEndpoint>();

        public DeploymentBrowserTree()
        {
            InitializeComponent();
            BeforeExpand += DeploymentBrowserTree_BeforeExpand;
        }

        private void DeploymentBrowserTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var node = e.Node;
            if (node is TreeNodeDeployment deployment)
            {
                // Configs are fetched once per deployment node; LoadedChildren is set only after
                // the fetched configs have been put into the node.
                if (deployment.LoadedChildren) return;

                ServerAsync.LoadDeploymentConfigs(deployment.Deployment.Id)
                    .ContinueWith(t =>
                    {
                        // Only REST API configs are kept, and other config types are dropped.
                        var configs = from c in t.Result where c is DeploymentConfigRestApi select (DeploymentConfigRestApi)c;

                        PopulateDeploymentNode(configs.ToArray(), deployment);
                        deployment.LoadedChildren = true;
                    });
            }
        }


        private delegate void PopulateDeploymentNodeDelegate(DeploymentConfigRestApi[] configRestApi, TreeNodeDeployment treeNodeDeployment);

        private void PopulateDeploymentNode(DeploymentConfigRestApi[] configRestApis, TreeNodeDeployment treeNodeDeployment)
        {

            // Callers run in task continuations off the UI thread, so the call is sent to the
            // control's thread before any node is touched.
            if (InvokeRequired)
            {
                var Temp = new PopulateDeploymentNodeDelegate(PopulateDeploymentNode);
                Invoke(Temp, new object[] { configRestApis, treeNodeDeployment });
            }
            else
            {
                treeNodeDeployment.Populate(configRestApis.ToArray());
            }


        }

        private Deployment2[] Deployments { get; set; }

        private ITransferServerProxyAsync ServerAsync => JaldaLinContext.Servers.CurrentAsync;

        protected override void BuildTree(string KeyForSearch = null)
        {
            // The refresh runs on a pool thread, and BuildTree returns at once without waiting for
            // it.
            Task.Run(() => RefreshTreeAsync());
        }

        public async Task RefreshTreeAsync()
        {
            // Deployments must be loaded before either populate method runs; if it is null, both
            // methods return after clearing the tree.
            Deployments = await ServerAsync.LoadDeployments2Async();

            if (ViewMode)
            {
                await Task.Run(() =>
                {
                    PopulateEndpoints();
                });

            }
            else
            {
                await Task.Run(() =>
                {
                    PopulateTreeDeploymentMode();
                });
            }
        }

        private void PopulateEndpoints()
        {
            Clear();

            if (Deployments == null)
                return;

            // Starts one config load per deployment at the same time; WhenAll joins them, and the
            // flattened result rebuilds the tree in a single AddEndpoints call.
            var loads = Deployments.Select(deployment => ServerAsync.LoadDeploymentConfigsRestApi(deployment.Id)).ToArray();

            Task.WhenAll(loads)
                .ContinueWith(t =>
                {
                    AddEndpoints(t.Result.SelectMany(c => c).ToArray());
                });
        }

        public void PopulateTreeDeploymentMode()
        {


            Clear();

            if (Deployments == null)
                return;

            foreach (var deployment in Deployments)
            {
                var node = AddDeploymentNode(deployment);

                // Wait blocks this worker thread until the deployment's node is filled, so
                // deployments are loaded one after another in list order.
                ServerAsync.LoadDeploymentConfigsRestApi(deployment.Id)
                    .ContinueWith(t =>
                    {
                        PopulateDeploymentNode(t.Result, node);
                    }).Wait();

            }

        }
        private delegate TreeNodeDeployment AddDeploymentNodeDelegate(Core.Deployment2 deployment);
        private TreeNodeDeployment AddDeploymentNode(Core.Deployment2 deployment)
        {
            // Invoke hands back the node built on the UI thread so the caller can fill it
            // afterwards.
            if (InvokeRequired)
            {
                var Temp = new AddDeploymentNodeDelegate(AddDeploymentNode);
                return (TreeNodeDeployment)Invoke(Temp, new object[] { deployment });
            }
            else
            {
                var node = new TreeNodeDeployment(deployment);
                Nodes.Add(node);

                return node;
            }
        }

        void CreatePathNode(DeploymentConfigRestApi config)
        {
            foreach (var detail in config.EndpointDetails)
            {
                // Endpoint operation list is per path. This path already exists
                if (EndpointPaths.ContainsKey(detail.GetFullPath()))
                {
                    EndpointPaths[detail.GetFullPath()].AddRestOperationNode(detail);
                }
                // and a endpoint node with its operation shoud be added to tree
                else
                {
                    var tn = new TreeNodeEndpoint(detail.GetFullPath());

                    tn.AddRestOperationNode(detail);
                    Nodes.Add(tn);
                    EndpointPaths.Add(detail.ApiPath.GetFullPath(), tn);
                }
            }
        }

        public delegate void AddEndpointsDelegate(IEnumerable<DeploymentConfigRestApi> configs);

        public void AddEndpoints(IEnumerable<DeploymentConfigRestApi> configs)
        {
            if (InvokeRequired)
            {
                var temp = new AddEndpointsDelegate(AddEndpoints);
                Invoke(temp, new object[] { configs });
            }
            else
            {
                // Clears both the nodes and the path map so that paths from an earlier refresh are
                // not reused.
                Nodes.Clear();

                EndpointPaths.Clear();

                configs.ForEach(c =>
                {
                    CreatePathNode(c);
                });
            }
        }

        public delegate TreeNode GetSelectedNodeDelegate();

        public TreeNode GetSelectedNode()
        {
            if (InvokeRequired)
            {
                var temp = new GetSelectedNodeDelegate(GetSelectedNode);
                // A read of SelectedNode from a worker thread is marshalled to the UI thread,
                // which the control's continuations depend on.
                return Invoke(temp) as TreeNode;
            }
            else
            {
                return SelectedNode;
            }
        }

        protected override void ShowPopupMenu(TreeNode node)
        {
            var providesMenu = node as IProvidesPopupMenu;

            // A node that does not implement IProvidesPopupMenu is passed as null, and the host's
            // callback then returns no menu.
            var popupMenu = OnGetPopUpMenu.Invoke(providesMenu);

            popupMenu?.Show(this);
        }

        public delegate void NoParamDelegate();
        public void Clear()
        {
            if (InvokeRequired)
            {
                var temp = new NoParamDelegate(Clear);
                Invoke(temp);
            }
            else
            {
                Nodes.Clear();
            }


        }
    }
}
