/*
 * Shows the current server as a tree that cannot be renamed: a top node with a placeholder child,
 * then a cluster node and a server node, added after an asynchronous request for server info.
 * RefreshView uses a flag to stop a second refresh from starting while one is running. RebuildTree
 * sends each change to the tree through Invoke when it is called off the UI thread. Its finally
 * block sorts and expands whatever was built, even when the proxy is null or the request throws.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Selmerel.Sdk;

namespace Selmerel.ServerManager
{
	public class ServerExplorerTree : TreeViewXpStyle
	{
		private IContainer components;
		private readonly ToolTip toolTip1 = new ToolTip();
		/// <summary>
		/// Set by RefreshView and cleared both by PostBuildTree and after the await.
		/// </summary>
		private bool _Refreshing;

		private delegate void VoidAction();

		public ServerExplorerTree()
		{
			InitializeComponent();

			// At design time the tooltip and hover setup is skipped.
			if (DesignMode)
				return;

			ShowNodeToolTips = true;
			MouseHover += treeView1_MouseHover;
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			// Cancels every label edit, so node names stay as built.
			e.CancelEdit = true;
		}

		internal async Task RefreshView()
		{
			// A call made while a rebuild is running returns at once and does no work.
			if (_Refreshing)
				return;

			if (JaldaLinContext.TerminationRequested)
				return;

			_Refreshing = true;
			await RebuildTree();
			_Refreshing = false;
		}

		private async Task RebuildTree()
		{
			// With no current server the old tree is left as it is, and PostBuildTree is not
			// called.
			if (JaldaLinContext.Client.Servers.Current == null)
				return;

			// Builds the top node before the network call, so the placeholder shows while the
			// request is pending.
			if (InvokeRequired)
				Invoke(new VoidAction(BuildTopNode));
			else
				BuildTopNode();

			var serverConnection = new ServerConnection(JaldaLinContext.Client.Servers.CurrentServerUri);
			try
			{
				var proxy = (ITransferServerProxyAsync)JaldaLinContext.Client.Servers.CreateTransfer(serverConnection.URI, serverConnection.Timeout);
				// Returning here still runs the finally block.
				if (proxy == null)
					return;

				var serverInfo = await proxy.GetServerInfoAsync();

				if (InvokeRequired)
					Invoke(new VoidAction(() => AddNodeToTopNode(serverConnection, serverInfo)));
				else
					AddNodeToTopNode(serverConnection, serverInfo);
			}
			finally
			{
				if (InvokeRequired)
					Invoke(new VoidAction(PostBuildTree));
				else
					PostBuildTree();
			}
		}

		private void BuildPlaceHolder(TopNode node)
		{
			node.Nodes.Add(new PlaceHolderNode());
		}

		private void BuildTopNode()
		{
			var topNode = new TopNode();
			BuildTopNode(topNode);
			BuildPlaceHolder(topNode);

			ExpandAll();
		}

		private void PostBuildTree()
		{
			Sort();
			ExpandAll();
			_Refreshing = false;
		}

		private void AddNodeToTopNode(ServerConnection connection, ServerMonitoringInfo serverInfo)
		{
			// Depends on BuildTopNode having put the TopNode at index 0.
			var topNode = (TopNode)Nodes[0];
			// With an empty cluster name nothing is added, and the top node's current children are
			// left as they are.
			if (string.IsNullOrEmpty(serverInfo.ClusterDisplayName))
				return;

			topNode.Nodes.RemoveByKey(Strings.SurrogateNode);

			var clusterName = serverInfo.ClusterDisplayName;
			// Searches the top node's direct children by key, so a cluster node is added only once
			// per name.
			if (topNode.Nodes.Find(clusterName, false).Length == 0)
			{
				var clusterInfo = new ClusterInfo
				{
					DisplayName = serverInfo.ClusterDisplayName,
					FullName = serverInfo.ClusterName
				};
				topNode.Nodes.Add(new ClusterNode(clusterInfo));
			}

			var nodeFound = false;
			if (!string.IsNullOrEmpty(clusterName))
				nodeFound = topNode.Nodes[clusterName].Nodes.Find(clusterName, false).Length > 0;

			if (nodeFound == false)
			{
				var serverNode = new ServerNode(connection)
				{
					IsServerListening = serverInfo.Status != ServerStatus.NotRunning,
					Status = serverInfo.Status
				};

				topNode.Nodes[clusterName].Nodes.Add(serverNode);
				serverNode.AssignImages();
			}
		}

		private void BuildTopNode(TopNode topNode)
		{
			SetImages();
			// Each rebuild starts from an empty tree.
			Nodes.Clear();
			Nodes.Add(topNode);
		}

		private void SetImages()
		{
			ImageList = CreateImageList();
			ImageKey = Strings.Server;
			SelectedImageKey = Strings.Server;
		}

		private ImageList CreateImageList()
		{
			if (DesignMode)
				return null;

			var imageList = new ImageList
			{
				ColorDepth = ColorDepth.Depth32Bit,
			};
			imageList.Images.Add("Server", IconManager.GetIcon("Server16"));
			imageList.Images.Add(ServerConstants.InprocServerName, IconManager.GetIcon("EmbedServer16"));

			imageList.Images.Add("ServerGroup", IconManager.GetIcon("ServerGroup16"));
			imageList.Images.Add("ServerStopped", IconManager.GetIcon("StopServer16"));
			imageList.Images.Add("ServerRunning", IconManager.GetIcon("StartServer16"));
			// The error image is the Server16 image drawn in its disabled mode.
			imageList.Images.Add("ServerError", IconManager.GetImage("Server16", ImageMode.Disabled));
			return imageList;
		}

		protected override void ShowPopupMenu(TreeNode node)
		{
			// Any node type other than these three gets no menu.
			var menu = node switch
			{
				ServerNode => IdeManager.Instance.GetPopupMenu("ServerExplorerServer"),
				TopNode => IdeManager.Instance.GetPopupMenu("ServerExplorerTop"),
				ClusterNode => IdeManager.Instance.GetPopupMenu("ServerExplorerCluster"),
				_ => null
			};

			menu?.Show(this);
		}

		private void treeView1_MouseHover(object sender, EventArgs e)
		{
			// Clears the previous tip, so no stale text stays when the cursor is over empty space.
			toolTip1.RemoveAll();

			var thisNode = GetNodeAt(PointToClient(Cursor.Position));
			if (thisNode != null)
				toolTip1.SetToolTip(this, thisNode.ToolTipText);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			ResumeLayout(false);
		}
	}
}
