/*
 * Shows a server's deployments as a tree and keeps it in step with the current server. BuildTree
 * clears the nodes, awaits fresh data from the dictionary builder into TreeDataSource, then
 * PopulateView. PopulateView hands the tree to the security, deployment, plot or dashboard builder
 * chosen by CurrentView. Role and REST resources are rebuilt on background tasks from
 * TreeDataSource, and Clear and the selected-node getter move work onto the UI thread. The node
 * classes further down wrap display objects, and most of them store an id or config in Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    public class ServerBrowserTree : TreeViewXpStyle
    {
        /// <summary>
        /// Applied as search colouring after every PopulateView; the empty default is passed
        /// through as is.
        /// </summary>
        public string KeywordForSearch { set; get; } = string.Empty;

        /// <summary>
        /// Replaced as a whole on each data load; the builders, the plot view and the removal
        /// methods all read it.
        /// </summary>
        public ServerBrowserResource TreeDataSource = new ServerBrowserResource();
        private SecurityTreeBuilder _SecurityTreeBuilder;
        private DeploymentTreeBuilder _DefaultBuilder;
        private RenameServerBrowserNode RenameHandler;
        private ServerBrowserDictionaryBuilder _DataSourceBuilder;
        /// <summary>
        /// PopulateView and HandleNodeClick call View with no null check, so it must be assigned
        /// before either runs.
        /// </summary>
        public ServerBrowserControl View;
        /// <summary>
        /// Called on each popup request with the node cast to IProvidesPopupMenu, which is null
        /// when the node does not implement it; a null menu result simply shows nothing.
        /// </summary>
        public GetNodePopupMenu OnGetPopUpMenu;
        private IContainer components;

        /// <summary>
        /// Components are created first, then the builders, which each receive this tree; images
        /// are loaded only outside the designer.
        /// </summary>
        public ServerBrowserTree()
        {
            InitializeComponent();
            InitializeObjects();

            if (!DesignMode)
            {
                ImageList = TreeImageManager.SetImages();
            }
        }

        public DeploymentBrowserView CurrentView { get; set; }

        private void InitializeObjects()
        {
            _SecurityTreeBuilder = new SecurityTreeBuilder(this);
            _DefaultBuilder = new DeploymentTreeBuilder(this);
            RenameHandler = new RenameServerBrowserNode();
            _DataSourceBuilder = new ServerBrowserDictionaryBuilder();
        }

        /// <summary>
        /// With no current server it returns before clearing, so the old tree stays visible.
        /// </summary>
        public async Task BuildTree(bool loadLatest)
        {
            if (JaldaLinContext.Client.Servers.CurrentAsync == null)
            {
                return;
            }

            Clear();

            await BuildTreeDataSource(loadLatest);

            PopulateView();
        }

        /// <summary>
        /// The role resource rebuild starts on every load, but the security resource is built only
        /// when loadLatest is false.
        /// </summary>
        private async Task BuildTreeDataSource(bool loadLatest)
        {
            TreeDataSource = await _DataSourceBuilder.GetData(loadLatest);
            BuildRoleResource();

            if (loadLatest)
            {
                return;
            }

            BuildSecurity();
        }

        private void BuildSecurity()
        {
            _SecurityTreeBuilder.BuildResource();
        }

        /// <summary>
        /// Clears again because callers also use it on its own to switch views on data that is
        /// already loaded.
        /// </summary>
        public void PopulateView()
        {
            Clear();

            switch (CurrentView)
            {
                case DeploymentBrowserView.Security:
                    _SecurityTreeBuilder.BuildTree(CurrentView);
                    break;
                case DeploymentBrowserView.All:
                case DeploymentBrowserView.QuickApiManager:
                case DeploymentBrowserView.ApiUsage:
                case DeploymentBrowserView.DeploymentStatus:
                    _DefaultBuilder.BuildTree(CurrentView);
                    break;
                // Plots and dashboards are both built from the same TreeDataSource, and a new plot
                // builder is created on each call.
                case DeploymentBrowserView.PlotView:
                    var plotsTreeBuilder = new PlotsTreeBuilder(this);
                    plotsTreeBuilder.BuildPlotView(TreeDataSource.GetPlots());
                    PopulateDashboardView();
                    break;
                default:
                    // Any other view gets the combined browser.
                    PopulateDepBrowser();
                    break;
            }

            this.Nodes.AddSearchColor(KeywordForSearch);
            View.RaiseToolbarChanged();
        }

        /// <summary>
        /// Deployment nodes go in first, then dashboards, then security nodes.
        /// </summary>
        public void PopulateDepBrowser()
        {
            _DefaultBuilder.BuildTree(CurrentView);
            PopulateDashboardView();
            _SecurityTreeBuilder.BuildTree(CurrentView);
        }

        private void PopulateDashboardView()
        {
            var dashboardTreeBuilder = new DashboardTreeBuilder(this, TreeDataSource.Dashboards);
            dashboardTreeBuilder.BuildTree(CurrentView);
        }

        /// <summary>
        /// The rebuild is not awaited, so BuildTree can finish before roles reflect the new data,
        /// and any exception from the task is not seen here.
        /// </summary>
        private void BuildRoleResource()
        {
            var roleResource = RoleResourceFactory.CreateInstance();
            Task.Run(() => { roleResource.ReBuildResources(TreeDataSource); });
        }

        private TreeNode ClickedNode { get; set; }

        /// <summary>
        /// The node is stored before the events are raised, so handlers that call GetClickedNode
        /// get this node.
        /// </summary>
        protected override void HandleNodeClick(TreeNode node)
        {
            ClickedNode = node;
            View.RaiseNodeClicked();
            View.RefreshToolbar();
        }

        /// <summary>
        ///     retrieves a tree node from the tree based on parent + child node
        /// </summary>
        public TreeNode GetNode(string parent, string child)
        {
            // Both lookups search at any depth and take the first match by Text. For example,
            // GetNode("A", "B") finds the first node labelled A anywhere, then the first node
            // labelled B somewhere beneath it. A node labelled with the parent text must exist.
            var parentNode = GetNode(Nodes, parent);

            return GetNode(parentNode.Nodes, child);
        }

        /// <summary>
        /// Returns null when no descendant has the given text.
        /// </summary>
        private TreeNode GetNode(TreeNodeCollection parentNodes, string child)
        {
            var tmpNodes = parentNodes.Descendants().ToList();

            return tmpNodes?.Find(node => node.Text == child);
        }

        /// <summary>
        /// Filtering on Parent == null limits the match to top-level nodes, even though every
        /// descendant is listed.
        /// </summary>
        public TreeNode GetViewRootNode(string rootNode)
        {
            var tmpNodes = Nodes.Descendants().ToList();

            return tmpNodes.Find(node => node.Text == rootNode && node.Parent == null);
        }

        private delegate TreeNode GetSelectedNodeDelegate();

        /// <summary>
        /// When called from a worker thread it re-invokes itself on the UI thread and returns that
        /// result.
        /// </summary>
        public TreeNode GetSelectedNode()
        {
            if (InvokeRequired)
            {
                var showDel = new GetSelectedNodeDelegate(GetSelectedNode);

                return (TreeNode)Invoke(showDel);
            }

            return SelectedNode;
        }

        /// <summary>
        /// Returns the node stored by the last HandleNodeClick.
        /// </summary>
        public TreeNode GetClickedNode()
        {
            if (InvokeRequired)
            {
                var showDel = new GetSelectedNodeDelegate(GetClickedNode);

                Invoke(showDel);
            }

            return ClickedNode;
        }

        protected override void ShowPopupMenu(TreeNode node)
        {
            OnGetPopUpMenu(node as IProvidesPopupMenu)?.Show(this);
        }

        public delegate PopupMenuBase GetNodePopupMenu(IProvidesPopupMenu node);

        private delegate void NoParamDelegate();

        /// <summary>
        /// After marshalling it returns at once, so Nodes.Clear only ever runs on the UI thread.
        /// </summary>
        public void Clear()
        {
            if (InvokeRequired)
            {
                var showDel = new NoParamDelegate(Clear);

                Invoke(showDel);
                return;
            }

            Nodes.Clear();
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Nodes that RenameHandler refuses can't enter edit mode; the base handler still runs.
            e.CancelEdit = !RenameHandler.CanRename(e.Node);
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            try
            {
                // A null Label, such as from an edit the user cancelled, or an empty one, keeps
                // the old text. An edit is also dropped when there is no selected node or no
                // current server.
                if (string.IsNullOrEmpty(e.Label) || SelectedNode is null || JaldaLinContext.Client.Servers.Current is null)
                {
                    e.CancelEdit = true;
                    return;
                }

                // Renames through SelectedNode rather than e.Node.
                RenameHandler.Rename(e.Label, SelectedNode);
            }
            catch (Exception ex)
            {
                // Any failure while renaming keeps the old label and shows the error.
                e.CancelEdit = true;
                InfoBox.ShowError(ex);
            }
        }

        internal void RemoveDeployments()
        {
            // Walks backwards so that removing a node does not shift the indexes still to be
            // visited.
            for (int i = Nodes.Count -1; i >=0 ; i--)
            {
                var node = Nodes[i];

                // Security nodes and the two dashboard roots survive; every other top-level node
                // is removed.
                if (node is TreeNodeSecurity || node.Text == "PublishingDashboardGraphs" || node.Text == "PublishingDashboard")
                {
                    continue;
                }

                Nodes.Remove(node);
            }

            // After the nodes, the data source and all REST role resources are cleared, and open
            // resource editors are notified.
            TreeDataSource.Clear();
            RoleResourceFactory.CreateInstance().RemoveAllRestResources();
            EditResourceWindowNotifier.NotifyResourcesChanged();
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            switch (e.Item)
            {
                // Only plot nodes can be dragged; the payload is the plot's endpoint detail.
                case TreeNodePlot deploymentNode:
                {
                    var dragDropPlotInfo = new PlotDragInfo
                        {
                            PlotApiDetails = deploymentNode.EndpointDetail
                        };

                    var cp = getControl();
                    // The dashboard panel, if one is open, is told when the drag starts.
                    // DoDragDrop blocks until the drop completes, so DragDropEnded runs after it.
                    cp?.DragDropStarted();

                    DoDragDrop(dragDropPlotInfo, DragDropEffects.Copy);

                    cp?.DragDropEnded();

                    break;
                }
            }            
        }

        private VisualizationDashboard.ISupportsResizablePanel getControl()
        {
            // Takes the first CustomPanel in the selected document and casts its first child
            // control; returns null when there is none.
            foreach (var control in IdeManager.Instance.SelectedDocument.Controls)
            {                
                if (control is VisualizationDashboard.CustomPanel cp)
                {
                    return (VisualizationDashboard.ISupportsResizablePanel)cp.Controls[0];
                }        
            }

            return null;
        }

        internal void RemoveFromResource(Deployment key)
        {
            // The REST resources are rebuilt in the background from the remaining APIs, so the
            // notification below may fire before that rebuild ends.
            TreeDataSource.RemoveById(key);
            Task.Run(() =>
            {
                RoleResourceFactory.CreateInstance().RebuildRestResources(TreeDataSource.RestApis());
            });

            EditResourceWindowNotifier.NotifyResourcesChanged();
        }

        internal void RemoveNode(TreeNode node)
        {
            Nodes.Remove(node);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the container made in InitializeComponent is disposed here; the base disposes
            // the control itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }

    public class ServerBrowserTreeViewHelper
    {
        /// <summary>
        /// True only when some active entry matches both the deployment id and the config name. For
        /// example, a config (id 5, "Main") matches an active entry (5, "Main") but not (5,
        /// "Other"). A null config gives false.
        /// </summary>
        public bool UpdateEnableDep(DeploymentConfigDisplayObjectBase depConfigs, ActiveDeps[] activedeps)
        {
            if (depConfigs == null)
                return false;
            return (activedeps.FirstOrDefault(x => x.DeploymentId == depConfigs.DeploymentId && x.ConfigName == depConfigs.Name)) != null;
        }
    }

    public class TreeNodeDepConfigDataModel : TreeNode
    {
        public readonly DeploymentConfigDisplayObjectBase DepDisp;

        /// <summary>
        /// The label is the config name without its extension, and Tag holds the deployment id.
        /// </summary>
        public TreeNodeDepConfigDataModel(DeploymentConfigDisplayObjectBase depDisp) : base(FilePath.GetFileNameWithoutExtension(depDisp.Name))
        {
            ImageKey = "DepNode";
            SelectedImageKey = "DepNode";
            DepDisp = depDisp;
            Tag = depDisp.DeploymentId;
        }

        /// <summary>
        /// Adds one child per model, in list order.
        /// </summary>
        public void AddDataModel(List<DataModelConfigInfo> models)
        {
            models.ForEach(x =>
            {
                Nodes.Add(new TreeNodeDataModel(x));
            });
        }
    }

    public class TreeNodeDataModel : TreeNode
    {
        /// <summary>
        /// Labelled by the flow file name without extension; Tag keeps the whole model.
        /// </summary>
        public TreeNodeDataModel(DataModelConfigInfo model) : base(FilePath.GetFileNameWithoutExtension(model.FlowPath.Path))
        {
            ImageKey = "DataModel";
            SelectedImageKey = "DataModel";            
            Tag = model;
        }
    }

    public class TreeNodeDepConfig : TreeNodeWithPopupMenu
    {
        public readonly DeploymentConfigDisplayObjectBase DepDisp;
        public bool IsDepEnabled;

        /// <summary>
        /// The enabled flag sets both the text colour and IsDepEnabled.
        /// </summary>
        public TreeNodeDepConfig(DeploymentConfigDisplayObjectBase depDisp, bool isDepEnable) : base(FilePath.GetFileNameWithoutExtension(depDisp.Name))
        {
            ImageKey = "DepNode";
            SelectedImageKey = "DepNode";
            DepDisp = depDisp;
            ForeColor = DepBrowserNodesHelper.NodeForeColor(isDepEnable);
            Tag = depDisp.DeploymentId;
            IsDepEnabled = isDepEnable;
        }

        public void AddEndpoints(List<EndpointDetailsDisplayObject> endpoints, bool viewMode)
        {
            // Each endpoint node is named Resource + RestMethod, so "/orders" with "GET" gives
            // "/ordersGET". It gets exactly one REST operation child.
            endpoints.ForEach(detail =>
            {
                var tmp = new TreeNodeEndpoint(detail, detail.Resource, viewMode, detail.Resource + detail.RestMethod);

                tmp.AddRestOperationNode(detail, viewMode);

                Nodes.Add(tmp);
            });
        }
        protected override ApiDeploymentNodeType GetNodeType()
        {
            return ApiDeploymentNodeType.DepConfig;
        }
    }

    public class TreeNodeEndpoint : TreeNodeWithPopupMenu
    {
        public readonly EndpointDetailsDisplayObject EndpointDetails;

        public TreeNodeEndpoint(EndpointDetailsDisplayObject detail, string text, bool viewMode, string name = null) : base(text)
        {
            EndpointDetails = detail;
            ImageKey = SelectedImageKey = Localizable.Strings.EndPointDep;
            Name = name;
            // viewMode switches to the REST colour variant; both variants depend on whether the
            // endpoint is active.
            ForeColor = viewMode ? DepBrowserNodesHelper.NodeForeColor(EndpointDetails.IsActive, isRest: true) : DepBrowserNodesHelper.NodeForeColor(EndpointDetails.IsActive);   
        }

        protected override ApiDeploymentNodeType GetNodeType()
        {
            return ApiDeploymentNodeType.RestPath;
        }

        public void AddRestOperationNode(EndpointDetailsDisplayObject detail, bool viewMode)
        {
            Nodes.Add(new TreeNodeRestOperation(detail, viewMode));
        }
    }

    public class TreeNodeDepConfigSchedule : TreeNode
    {
        public readonly DeploymentConfigDisplayObjectBase DepDisp;

        /// <summary>
        /// Same label and Tag as the other config nodes, but children here are schedules.
        /// </summary>
        public TreeNodeDepConfigSchedule(DeploymentConfigDisplayObjectBase depDisp) : base(FilePath.GetFileNameWithoutExtension(depDisp.Name))
        {
            ImageKey = "DepNode";
            SelectedImageKey = "DepNode";
            DepDisp = depDisp;
            Tag = depDisp.DeploymentId;
        }

        public void AddSchedules(List<ScheduleConfigInfo> schedules)
        {
            schedules.ForEach(x =>
            {
                Nodes.Add(new TreeNodeSchedule(x));
            });
        }
    }

    public class TreeNodeSchedule : TreeNode
    {
        /// <summary>
        /// Tag keeps the whole schedule config for later use.
        /// </summary>
        public TreeNodeSchedule(ScheduleConfigInfo schdule) : base(schdule.Name)
        {
            ImageKey = "Schedulue";
            SelectedImageKey = "Schedulue";
            Tag = schdule;
        }
    }

    public class TreeNodeSharedConnectionDeployment
    {
        /// <summary>
        /// The collection the shared connection nodes are added to; it is set once in the
        /// constructor.
        /// </summary>
        private readonly TreeNodeCollection _nodes;

        public TreeNodeSharedConnectionDeployment(TreeNodeCollection nodes)
        {
            _nodes = nodes;
        }

        public void AddConnections(List<SharedConnectionDisplayObject> sharedConnections)
        {
            sharedConnections.ForEach(connection =>
            {
                // Each connection becomes one node flagged for the deployment tree, added in list
                // order.
                var node = new TreeNodeSharedConnection(connection, isDep: true);

                _nodes.Add(node);
            });
        }
    }
}
