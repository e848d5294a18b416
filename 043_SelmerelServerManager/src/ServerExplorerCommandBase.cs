/*
 * Base for server explorer commands. It exposes the explorer tree taken from the context control,
 * the server node selected in that tree, and a check on the state of a Windows service.
 */
using Selmerel.DataContracts;
using System.ServiceProcess;
using Selmerel.IDE;

namespace  Selmerel.ServerManager
{
	public abstract class ServerExplorerCommandBase : ServerCommandBase
	{
		private ServerExplorerTreeWPF _ServerExplorer;
		public ServerExplorerTreeWPF ServerExplorer
		{
			get { return ContextControl as ServerExplorerTreeWPF; }
			set { _ServerExplorer = value; }
		}

		public ServerNodeWPF SelectedServer
		{
			get {
				if (ServerExplorer == null)
				{
					return null;
				}
				// Gives null when the selected node is not a server node.
				var nodeWPF = ((ServerExplorerTreeWPF)ContextControl).SelectedNode as ServerNodeWPF;
				return nodeWPF; 
			}
		}
		protected string _ServiceName = ServerConstants.ServiceName;
		protected ServerExplorerCommandBase()
		{
		}
		public bool IsServiceRunning(string hostName)
		{
			// Queries the service named by _ServiceName on the given host; if the service does not
			// exist, reading Status throws instead of returning false.
			var serviceController = new ServiceController(_ServiceName, hostName);
			return serviceController.Status == ServiceControllerStatus.Running;
		}

		/// <summary>
		/// The server explorer tool window; null when it is not open.
		/// </summary>
		protected static ServerExplorerWPF GetServerExplorer()
		{
			return IdeManager.Instance.GetDockableWindowInnerControl("ServerExplorer") as ServerExplorerWPF;
		}
	}
}
