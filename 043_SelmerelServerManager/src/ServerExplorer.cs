/*
 * Shows a tree of servers in a dockable panel, keeps each server node's status current by polling,
 * and runs the job-manager command when a node is double-clicked. The constructor builds the
 * toolbar and starts a 5-second timer. OnLoad attaches the tick and connectivity handlers,
 * refreshes the tree, and then walks every node to check each server. Each timer tick updates the
 * toolbar's enabled state. Every few ticks it resets the server list, rebuilds the tree and checks
 * all servers again. The status checks run as fire-and-forget async calls, one per server node,
 * and write text, tooltip and status back onto that node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ServerExplorer : BaseDockableControlWithBanner
{
	/// <summary>
	/// Set when the IDE manager raises FormClosing; once true, status checks return early and their
	/// exceptions are no longer shown on nodes.
	/// </summary>
	private bool _Closing;
	/// <summary>
	/// Once a cluster-name mismatch has been seen, this stays true and later checks skip the
	/// cluster comparison.
	/// </summary>
	private bool _TreeNeedsRebuilding;
	/// <summary>
	/// Tick counter compared against TimerMultiplier; reset to 0 after each full refresh.
	/// </summary>
	private int Count;
	private IContainer components;
	private SelmerelNavigationBarPanel navigationBarPanel1;
	private ServerExplorerTree serverExplorerTree;
	private SelmerelToolbar toolBarServerExplorer;

	/// <summary>
	/// Since Count++ is compared before incrementing, the full refresh fires on every 7th tick (35
	/// s) while disconnected and every 16th tick (80 s) while connected.
	/// </summary>
	private int TimerMultiplier
	{
		get
		{
			if (!JaldaLinContext.IsServerConnected)
			{
				return 6;
			}
			return 15;
		}
	}

	public ServerExplorer()
	{
		InitializeComponent();
		// The timer starts here, but its Tick handler is only attached in OnLoad, so ticks before
		// load do nothing.
		if (!base.DesignMode)
		{
			BuildToolbar();
			IdeManager.Instance.FormClosing += Instance_FormClosing;
			serverExplorerTree.NodeMouseDoubleClick += serverExplorerTree_NodeMouseDoubleClick;
			Timer.Interval = 5000;
			Timer.Start();
		}
	}

	private async Task RefreshExplorer()
	{
		if (JaldaLinContext.Client.Servers.Current != null)
		{
			await serverExplorerTree.RefreshView();
		}
	}

	/// <summary>
	/// The node is selected first so the command acts on it; exceptions are caught here because an
	/// async void handler cannot pass them to a caller.
	/// </summary>
	private async void serverExplorerTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
	{
		try
		{
			serverExplorerTree.SelectedNode = e.Node;
			IToolbarButton toolbarButton = (IToolbarButton)toolBarServerExplorer.CommandLinks["Server.Job Manager"]?.CommandCore;
			if (toolbarButton?.Command == null)
			{
				return;
			}
			if (toolbarButton.Command is CommandBase commandBase)
			{
				commandBase.ContextControl = serverExplorerTree;
			}
			if (!toolbarButton.Command.IsAsync)
			{
				toolbarButton.Command.RunPopupCommand();
			}
			else
			{
				await toolbarButton.Command.RunPopupCommandAsync();
			}
		}
		catch (Exception ex)
		{
			InfoBox.ShowError(this, ex);
		}
	}

	private void Instance_FormClosing(object sender, CancelEventArgs e)
	{
		_Closing = true;
	}

	/// <summary>
	/// Recurses through all levels; each ServerNode starts its own unawaited check, so checks
	/// overlap and may finish in any order.
	/// </summary>
	private void RefreshServerStatus(TreeNodeCollection nodes)
	{
		foreach (BaseNode node in nodes)
		{
			if (node is ServerNode param)
			{
				SetServiceRunningStatus(param);
			}
			RefreshServerStatus(node.Nodes);
		}
	}

	/// <summary>
	/// Invoke marshals the refresh onto the UI thread when called from another thread, because the
	/// checks touch tree nodes.
	/// </summary>
	public void RefreshServerStatus(string serverName)
	{
		if (base.InvokeRequired)
		{
			Invoke(new RefreshServerDelegate(PerformRefreshServerStatus), serverName);
		}
		else
		{
			PerformRefreshServerStatus(serverName);
		}
	}

	private void PerformRefreshServerStatus(string serverName)
	{
		if (FindServerNode(serverName) is ServerNode param)
		{
			SetServiceRunningStatus(param);
		}
	}

	private BaseNode FindServerNode(string hostName)
	{
		return FindServerNode(hostName, serverExplorerTree.TopNode.Nodes);
	}

	/// <summary>
	/// Depth-first search by substring, starting under TopNode; the first node whose Text contains
	/// the name wins, e.g. "srv" matches "srv01" before "srv02".
	/// </summary>
	private BaseNode FindServerNode(string hostName, TreeNodeCollection nodes)
	{
		foreach (TreeNode node in nodes)
		{
			if (node.Text.Contains(hostName))
			{
				return node as BaseNode;
			}
			if (node.Nodes.Count > 0)
			{
				BaseNode baseNode = FindServerNode(hostName, node.Nodes);
				if (baseNode != null)
				{
					return baseNode;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The flow is: skip if closing; for an in-process server, only compare cluster names;
	/// otherwise mark the node disconnected, show an error, or show the status message and then
	/// compare cluster names.
	/// </summary>
	private async void SetServiceRunningStatus(object param)
	{
		ServerNode serverNode = null;
		try
		{
			serverNode = param as ServerNode;
			if (serverNode == null)
			{
				return;
			}
			if (_Closing)
			{
				return;
			}
			ITransferServerProxyAsync transferServerProxyAsync = (ITransferServerProxyAsync)JaldaLinContext.Client.Servers.CreateTransfer(serverNode.Connection.URI, serverNode.Connection.Timeout);
			// In-process servers get no text or tooltip update, only the cluster check.
			if (transferServerProxyAsync is TransferRemotingProxy { IsInprocServer: true })
			{
				if (!_TreeNeedsRebuilding)
				{
					ServerMonitoringInfo serverInfoAsync = await transferServerProxyAsync.GetServerInfoAsync();
					_TreeNeedsRebuilding = ClusterNameChanged(serverNode, serverInfoAsync);
				}
				return;
			}
			// The proxy takes its connected state from the node's connection; a disconnected node
			// is labelled without querying the server.
			transferServerProxyAsync.IsConnected = serverNode.Connection.IsConnected;
			if (!transferServerProxyAsync.IsConnected)
			{
				serverNode.SetTextAndToolTipText(serverNode.Connection.ToString(), Localizable.Strings.ServerIsDisconnected, ServerMonitoringStatus.Disconnected);
				return;
			}
			ServerMonitoringInfo serverInfoAsync2 = await transferServerProxyAsync.GetServerInfoAsync();
			// A null reply counts as not listening, as does a NotReachable status.
			serverNode.IsServerListening = serverInfoAsync2 != null && serverInfoAsync2.Status != ServerMonitoringStatus.NotReachable;
			if (serverInfoAsync2 != null)
			{
				// When the reply carries an error, the repository check runs first and, if it
				// fails, shows its own message instead of the server's error.
				if (serverInfoAsync2.ErrorInfo != null)
				{
					if (!RepositoryIsConfigured(serverInfoAsync2, serverNode))
					{
						return;
					}
					serverNode.SetTextAndToolTipText(serverNode.Text, serverInfoAsync2.ErrorInfo.Message, serverInfoAsync2.Status);
					return;
				}
				// The alias is stored before the node text is rebuilt from Connection.
				serverNode.Connection.ServerAlias = serverInfoAsync2.ServerName;
				string message = serverNode.Status.GetMessage();
				serverNode.SetTextAndToolTipText(serverNode.Connection.ToString(), message, serverInfoAsync2.Status);
				if (!_TreeNeedsRebuilding)
				{
					_TreeNeedsRebuilding = ClusterNameChanged(serverNode, serverInfoAsync2);
				}
			}
		}
		catch (Exception ex)
		{
			// Failures become a RemotingError status only while the app is still running and the
			// node is known.
			if (!_Closing && !JaldaLinContext.TerminationRequested && serverNode != null)
			{
				serverNode.SetTextAndToolTipText(serverNode.Text, ex.Message, ServerMonitoringStatus.RemotingError);
				serverNode.IsServerListening = false;
			}
		}
	}

	private bool RepositoryIsConfigured(ServerMonitoringInfo info, ServerNode serverNode)
	{
		if (!JaldaLinContext.Client.Servers.Current.IsRepositoryConfigured())
		{
			serverNode.SetTextAndToolTipText(serverNode.Text, Localizable.Messages.ErrorConnectingToRepositoryDatabaseRepoNotConfigured.Text, ServerMonitoringStatus.RepositoryUnavailable);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true when the reported cluster name is non-empty and either the parent is named
	/// "Unknown" or the parent's name differs from it. For example, parent "Unknown" with info
	/// "ClusterA" gives true, while an empty cluster name or a node without a parent gives false.
	/// </summary>
	private static bool ClusterNameChanged(ServerNode serverNode, ServerMonitoringInfo info)
	{
		bool result = false;
		TreeNode parent = serverNode.Parent;
		if (((parent != null && parent.Name == "Unknown") || (serverNode.Parent != null && info.ClusterDisplayName != serverNode.Parent.Name)) && !string.IsNullOrEmpty(info.ClusterDisplayName))
		{
			result = true;
		}
		return result;
	}

	protected override async void OnLoad(EventArgs e)
	{
		// The handlers are attached before the first refresh so that connectivity changes during
		// load also trigger a rebuild.
		Timer.Tick += Instance_TimerTick;
		JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += ServersOnServerConnectivityStateChanged;
		base.OnLoad(e);
		await RefreshExplorer();
		RefreshServerStatus(serverExplorerTree.Nodes);
	}
	private async void ServersOnServerConnectivityStateChanged(object sender, ServerConnectivityEventArgs e)
	{
		await RefreshExplorer();
	}

	private void Instance_TimerTick(object sender, EventArgs e)
	{
		IdeManager.Instance.RefreshEnabledDisabled(toolBarServerExplorer.CommandLinks);
		if (Count++ >= TimerMultiplier)
		{
			// The status pass is chained after the tree rebuild so it walks the fresh nodes;
			// ContinueWith runs it whether or not RefreshTree failed, on the UI thread.
			AsyncHelpers.Start(RefreshTree).ContinueWith(delegate
			{
				RefreshServerStatus(serverExplorerTree.Nodes);
			}, TaskScheduler.FromCurrentSynchronizationContext());
			Count = 0;
		}
	}

	private async Task RefreshTree()
	{
		// The client's server list is reset before the view is rebuilt, so the tree reflects fresh
		// server data.
		JaldaLinContext.Client.Servers.Reset();
		await serverExplorerTree.RefreshView();
	}

	/// <summary>
	/// Registers the server, top-node and cluster popup menus with the IDE's bar manager.
	/// </summary>
	private void BuildToolbar()
	{
		ServerToolbarBuilder serverToolbarBuilder = new ServerToolbarBuilder();
		serverToolbarBuilder.BuildBrowserToolBar(toolBarServerExplorer, serverExplorerTree);
		IdeManager.Instance.BarManager.PopupMenus.Add(serverToolbarBuilder.BuildServerMenu());
		IdeManager.Instance.BarManager.PopupMenus.Add(serverToolbarBuilder.BuildTopNodeMenu());
		IdeManager.Instance.BarManager.PopupMenus.Add(serverToolbarBuilder.BuildClusterMenu());
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		serverExplorerTree.PathSeparator = Localizable.Controls.ServerExplorer_serverExplorerTree_PathSeparator;
		toolBarServerExplorer.Text = Localizable.Controls.ServerExplorer_toolBarServerExplorer_Text;
	}

	/// <summary>
	/// Detaches the timer and connectivity handlers so a disposed control is no longer called back.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		if (disposing)
		{
			Timer.Tick -= Instance_TimerTick;
			JaldaLinContext.Client.Servers.ServerConnectivityStateChanged -= ServersOnServerConnectivityStateChanged;
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: a top toolbar and a fill-docked navigation panel that holds the tree.
	/// </summary>
	private void InitializeComponent()
	{
		QuaneniaSoftware.UI.WinForms.Controls.Navigation.Office2003NavigationBarRenderer office2003NavigationBarRenderer = new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
		NewMetroLightBarRenderer newMetroLightBarRenderer = new NewMetroLightBarRenderer();
		navigationBarPanel1 = new SelmerelNavigationBarPanel();
		serverExplorerTree = new ServerExplorerTree();
		toolBarServerExplorer = new SelmerelToolbar();
		((ISupportInitialize)navigationBarPanel1).BeginInit();
		navigationBarPanel1.SuspendLayout();
		SuspendLayout();
		navigationBarPanel1.BackColor = SystemColors.Window;
		navigationBarPanel1.Controls.Add(serverExplorerTree);
		navigationBarPanel1.Dock = DockStyle.Fill;
		navigationBarPanel1.Location = new Point(0, 30);
		navigationBarPanel1.Margin = new Padding(4, 5, 4, 5);
		navigationBarPanel1.Name = "navigationBarPanel1";
		office2003NavigationBarRenderer.NavigationBarBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		office2003NavigationBarRenderer.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
		office2003NavigationBarRenderer.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9f);
		office2003NavigationBarRenderer.NavigationBarHeaderPadding = 7;
		office2003NavigationBarRenderer.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
		office2003NavigationBarRenderer.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
		office2003NavigationBarRenderer.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
		office2003NavigationBarRenderer.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
		office2003NavigationBarRenderer.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		office2003NavigationBarRenderer.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9f);
		office2003NavigationBarRenderer.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
		office2003NavigationBarRenderer.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		office2003NavigationBarRenderer.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9f);
		((QuaneniaSoftware.UI.WinForms.Controls.Navigation.NavigationBarPanel)navigationBarPanel1).Renderer = office2003NavigationBarRenderer;
		navigationBarPanel1.Size = new Size(494, 878);
		navigationBarPanel1.TabIndex = 0;
		serverExplorerTree.BackColor = SystemColors.Window;
		serverExplorerTree.BorderStyle = BorderStyle.None;
		serverExplorerTree.Dock = DockStyle.Fill;
		serverExplorerTree.HideSelection = false;
		serverExplorerTree.Location = new Point(1, 1);
		serverExplorerTree.Margin = new Padding(4, 5, 4, 5);
		serverExplorerTree.MultiSelect = false;
		serverExplorerTree.Name = "serverExplorerTree";
		serverExplorerTree.PathSeparator = ".";
		serverExplorerTree.SelectionBackColor = SystemColors.Highlight;
		serverExplorerTree.ShowCheckBoxes = false;
		serverExplorerTree.ShowNodeToolTips = true;
		serverExplorerTree.Size = new Size(492, 876);
		serverExplorerTree.TabIndex = 0;
		toolBarServerExplorer.BackColor = SystemColors.Window;
		toolBarServerExplorer.Dock = DockStyle.Top;
		toolBarServerExplorer.Location = new Point(0, 0);
		toolBarServerExplorer.Margin = new Padding(4, 5, 4, 5);
		toolBarServerExplorer.Name = "toolBarServerExplorer";
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).BarDefaultFont = new System.Drawing.Font("Segoe UI", 9f);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.BarRenderer)newMetroLightBarRenderer).DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.BarRenderer)newMetroLightBarRenderer).DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.BarRenderer)newMetroLightBarRenderer).DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).DockAreaBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)1, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultFloatingBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9f);
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.VisualStudio2002BarRenderer)newMetroLightBarRenderer).ToolBarImageMargin = 5;
		((QuaneniaSoftware.UI.WinForms.Controls.Bars.ToolBar)toolBarServerExplorer).Renderer = newMetroLightBarRenderer;
		toolBarServerExplorer.Size = new Size(494, 30);
		toolBarServerExplorer.TabIndex = 3;
		toolBarServerExplorer.Text = "toolBar1";
		base.AutoScaleDimensions = new System.Drawing.SizeF(9f, 20f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(navigationBarPanel1);
		base.Controls.Add(toolBarServerExplorer);
		ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
		base.Margin = new Padding(4, 5, 4, 5);
		base.Name = "ServerExplorer";
		base.Size = new Size(494, 908);
		base.Controls.SetChildIndex(toolBarServerExplorer, 0);
		base.Controls.SetChildIndex(navigationBarPanel1, 0);
		((ISupportInitialize)navigationBarPanel1).EndInit();
		navigationBarPanel1.ResumeLayout(performLayout: false);
		ResumeLayout(performLayout: false);
	}

	/// <summary>
	/// Signature used with Invoke to run PerformRefreshServerStatus on the UI thread.
	/// </summary>
	private delegate void RefreshServerDelegate(string hostName);
}
