/*
 * Server browser tree view that loads deployment data and lays out its root groups according to
 * CurrentView. BuildTree clears the items, fills TreeDataSource through the dictionary builder,
 * and then PopulateView sends CurrentView to the security, deployment, plot, dashboard or resource
 * catalog builders, each of which holds this tree. Node clicks are stored in ClickedNode and
 * reported to View, and popup menus come from the OnGetPopUpMenu delegate. Role resources are
 * rebuilt on background tasks from TreeDataSource. Clear and the node getters go through the
 * Dispatcher, so they can be called from threads other than the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Automation.Provider;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using TreeNodeRestOperation = Selmerel.ServerManager.TreeNodeRestOperation;


using System.Collections.Generic;
using System.Linq;

using static Selmerel.ServerManager.ServerBrowserControlWPF;

namespace Selmerel.ServerManager
{
	public class ServerBrowserTreeWPF : TreeViewWPF
	{
		public delegate PopupMenuBase GetNodePopupMenu(IProvidesPopupMenu node);

		private ServerBrowserDictionaryBuilder _DataSourceBuilder;
		private DeploymentTreeBuilder _DefaultBuilder;
      private ResourceCatalogServerBrowserTreeBuilder _resourceCatalogServerBrowserTreeBuilder;
      private SecurityTreeBuilder _SecurityTreeBuilder;
		/// <summary>
		/// ShowPopupMenu invokes this directly, so it is expected to be assigned before a popup is
		/// requested; when it returns null, no menu is shown.
		/// </summary>
		public GetNodePopupMenu OnGetPopUpMenu;
		/// <summary>
		/// Node clicks and PopulateView call into View, so it has to be set before the tree is
		/// used.
		/// </summary>
		public ServerBrowserControlWPF View;
		private delegate void NoParamDelegate();
		private delegate TreeViewNode GetSelectedNodeDelegate();

		/// <summary>
		/// After each populate, nodes whose text contains this keyword are highlighted; an empty
		/// keyword leaves all nodes unhighlighted.
		/// </summary>
		public string KeywordForSearch { get; set; } = string.Empty;

		public ServerBrowserTreeWPF() 
		{
			InitializeObjects();
			
			ImageList = TreeImageManager.SetImages();

         PreviewMouseRightButtonDown += TreeViewWPF_PreviewMouseRightButtonDown;
         BeforeRenameEdit += ServerBrowserTreeWPF_BeforeRenameEdit;
		}

      /// <summary>
      /// Every rename edit is cancelled, so nodes in this tree cannot be renamed in place.
      /// </summary>
      private void ServerBrowserTreeWPF_BeforeRenameEdit(object sender, RenameNodeEventArgs e)
      {
         e.CancelEdit = true;
      }

		public DeploymentBrowserView CurrentView { get; set; }
		/// <summary>
		/// BuildTreeDataSource replaces this object on each load, and the builders and role
		/// resources read whichever instance is current.
		/// </summary>
		public ServerBrowserResource TreeDataSource = new ServerBrowserResource();

		/// <summary>
		/// This is kept separately from SelectedNode and is updated only by HandleNodeClick.
		/// </summary>
		private TreeViewNode ClickedNode { get; set; }

		private void InitializeObjects()
		{
			_SecurityTreeBuilder = new SecurityTreeBuilder(this);
			_DefaultBuilder = new DeploymentTreeBuilder(this);
			_DataSourceBuilder = new ServerBrowserDictionaryBuilder();
			_resourceCatalogServerBrowserTreeBuilder = new ResourceCatalogServerBrowserTreeBuilder(this);
		}

      private void TreeViewWPF_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
      {
         HandleApiDeploymentClick(e);
      }

      /// <summary>
      /// Only a single click on the image and text block of a REST operation node is handled.
      /// Because this runs on the right-button preview, ClickedNode is updated before that node's
      /// popup opens.
      /// </summary>
      private void HandleApiDeploymentClick(MouseButtonEventArgs e)
      {
			var node = (e.Source as ImageTextBlock)?.Parent as TreeNodeRestOperation;
			if (node == null || e.ClickCount != 1) return;

			HandleNodeClick(node);
		}

		/// <summary>
		/// If there is no current server, the method returns without clearing, so the existing tree
		/// stays as it is.
		/// </summary>
		public async Task BuildTree(bool loadLatest)
		{
         if (JaldaLinContext.Client.Servers.CurrentAsync == null)
         {
            return;
         }

			// The tree is emptied before the await, so it stays blank while data loads.
			Clear();
			
			await BuildTreeDataSource(loadLatest);

			PopulateView();
		}

		private async Task BuildTreeDataSource(bool loadLatest)
		{
         // The role resource rebuild starts on the new data before the security step.
         TreeDataSource = await _DataSourceBuilder.GetData(loadLatest);
         BuildRoleResource();

			// Only a load with loadLatest false rebuilds the security resource.
			if (loadLatest) return; //Fetching latest data
			BuildSecurity();
		}

		private void BuildSecurity()
		{
			_SecurityTreeBuilder.BuildResource();
		}

		public void PopulateView()
		{
			Clear();

			// When no user is logged in, the tree stays empty and the toolbar is not notified.
			if (!JaldaLinContext.IsUserLoggedIn) return;

			PopulateSelectedView();
			// Highlighting runs after every builder has added its nodes, so all new nodes are
			// checked.
			Items.AddSearchColor(KeywordForSearch);
			View.RaiseToolbarChanged();
		}

		public void UpdateStatusOfEndpointInDeployment(Endpoint endpoint)
		{
			TreeDataSource.UpdateStatusOfEndpointInDeploymnt(endpoint);
		}

		private void PopulateSelectedView()
		{
			// PlotView builds plots and then dashboards. Dashboards and
			// ResourceCatalogArtifactType build only when "Catalog" is licensed and are otherwise
			// left empty. An unlisted view builds every group.
			switch (CurrentView)
			{
				case DeploymentBrowserView.Security:
					_SecurityTreeBuilder.BuildTree(CurrentView);
					break;
				case DeploymentBrowserView.All:
				case DeploymentBrowserView.Rest:
					_DefaultBuilder.BuildTree(CurrentView);
					break;
				case DeploymentBrowserView.PlotView:
					var plotsBuilder = new PlotsTreeBuilder(this);
					plotsBuilder.BuildPlotView(TreeDataSource.GetPlots());
					PopulateDashboardView();
					break;
				case DeploymentBrowserView.Dashboards:
				case DeploymentBrowserView.ResourceCatalogArtifactType:
					if(JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
						_resourceCatalogServerBrowserTreeBuilder.BuildTree(CurrentView);
					break;
					
				default:
					PopulateDefaultBrowserView();
					break;
			}
		}

		/// <summary>
		/// The groups are added in this order: deployments, dashboards, security, and then the
		/// resource catalog when it is licensed.
		/// </summary>
		public void PopulateDefaultBrowserView()
		{
			_DefaultBuilder.BuildTree(CurrentView);
			PopulateDashboardView();
			_SecurityTreeBuilder.BuildTree(CurrentView);
			
			if(JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
				_resourceCatalogServerBrowserTreeBuilder.BuildTree(CurrentView);
		}

		private void PopulateDashboardView()
		{
			var dashboardBuilder = new DashboardTreeBuilder(this, TreeDataSource.Dashboards);
			dashboardBuilder.BuildTree(CurrentView);
		}

		private void BuildRoleResource()
		{
			var roleResource = RoleResourceFactory.CreateInstance();
         // This runs on the thread pool and is not awaited, so BuildTree can finish before role
         // resources are rebuilt.
         Task.Run(() => roleResource.ReBuildResources(TreeDataSource));
		}

		protected override void HandleNodeClick(TreeViewNode node)
		{
			ClickedNode = node;
			View.RaiseNodeClicked();
            View.RefreshToolbar();
		}

		/// <summary>
		/// Finds a root item whose HeaderText equals parent and then a direct child of it whose
		/// HeaderText equals child; returns null if either is missing.
		/// </summary>
		public TreeViewNode GetNode(string parent, string child)
		{
			// Get the parent node
			var parentNode = GetNode(Items, parent);

			if (parentNode == null) return null;

			// Get the child node
			return GetNode(parentNode.Items, child);
		}

		private TreeViewNode GetNode(System.Windows.Controls.ItemCollection parentNodes, string child)
		{
			// The first node whose header matches is returned, or null when none matches.
			return parentNodes.Cast<TreeViewNode>().ToList().Find(node => node.HeaderText == child);
		}

		public TreeViewNode GetViewRootNode(string rootNode)
		{
			// Besides the header match, this requires ParentNode to be null, so only top-level
			// group nodes qualify.
			return Items.Cast<TreeViewNode>().ToList().Find(node => node.HeaderText == rootNode && node.ParentNode == null);
		}

		public TreeViewNode GetSelectedNode()
		{
			// When called off the UI thread, the read is marshalled synchronously through
			// Dispatcher.Invoke.
			if (Dispatcher.CheckAccess())
				return SelectedNode;

			return Dispatcher.Invoke(() => SelectedNode);
		}

		public TreeViewNode GetClickedNode()
		{
			if (Dispatcher.CheckAccess())
				return ClickedNode;

			return Dispatcher.Invoke(() => ClickedNode);
		}

		protected override void ShowPopupMenu(System.Windows.Controls.TreeViewItem treeNode)
		{
         // Tree items that do not implement IProvidesPopupMenu get no menu.
         if (treeNode is not IProvidesPopupMenu node)return;

         OnGetPopUpMenu.Invoke(node)
            ?.Show(node);
		}

		public void Clear()
		{
			if (Dispatcher.CheckAccess())
			{
				Items.Clear();
			}
			else
			{
				Dispatcher.Invoke(() =>
				{
					Items.Clear();
				});
			}
		}

		/// <summary>
		/// The loop runs backward so that removing an item does not shift the indexes still to be
		/// visited. Catalog root nodes are kept but emptied, and nodes that CanRemoveNode protects
		/// stay in place. The data source and deployed role resources are cleared afterwards.
		/// </summary>
		internal void RemoveDeployments()
		{
			for (int i = Nodes.Count - 1; i >= 0; i--)
			{
				var node = Nodes[i];

				if (node is TreeNodeResourceCatalogView catalogRootNode)
				{
					catalogRootNode.Items.Clear();
				} else if (CanRemoveNode(node))
				{
					Items.Remove(node);
				}
			}

			TreeDataSource.Clear();

			RoleResourceFactory.CreateInstance().RemoveDeployedResources();
			EditResourceWindowNotifier.NotifyResourcesChanged();
		}

		private bool CanRemoveNode(TreeViewNode node)
		{
			// Security nodes, catalog root nodes, and nodes whose Text is
			// "PublishingDashboardGraphs" or "Dashboards" are kept.
			return node is not TreeNodeSecurity &&
			       node is not TreeNodeResourceCatalogView &&
			       node.Text is not "PublishingDashboardGraphs" &&
			       node.Text is not "Dashboards";
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			var dragSource = e.Source as System.Windows.Controls.TreeViewItem;
			
			if (dragSource is not { Header: TreeNodePlot node }) return;
			
			var plotDragInfo = new PlotDragInfo()
			{
				PlotApi = node.Endpoint
			};
			
			var controlSelectedIn = GetControl();
			
			if (controlSelectedIn == null)
				return;
			
			// DoDragDrop blocks until the drop ends, so the before and after hooks bracket the
			// whole drag.
			controlSelectedIn.OnBeforeDragEnter();
			System.Windows.DragDrop.DoDragDrop(dragSource, plotDragInfo, System.Windows.DragDropEffects.Move);
			controlSelectedIn.OnAfterDragEnter();
		}

		private VisualizationDashboard.ISupportsResizablePanel GetControl()
		{
			return null;
		}

		/// <summary>
		/// The deployment is removed from the data right away, while the role resource rebuild runs
		/// in the background. The change notification can therefore fire before that rebuild
		/// finishes.
		/// </summary>
		internal void RemoveFromResource(Deployment key)
		{
			TreeDataSource.RemoveById(key);
			
			Task.Run(() =>
			{
				RoleResourceFactory.CreateInstance().RebuildDeployedResources(TreeDataSource);
			});

			EditResourceWindowNotifier.NotifyResourcesChanged();
		}

		/// <summary>
		/// The user is removed from the security builder by the node's text. Items.Remove acts on
		/// the tree's direct items only.
		/// </summary>
		internal void RemoveNode(TreeViewNode node)
		{
			_SecurityTreeBuilder.RemoveUser(node.Text);
			Items.Remove(node);
		}

		internal void AddNode(User userNode)
		{
			_SecurityTreeBuilder.AddUser(userNode);
		}
	}
}
