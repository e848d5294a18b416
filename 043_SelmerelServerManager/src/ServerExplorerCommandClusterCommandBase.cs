/*
 * Base for commands that act on a cluster, meaning the cluster node selected in the explorer tree
 * or else the current server's cluster. OpenClusterDocument opens a document window for that
 * cluster through ServerDocumentWindowHelper. IsUserAuthorized checks a command name against the
 * shared permission table.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;

namespace  Selmerel.ServerManager
{
	public abstract class ServerExplorerCommandClusterCommandBase : ServerExplorerCommandBase
	{
		public ClusterNodeWPF SelectedClusterNode
		{
			get
			{
				if (ServerExplorer == null)
				{
					return null;
				}
				var nodeWPF = ((ServerExplorerTreeWPF)ContextControl).SelectedNode as ClusterNodeWPF;
				return nodeWPF;
			}
		}

		/// <summary>
		/// Subclasses can override this, as the toolbar report command does by reading the toolbar
		/// cluster.
		/// </summary>
		protected virtual ClusterInfo SelectedCluster => SelectedClusterNode?.ClusterInfo ?? JaldaLinContext.Client.Servers.Current.ClusterInfo;
		public override bool PopupEnabled
		{
			// A context menu entry needs a context control as well as Enabled.
			get { return ContextControl != null && Enabled; }
		}

		public override bool Enabled
		{
			get
			{
				return IsActiveClusterPresent();
			}
		}

		protected virtual async System.Threading.Tasks.Task<IDocumentWindowContentControl> OpenClusterDocument(Type windowType)
		{
			if (SelectedCluster == null)
			{
				InfoBoxWPF.ShowValidation(Messages.ThereAreNoActiveServersAvailableForThisCluster_PleaseMakeSureThatAtLeastOneActiveServerIsAvailableAndTryAgain.Text);
				// Null tells callers that no window was opened.
				return null;
			}

			return await ServerDocumentWindowHelper.OpenClusterDocument(windowType, SelectedCluster);
		}

		protected bool IsActiveClusterPresent()
		{
			// True when a cluster node is selected or any current server exists.
			return SelectedClusterNode != null || JaldaLinContext.Client.Servers.Current != null;
		}

		protected bool IsUserAuthorized(string command)
		{
			// Only an entry whose IsAuthorized is true grants access; a missing table or entry
			// gives false.
			return JaldaLinContext.UserAccess.CommandPermissions?.GetValueOrDefaultDictionary(command)?.IsAuthorized == true;
		}
	}
}
